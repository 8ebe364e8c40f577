// Stand-in for Wave Engine 2.x (not served by any registry): the scenes shown together. Nothing is
// drawn, so TakeSnapshot and Draw leave the render target as it is.
using System;
using System.Collections.Generic;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Framework.Services
{
    public class ScreenContext
    {
        private readonly Scene[] scenes;

        public ScreenContext(params Scene[] scenes)
        {
            this.scenes = scenes;
        }

        internal IEnumerable<Scene> Scenes => this.scenes;

        public void PauseScenes()
        {
            foreach (var scene in this.scenes)
            {
                scene.Pause();
            }
        }

        public void TakeSnapshot(RenderTarget renderTarget, TimeSpan gameTime)
        {
        }

        public void Draw(TimeSpan gameTime)
        {
        }

        internal void Update(TimeSpan gameTime)
        {
            foreach (var scene in this.scenes)
            {
                scene.Update(gameTime);
            }
        }
    }
}
