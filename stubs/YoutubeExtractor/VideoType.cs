// Replacement for the YoutubeExtractor library (not served by any registry): the kind of a stream.
namespace YoutubeExtractor
{
    public enum VideoType
    {
        Mobile,
        Mp4,
        WebM,
        Unknown
    }
}
