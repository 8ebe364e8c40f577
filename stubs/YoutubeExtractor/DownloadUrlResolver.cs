// Replacement for the YoutubeExtractor library (not served by any registry): links are normalized
// here; the streams of a video are looked up by YoutubeExplode.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using YoutubeExplode;
using YoutubeExplode.Videos.Streams;

namespace YoutubeExtractor
{
    public static class DownloadUrlResolver
    {
        private static readonly Regex YoutubeUrl = new Regex(
            @"^(?:https?://)?(?:(?:www\.|m\.)?youtube\.com/(?:watch\?(?:[^#]*&)?v=|embed/)|youtu\.be/)([A-Za-z0-9_-]+)(?:[?&#/].*)?$",
            RegexOptions.IgnoreCase);

        public static bool TryNormalizeYoutubeUrl(string url, out string normalizedUrl)
        {
            var match = url == null ? Match.Empty : YoutubeUrl.Match(url.Trim());
            normalizedUrl = match.Success ? "https://youtube.com/watch?v=" + match.Groups[1].Value : null;

            return match.Success;
        }

        public static IEnumerable<VideoInfo> GetDownloadUrls(string videoUrl, bool decryptSignature = true)
        {
            string normalizedUrl;

            if (!TryNormalizeYoutubeUrl(videoUrl, out normalizedUrl))
            {
                throw new ArgumentException("Not a YouTube link: " + videoUrl, nameof(videoUrl));
            }

            // YoutubeExplode always deciphers the stream signatures, so decryptSignature has no effect.
            var manifest = new YoutubeClient().Videos.Streams.GetManifestAsync(normalizedUrl).GetAwaiter().GetResult();

            // Only muxed streams (video with sound) are listed, while YoutubeExtractor also lists
            // its adaptive audio-only and video-only streams.
            return manifest.GetMuxedStreams()
                           .Select(x => new VideoInfo
                           {
                               VideoType = x.Container == Container.Mp4 ? VideoType.Mp4
                                         : x.Container == Container.WebM ? VideoType.WebM
                                         : x.Container == Container.Tgpp ? VideoType.Mobile
                                         : VideoType.Unknown,
                               Resolution = x.VideoResolution.Height,
                               DownloadUrl = x.Url
                           })
                           .ToList();
        }
    }
}
