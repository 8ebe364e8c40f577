/*
 * Switches the engine between screens. The viewer and list methods each build their scene, point
 * its Game property back to this instance, wrap it in a new ScreenContext and hand it to the
 * engine's ScreenContextManager, then return the scene so the caller can keep working with it.
 * Clearing does the same with a blank ClearScene.
 */
using RalriBex.Vr.Scenes;
using RalriBex.Vr.Services;
using System;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr
{
    public class Game : WaveEngine.Framework.Game
    {
        private readonly IDeviceScreenService deviceScreenService;

        public Game(IDeviceScreenService deviceScreenService)
        {
            this.deviceScreenService = deviceScreenService;
        }

        public ViewerScene NavigateToViewer(bool isCardBoardModeEnabled = false)
        {
            var viewerScene = new ViewerScene(isCardBoardModeEnabled);
            viewerScene.Game = this;

            var screenContext = new ScreenContext(viewerScene);
            WaveServices.ScreenContextManager.To(screenContext, true);

            return viewerScene;
        }

        /// <summary>
        /// Pauses whatever scenes are running before replacing them with an empty ClearScene; with
        /// no current context the pause is skipped.
        /// </summary>
        public void ClearScenes()
        {
            var currentContext = WaveServices.ScreenContextManager.CurrentContext;
            if (currentContext != null)
            {
                currentContext.PauseScenes();
            }

            var screenContext = new ScreenContext(new ClearScene());
            WaveServices.ScreenContextManager.To(screenContext, true);
        }

        public ListScene NavigateToList()
        {
            var listScene = new ListScene();
            listScene.Game = this;

            var screenContext = new ScreenContext(listScene);
            WaveServices.ScreenContextManager.To(screenContext, true);

            return listScene;
        }

        /// <summary>
        /// Runs one update and one draw with zero elapsed time before the base deactivation.
        /// </summary>
        public override void OnDeactivated()
        {
            this.UpdateFrame(TimeSpan.Zero);
            this.DrawFrame(TimeSpan.Zero);
            base.OnDeactivated();
        }
    }
}
