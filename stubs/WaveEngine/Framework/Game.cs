// Stand-in for Wave Engine 2.x (not served by any registry): the game a host drives frame by frame.
// Nothing is drawn.
using System;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework
{
    public class Game
    {
        /// <summary>
        /// Advances the current screen context's scenes by the elapsed time.
        /// </summary>
        public void UpdateFrame(TimeSpan elapsedTime)
        {
            WaveServices.ScreenContextManager.CurrentContext?.Update(elapsedTime);
        }

        public void DrawFrame(TimeSpan elapsedTime)
        {
        }

        /// <summary>
        /// The host going away pauses the video player.
        /// </summary>
        public virtual void OnDeactivated()
        {
            WaveServices.VideoPlayer.Pause();
        }
    }
}
