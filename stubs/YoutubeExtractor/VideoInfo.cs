// Replacement for the YoutubeExtractor library (not served by any registry): one downloadable stream.
namespace YoutubeExtractor
{
    public class VideoInfo
    {
        public VideoType VideoType { get; set; }

        public int Resolution { get; set; }

        public string DownloadUrl { get; set; }
    }
}
