/*
 * Turns YouTube resource URIs into direct MP4 download URLs with YoutubeExtractor. CanResolve only
 * checks that the URI normalizes as a YouTube address. GetUrl runs the lookup on the thread pool
 * and prefers the lowest resolution of at least 720, then of at least 480, then any MP4, returning
 * null when there is none.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using YoutubeExtractor;

namespace RalriBex.Vr.Services.Providers
{
    public class YoutubeProvider : IYoutubeUrlResolver
    {
        #region IUrlResolver methods

        public bool CanResolve(Resource resource)
        {
            string normalizedUri;

            // The normalized form is discarded; only the success flag is returned.
            return DownloadUrlResolver.TryNormalizeYoutubeUrl(resource.Uri, out normalizedUri);
        }

        public Task<string> GetUrl(Resource resource)
        {
            // Task.Run moves the synchronous GetDownloadUrls call onto the thread pool.
            return Task.Run(() =>
            {
                // Sorting ascending means each SkipWhile below yields the lowest resolution at or
                // above its threshold. For 360, 480 and 1080 the first pass picks 1080. For 360
                // and 480 it finds nothing, and the second pass picks 480.
                var videoInfos = DownloadUrlResolver
                                 .GetDownloadUrls(resource.Uri, true)
                                 .Where(x => x.VideoType == VideoType.Mp4)
                                 .OrderBy(x => x.Resolution)
                                 .ToArray();

                // First, get an HD resolution
                var video = videoInfos
                            .SkipWhile(x => x.Resolution < 720)
                            .FirstOrDefault();

                // ...or get an decent resolution for mobiles
                if(video == null)
                {
                    video = videoInfos
                            .SkipWhile(x => x.Resolution < 480)
                            .FirstOrDefault();
                }

                // ...or get anything exists
                if(video == null)
                {
                    // Reached only when every MP4 is below 480, and it picks the lowest of them.
                    video = videoInfos.FirstOrDefault();
                }

                // Null when no MP4 format was found.
                return video?.DownloadUrl;
            });
        }

        #endregion
    }
}
