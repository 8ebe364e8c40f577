// Stand-in for Wave Engine 2.x (not served by any registry): the video descriptor that
// WaveServices.VideoPlayer.Load gives.
namespace WaveEngine.Common.Media
{
    public class VideoInfo
    {
        internal VideoInfo(string path)
        {
            this.Path = path;
        }

        public string Path { get; }
    }
}
