/*
 * A scene that shows one resource. It loads its scene file, wires the camera, video and UI
 * managers, and turns back, list and snapshot requests into navigation or thumbnail capture.
 * LoadResource waits until Start has completed the load signal, then fetches the resource, has
 * every builder that accepts its type load it on the Wave thread, and takes a thumbnail.
 * LoadingManager and ErrorManager drive the overlays, and UiManager reads the same flags. Dispose
 * cancels the token given to lookups, builders and thumbnail creation.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Components.Builders;
using RalriBex.Vr.Components.Managers;
using RalriBex.Vr.Managers.Common;
using RalriBex.Vr.Managers.Viewer;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services;
using RalriBex.Vr.Services.Interfaces;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.Sound;
using WaveEngine.Framework.UI;

namespace RalriBex.Vr.Scenes
{
    public class ViewerScene : Scene, ICancellableScene
    {
        /// <summary>
        /// Start sets it to true and End to false, and whichever runs first wins. LoadResource and
        /// ListSceneRequested await it, resume either way and ignore the value.
        /// </summary>
        private TaskCompletionSource<bool> loadSceneCompletionSource;

        private readonly INavigationService navigationService;
        private readonly IDeviceScreenService deviceScreenService;

        private BaseBuilder[] builders;
        private LoadingManager loadingManager;
        private ErrorManager errorManager;
        private UiManager uiManager;
        private CameraManager cameraManager;
        private VideoManager videoManager;
        private Resource currentResource;
        /// <summary>
        /// Guards against overlapping snapshots and is cleared in TakeSnapshot's finally block.
        /// </summary>
        private bool snapshotInProgress;
        private SoundInfo cameraSound;
        private SoundBank soundBank;
        /// <summary>
        /// Cancelled in Dispose, which ends pending lookups, builder loads and thumbnails.
        /// </summary>
        private CancellationTokenSource cancellationSceneTokenSource;

        #region Public properties

        public Game Game { get; set; }

        public CancellationToken CancellationToken => this.cancellationSceneTokenSource.Token;

        #endregion

        #region Constructors

        public ViewerScene()
        {
            this.navigationService = Locator.Instance.Resolve<INavigationService>();
            this.deviceScreenService = Locator.Instance.Resolve<IDeviceScreenService>();
            this.loadSceneCompletionSource = new TaskCompletionSource<bool>();
            this.snapshotInProgress = false;
            this.cancellationSceneTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// CreateScene uses these three managers, so the scene must be built through this
        /// constructor.
        /// </summary>
        public ViewerScene(bool isCardBoardModeEnabled) : this()
        {
            this.cameraManager = new CameraManager();
            this.uiManager = new UiManager();
            this.videoManager = new VideoManager();
            this.cameraManager.IsCardBoardModeEnabled = isCardBoardModeEnabled;
        }

        #endregion

        #region Scene life cycle

        protected override void CreateScene()
        {
            this.Load("Content/Scenes/ViewerScene.wscene");

            float width, height;

            // The viewport is computed from a 1920x1080 reference size by the device screen
            // service.
            this.deviceScreenService.CalculateViewportSize(1920, 1080, out width, out height);
            this.VirtualScreenManager.Activate(width, height, StretchMode.Fill, true);
            // Entities without a BaseBuilder are dropped. EnableBuilder tries the rest in
            // AllEntities order.
            this.builders = this.EntityManager.AllEntities.Select(x => x.FindComponent<BaseBuilder>(false)).Where(x => x != null).ToArray();
            this.loadingManager = this.EntityManager.Find("loadingManager").FindComponent<LoadingManager>();
            this.errorManager = this.EntityManager.Find("errorManager").FindComponent<ErrorManager>();
            // The camera manager is initialized before UiManager, whose handlers read the VR
            // camera entity.
            this.cameraManager.Initialize(this.EntityManager);
            this.videoManager.Initialize(this.EntityManager);
            this.uiManager.Initialize(this.EntityManager, this.cameraManager, this.videoManager);
            // Removing before adding keeps one subscription per event.
            this.uiManager.BackRequested -= BackRequested;
            this.uiManager.BackRequested += BackRequested;
            this.uiManager.ListSceneRequested -= ListSceneRequested;
            this.uiManager.ListSceneRequested += ListSceneRequested;
            this.uiManager.SnapshotRequested -= SnapshotRequested;
            this.uiManager.SnapshotRequested += SnapshotRequested;
            this.LoadSounds();
        }

        private void LoadSounds()
        {
            this.soundBank = new SoundBank(this.Assets);
            this.cameraSound = new SoundInfo("Content/camera.wav");

            this.soundBank.Add(this.cameraSound);

            WaveServices.SoundPlayer.RegisterSoundBank(this.soundBank);
        }

        private void BackRequested(object sender, EventArgs e)
        {
            this.navigationService.GoBack();
        }

        /// <summary>
        /// Waits for Start, clears the scenes, then passes the current id to the list scene. The id
        /// is null if no resource has loaded.
        /// </summary>
        private async void ListSceneRequested(object sender, EventArgs e)
        {
            await this.loadSceneCompletionSource.Task;
            this.Game.ClearScenes();
            await this.Game.NavigateToList().LoadList(this.currentResource?.Id);
        }

        /// <summary>
        /// Snapshots cancelled by disposal are ignored here.
        /// </summary>
        private async void SnapshotRequested(object sender, EventArgs e)
        {
            try
            {
                await this.TakeSnapshot(this.currentResource, true);
            }
            catch (OperationCanceledException) { }
        }

        protected override void Start()
        {
            // Subscribed before base.Start and removed in End.
            WaveServices.VideoPlayer.OnError += VideoPlayerError;

            base.Start();
            this.loadSceneCompletionSource.TrySetResult(true);
        }

        protected override void End()
        {
            WaveServices.VideoPlayer.OnError -= VideoPlayerError;
            this.loadSceneCompletionSource.TrySetResult(false);

            base.End();
        }

        /// <summary>
        /// A video player failure disables every builder and swaps the loading overlay for the
        /// error overlay.
        /// </summary>
        private void VideoPlayerError(object sender, EventArgs e)
        {
            this.DisableBuilders();
            this.loadingManager.IsLoading = false;
            this.errorManager.IsErrorVisible = true;
        }
        #endregion

        /// <summary>
        /// Trace: hide the UI, disable builders, show loading, find the resource, record whether it
        /// is a video, load it, clear loading, then take the first thumbnail. On a failure the UI
        /// is restored. With throwExceptions true the exception goes to the caller and the loading
        /// flag is left as it was; otherwise loading is cleared and the error is shown.
        /// </summary>
        public async Task LoadResource(string resourceId, bool throwExceptions = false)
        {
            await this.loadSceneCompletionSource.Task;

            this.uiManager.MakeUiElementsVisible(false);
            this.DisableBuilders();
            this.loadingManager.IsLoading = true;
            this.errorManager.IsErrorVisible = false;
            try
            {
                var resource = await this.FindResource(resourceId);
                // Set before builders run, so UiManager knows whether to offer video toggles.
                this.videoManager.IsAvailable = resource.IsVideo;
                await this.LoadResourceInBuilder(resource);

                this.loadingManager.IsLoading = false;
                this.currentResource = resource;

                // The automatic snapshot neither overwrites an existing thumbnail nor plays the
                // camera sound.
                await this.TakeSnapshot(resource);
            }
            catch (OperationCanceledException) { }
            catch (Exception e)
            {
                this.uiManager.MakeUiElementsVisible(true);

                if (throwExceptions)
                {
                    throw e;
                }
                else
                {
                    this.loadingManager.IsLoading = false;
                    this.errorManager.SetErrorMessageFromException(e);
                    this.errorManager.IsErrorVisible = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Cancelled first, so in-flight work sees cancellation before the sound bank is
            // unregistered.
            this.cancellationSceneTokenSource.Cancel();
            WaveServices.SoundPlayer.UnregisterSoundBank(this.soundBank);
            base.Dispose(disposing);
        }

        #region Private methods

        /// <summary>
        /// Returns at once for a null resource or while another snapshot runs, so a second request
        /// during a snapshot is dropped. The completion source makes the caller's await end only
        /// when the thumbnail work on the Wave thread has finished or failed.
        /// </summary>
        private async Task TakeSnapshot(Resource resource, bool overwriteExisting = false)
        {
            if (resource == null || this.snapshotInProgress)
            {
                return;
            }

            this.snapshotInProgress = true;

            TaskCompletionSource<bool> thumbnailsTaskCompletionSource = new TaskCompletionSource<bool>();
            await WaveServices.Dispatcher.RunOnWaveThread(async () =>
            {
                try
                {
                    // Hide Ui Elements
                    this.uiManager.MakeUiElementsVisible(false, true);

                    // Make a sound
                    if (overwriteExisting)
                    {
                        // Only user-requested snapshots, which overwrite, play the camera sound.
                        WaveServices.SoundPlayer.Play(this.cameraSound);
                    }

                    // Create snapshot
                    await DependenciesService.Instance.GetService<ThumbnailService>().TryCreateThumbnail(this.RenderManager, resource, overwriteExisting, this.CancellationToken);

                    // Show Ui Elements
                    this.uiManager.MakeUiElementsVisible(true);

                    // On a failure this line and the UI restore above are skipped, and the
                    // exception reaches the caller through the completion source.
                    thumbnailsTaskCompletionSource.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    thumbnailsTaskCompletionSource.TrySetException(ex);
                }
                finally
                {
                    // Cleared on success and failure alike, so a failed snapshot doesn't block
                    // later ones.
                    this.snapshotInProgress = false;
                }
            });

            await thumbnailsTaskCompletionSource.Task;
        }

        /// <summary>
        /// Runs the builders on the Wave thread. Their exceptions travel back through the
        /// completion source to LoadResource's catch.
        /// </summary>
        private async Task LoadResourceInBuilder(Resource resource)
        {
            TaskCompletionSource<bool> loadCompletionSource = new TaskCompletionSource<bool>();
            await WaveServices.Dispatcher.RunOnWaveThread(async () =>
            {
                try
                {
                    await this.EnableBuilder(resource);

                    loadCompletionSource.SetResult(true);
                }
                catch (Exception error)
                {
                    loadCompletionSource.SetException(error);
                }
            });

            await loadCompletionSource.Task;
        }

        private async Task<Resource> FindResource(string resourceId)
        {
            var resourcesService = Locator.Instance.Resolve<IResourcesService>();
            var result = await resourcesService.FindAsync(resourceId, this.CancellationToken);

            if (result == null)
            {
                // A missing resource becomes an exception, which LoadResource shows through the
                // error overlay.
                throw new ArgumentException($"The resource with id {resourceId} has been not found.");
            }

            return result;
        }

        /// <summary>
        /// Every builder whose CanLoad accepts the type loads and is enabled, not just the first,
        /// one after another. Example: three builders with two accepting gives two loads in array
        /// order. An exception stops the loop.
        /// </summary>
        private async Task EnableBuilder(Resource resource)
        {
            int currentBuilderIndex = 0;

            while (currentBuilderIndex < this.builders.Length)
            {
                var currentBuilder = this.builders[currentBuilderIndex];

                if (currentBuilder.CanLoad(resource.Type))
                {
                    await currentBuilder.LoadResource(resource.Id, this.CancellationToken);
                    currentBuilder.Enable();
                }

                currentBuilderIndex++;
            }
        }

        /// <summary>
        /// Disables every builder, whether or not it was enabled.
        /// </summary>
        private void DisableBuilders()
        {
            for (int i = 0; i < this.builders.Length; i++)
            {
                this.builders[i].Disable();
            }
        }

        #endregion
    }
}
