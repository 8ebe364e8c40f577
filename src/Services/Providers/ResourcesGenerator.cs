/*
 * Builds the seed list of sample resources. Each entry gets a creation time and a new GUID id, and
 * its thumbnail is copied from the app's Scenes assets into thumbnail storage. Entries are
 * processed one after another, with each copy awaited before the next starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.Extensions;

namespace RalriBex.Vr.Services.Providers
{
    public static class ResourcesGenerator
    {
        public static async Task<IEnumerable<Resource>> Generate()
        {
            var items = GetData();

            foreach (var resource in items)
            {
                resource.Created = DateTime.Now;
                resource.Id = Guid.NewGuid().ToString();
                // The stored name becomes the empty string when the copy fails, so a resource can
                // come back without a thumbnail instead of the whole generation failing.
                resource.ThumbnailFileName = await CopyThumbnailFromAssetsToStorage(resource.ThumbnailFileName);
            }

            return items;
        }

        /// <summary>
        /// Sample entries; ThumbnailFileName here names an asset under Scenes, not yet a stored
        /// file.
        /// </summary>
        static Resource[] GetData()
        {
            return new[]
            {
                new Resource { Title = "Swing (CC Jane Doe)", Uri = "https://d3e25kotnzlv99.cloudfront.net/4d86ca8c-b367-11e5-aa01-064087ff3472-1/equirectangular_web_optimized", Type = ResourceType.EquirectangularOneEyeImage, ThumbnailFileName = "swing.jpg" },
                new Resource { Title = "Eiffel Tower (CC John Roe)", Uri = "https://farm4.staticflickr.com/3227/2806483175_375256d4b2_o_d.jpg", Type = ResourceType.EquirectangularOneEyeImage, ThumbnailFileName = "paris.jpg" },
                new Resource { Title = "Fighter Jet", Uri = "https://www.youtube.com/watch?v=NdZ02-Qenso", Type = ResourceType.EquirectangularOneEyeVideo, ThumbnailFileName = "fighter.jpg" }
            };
        }

        static async Task<string> CopyThumbnailFromAssetsToStorage(string thumbnailFilename)
        {
            bool succeded = false;

            // The destination path is derived from the same file name through
            // GetThumbnailFilePath, so the asset keeps its name in storage.
            var destinationThumbnail = thumbnailFilename.GetThumbnailFilePath();

            try
            {
                var context = Application.Context;
                // Any failure opening the asset or writing the file, such as a missing asset,
                // lands in the catch below and is logged instead of thrown.
                using (Stream input = context.Assets.Open($"Scenes/{thumbnailFilename}", Access.Streaming))
                {
                    using (FileStream file = new FileStream(destinationThumbnail, FileMode.Create))
                    {
                        await input.CopyToAsync(file);
                    }
                }

                succeded = true;
            }
            catch (Exception ex)
            {
                var loggerService = Locator.Instance.Resolve<ILoggerService>();
                loggerService.LogException(ex);
            }

            return succeded ? thumbnailFilename : string.Empty;
        }
    }
}
