/*
 * Persists a single value of type T as a JSON file whose path comes from a store key, for
 * subclasses to read with GetItem and write with SaveItem. Both calls first run InnerPopulateData.
 * When a missing file is seen for the first time, that step seeds the file with PopulateData's
 * result, so the first read can return seeded data.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Newtonsoft.Json;
using RalriBex.Vr.Extensions;

namespace RalriBex.Vr.Services.Providers
{
    public class DataProvider<T>
    {
        /// <summary>
        /// Set once seeding has been attempted and never reset, so a file deleted later is not
        /// reseeded by the same instance.
        /// </summary>
        private bool populated;
        private string storeKey;
        private string filePath;

        private JsonSerializerSettings serializerSettings;

        public DataProvider(string storeKey)
        {
            if (string.IsNullOrWhiteSpace(storeKey))
                throw new ArgumentException("The parameter storeKey is invalid. Plese selecte a descriptive an unique key.");

            this.storeKey = storeKey;
            this.filePath = this.GetFilePath();

            this.serializerSettings = new JsonSerializerSettings();
        }

        protected async Task<T> GetItem()
        {
            await this.InnerPopulateData().ConfigureAwait(false);

            // OpenOrCreate keeps a read from failing if the file is still absent.
            using (var fileStream = new FileStream(this.filePath, FileMode.OpenOrCreate))
            {
                using (StreamReader stream = new StreamReader(fileStream))
                {
                    var json = await stream.ReadToEndAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<T>(json, this.serializerSettings);
                }
            }
        }

        protected async Task SaveItem(T items)
        {
            await this.InnerPopulateData().ConfigureAwait(false);

            // FileMode.Create truncates any existing file, so each save replaces the whole stored
            // value.
            using (var fileStream = new FileStream(this.filePath, FileMode.Create))
            {
                using (StreamWriter stream = new StreamWriter(fileStream))
                {
                    var json = JsonConvert.SerializeObject(items, this.serializerSettings);
                    await stream.WriteAsync(json).ConfigureAwait(false);
                }
            }
        }

        private async Task InnerPopulateData()
        {
            if (!this.populated && !System.IO.File.Exists(this.filePath))
            {
                // Set before saving because SaveItem calls back into this method; with the flag
                // already true, that nested call skips seeding instead of recursing.
                this.populated = true;
                var data = await this.PopulateData().ConfigureAwait(false);
                await this.SaveItem(data).ConfigureAwait(false);
            }
        }

        protected virtual Task<T> PopulateData()
        {
            return Task.FromResult(default(T));
        }

        private string GetFilePath()
        {
            var filename = this.storeKey.ConvertToSafeFileName();
            return filename.GetDataFilePath();
        }
    }
}
