using System;
using System.IO;
using System.Text;
using Android.OS;
using Environment = System.Environment;

namespace RalriBex.Vr.Extensions
{
    public static class PathExtensions
    {
        /// <summary>
        /// The folder is created on first use, so callers always get an existing directory.
        /// </summary>
        public static string GetApplicationDataFolderPath()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        public static string GetDataFilePath(this string fileName)
        {
            return Path.Combine(GetApplicationDataFolderPath(), fileName);
        }

        // On Android it's +- the same
        public static string GetTempFilePath(string fileName)
        {
            return Path.Combine(System.IO.Path.GetTempPath(), fileName);
        }

        /// <summary>
        /// UTF-8 bytes encoded as Base64, so the name can be decoded back. The output uses the
        /// Base64 alphabet with '_' in place of '/', which would be a path separator.
        /// </summary>
        public static string ConvertToSafeFileName(this string fileName)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(fileName)).Replace('/', '_');
        }

        /// <summary>
        /// The Thumbnails subfolder under application data is created on demand.
        /// </summary>
        public static string GetThumbnailFolderPath()
        {
            var folderPath = Path.Combine(GetApplicationDataFolderPath(), "Thumbnails");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            return folderPath;
        }

        public static string GetThumbnailFilePath(this string fileName)
        {
            return Path.Combine(GetThumbnailFolderPath(), fileName);
        }
    }
}
