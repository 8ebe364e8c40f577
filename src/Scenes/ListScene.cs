/*
 * Shows a list of resources in a scene built from a scene file, and passes the user's choice on. A
 * TaskCompletionSource completed in Start or End lets LoadList and LoadResource wait until the
 * scene has started. CreateScene builds the camera and UI managers and subscribes to the UI's
 * resource and back requests. Choosing a resource clears the game's scenes and opens the viewer,
 * while back goes through the navigation service. A token source cancelled in Dispose is handed to
 * the resource fetch.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Managers.List;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services;
using RalriBex.Vr.Services.Interfaces;
using WaveEngine.Components.Effects;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace RalriBex.Vr.Scenes
{
    public class ListScene : Scene, ICancellableScene
    {
        #region Attributes

        /// <summary>
        /// Completed with true by Start or with false by End. TrySetResult keeps only the first
        /// outcome, and the awaiting methods ignore the value, so either one releases them.
        /// </summary>
        private TaskCompletionSource<bool> loadSceneCompletionSource;

        private readonly IResourcesService resourcesService;
        private readonly INavigationService navigationService;
        private readonly IDeviceScreenService deviceScreenService;

        private UiManager uiManager;
        private CameraManager cameraManager;
        private CancellationTokenSource cancellationSceneTokenSource;


        #endregion

        #region Properties

        public Game Game { get; set; }

        /// <summary>
        /// Token of the scene's own source. It is cancelled in Dispose and passed to the resource
        /// fetch in LoadList.
        /// </summary>
        public CancellationToken CancellationToken
        {
            get
            {
                return cancellationSceneTokenSource.Token;
            }
        }

        #endregion
        public ListScene()
        {
            this.loadSceneCompletionSource = new TaskCompletionSource<bool>();
            this.resourcesService = Locator.Instance.Resolve<IResourcesService>();
            this.navigationService = Locator.Instance.Resolve<INavigationService>();
            this.deviceScreenService = Locator.Instance.Resolve<IDeviceScreenService>();
            this.cancellationSceneTokenSource = new CancellationTokenSource();
        }

        #region Scene methods
        protected override void Start()
        {
            base.Start();
            this.loadSceneCompletionSource.TrySetResult(true);
        }

        protected override void End()
        {
            this.loadSceneCompletionSource.TrySetResult(false);
            base.End();
        }

        protected override void CreateScene()
        {
            this.Load("Content/Scenes/ListScene.wscene");

            float vWidth;
            float vHeight;
            // 1920 by 1080 is the reference size passed to the screen service. The width and
            // height it returns become the virtual screen, stretched uniformly.
            this.deviceScreenService.CalculateViewportSize(1920, 1080, out vWidth, out vHeight);
            this.VirtualScreenManager.Activate(vWidth, vHeight, WaveEngine.Framework.Managers.StretchMode.Uniform, true);


            // The camera manager is initialised before the UI manager because the UI manager's
            // Initialize takes it.
            this.cameraManager = new CameraManager();
            this.cameraManager.Initialize(this.EntityManager);

            this.uiManager = new UiManager();
            this.uiManager.Initialize(this.EntityManager, this.cameraManager, this.Game);
            this.uiManager.LoadResourceRequest += this.LoadResource;
            this.uiManager.BackRequest += this.BackRequest;
            this.uiManager.CheckCardboard();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// resourceId is passed unchanged to UiManager.LoadList and defaults to null.
        /// </summary>
        public async Task LoadList(string resourceId = null)
        {
            // Just when all the scene is loaded.
            await this.loadSceneCompletionSource.Task;

            try
            {
                // While the list loads, cardboard mode is switched on and both the UI elements and
                // the item template are hidden.
                this.cameraManager.IsCardBoardModeEnabled = true;
                this.uiManager.MakeUiElementsVisible(false);
                this.HideItemTemplate();

                // The UI stays hidden for a fixed two seconds before the fetch starts.
                await Task.Delay(2000);

                // A cancellation that surfaces as OperationCanceledException is swallowed below.
                // The two UI calls that follow are then skipped, so the UI stays hidden.
                var resources = await this.resourcesService.FindAllAsync(this.CancellationToken);

                this.uiManager.MakeUiElementsVisible(true);
                this.uiManager.LoadList(resources, resourceId);
            }
            catch(OperationCanceledException)
            {
            }
        }

        #endregion
        #region Methods
        protected override void Dispose(bool disposing)
        {
            // Cancelling before base disposal signals any fetch still running in LoadList.
            this.cancellationSceneTokenSource.Cancel();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hides the first entity tagged listItemTemplate in the loaded scene file. The lookup
        /// result is dereferenced directly, so the scene file must contain that tag.
        /// </summary>
        private void HideItemTemplate()
        {
            (this.EntityManager
                 .FindAllByTag("listItemTemplate")
                 .FirstOrDefault() as Entity).IsVisible = false;
        }

        /// <summary>
        /// Handler for the UI manager's resource request. Like LoadList, it first waits for the
        /// scene to start, then calls Game.ClearScenes before navigating to the viewer and loading
        /// the chosen resource by its id.
        /// </summary>
        private async void LoadResource(object sender, Resource resource)
        {
            // Just when all the scene is loaded.
            await this.loadSceneCompletionSource.Task;

            this.Game.ClearScenes();
            await this.Game
                      .NavigateToViewer(true)
                      .LoadResource(resource.Id, false);
        }
        private void BackRequest(object sender, EventArgs e)
        {
            this.navigationService.GoBack();
        }
        #endregion
    }
}
