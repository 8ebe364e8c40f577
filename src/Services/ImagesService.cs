using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Services.Interfaces;
using WaveEngine.Common;

namespace RalriBex.Vr.Services
{
    /// <summary>
    /// A Wave Engine service that gives a local file for an image address, downloading http(s)
    /// images once into the temp folder.
    /// </summary>
    public class ImagesService : Service
    {
        private readonly ILoggerService loggerService;
        private HttpClient httpClient;

        public ImagesService()
        {
            this.loggerService = Locator.Instance.Resolve<ILoggerService>();
        }

        /// <summary>
        /// A file:// URI or a local path is given back as a path without any check. Null when the
        /// download fails.
        /// </summary>
        public async Task<string> GetFilePathAsync(string url)
        {
            try
            {
                var uri = new Uri(url, UriKind.RelativeOrAbsolute);
                if (!uri.IsAbsoluteUri || uri.IsFile)
                {
                    return uri.IsAbsoluteUri ? uri.LocalPath : url;
                }

                // The address's hash names the file: Base64 names may hold '/'.
                var fileName = "Image" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url)));
                var filePath = PathExtensions.GetTempFilePath(fileName);
                if (!File.Exists(filePath))
                {
                    var data = await this.httpClient.GetByteArrayAsync(uri);
                    await File.WriteAllBytesAsync(filePath, data);
                }

                return filePath;
            }
            catch (Exception ex)
            {
                this.loggerService.LogException($"The image {url} could not be downloaded.", ex);
                return null;
            }
        }

        protected override void Initialize()
        {
            this.httpClient = new HttpClient();
        }

        protected override void Terminate()
        {
            this.httpClient.Dispose();
        }
    }
}
