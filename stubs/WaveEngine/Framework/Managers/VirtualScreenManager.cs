// Stand-in for Wave Engine 2.x (not served by any registry): the virtual screen a scene lays its 2D
// content on, and the real screen size (WaveServices.Platform).
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Managers
{
    public enum StretchMode
    {
        Fill,
        Uniform,
    }

    public class VirtualScreenManager
    {
        private float? virtualWidth;
        private float? virtualHeight;

        internal VirtualScreenManager()
        {
        }

        public float ScreenWidth => WaveServices.Platform.ScreenWidth;

        public float ScreenHeight => WaveServices.Platform.ScreenHeight;

        /// <summary>
        /// The screen's size until Activate sets one.
        /// </summary>
        public float VirtualWidth => this.virtualWidth ?? this.ScreenWidth;

        public float VirtualHeight => this.virtualHeight ?? this.ScreenHeight;

        public void Activate(float width, float height, StretchMode stretchMode, bool enabled)
        {
            this.virtualWidth = width;
            this.virtualHeight = height;
        }
    }
}
