// Stand-in for Wave Engine 2.x (not served by any registry): moves between screen contexts.
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Managers
{
    public class ScreenContextManager
    {
        internal ScreenContextManager()
        {
        }

        public ScreenContext CurrentContext { get; private set; }

        /// <summary>
        /// Ends the old context's scenes (disposing them when asked), then creates and starts the new
        /// one's. A scene that navigates elsewhere while it is created is not started.
        /// </summary>
        public void To(ScreenContext context, bool doDispose)
        {
            var oldContext = this.CurrentContext;
            this.CurrentContext = context;
            if (oldContext != null)
            {
                foreach (var scene in oldContext.Scenes)
                {
                    scene.EndScene(doDispose);
                }
            }

            foreach (var scene in context.Scenes)
            {
                scene.InitializeScene();
                if (this.CurrentContext != context)
                {
                    return;
                }
            }

            foreach (var scene in context.Scenes)
            {
                scene.StartScene();
            }
        }
    }
}
