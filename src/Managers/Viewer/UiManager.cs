/*
 * Connects the viewer's 2D buttons, 3D VR buttons and toggles to camera and video state, and
 * raises back, list and snapshot events for the scene to handle. Initialize must run before
 * anything else, since it finds every entity by tag or name, registers all handlers and resolves
 * the dialog service that the later methods use. A touch on the VR camera shows either the VR
 * button container or the 2D video toggle, depending on cardboard mode. Both sets stay hidden
 * while loading or while an error shows. Most handlers are removed before being added, so
 * registering again leaves one subscription.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RalriBex.Vr.Components.Cameras;
using RalriBex.Vr.Components.Managers;
using RalriBex.Vr.Components.UI;
using RalriBex.Vr.Components.UI.Buttons;
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Services.Interfaces;
using WaveEngine.Framework;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.UI;

namespace RalriBex.Vr.Managers.Viewer
{
    public class UiManager
    {
        private IDialogService dialogService;

        private CameraManager cameraManager;
        private VideoManager videoManager;
        private Entity vrPointer;
        private Entity cardboardToggle;
        private Entity vrButtonsContainer;
        private Entity[] buttons;
        private Entity[] vrButtons;
        private Entity vrBackButton;
        private Entity videoToggle;
        private Entity vrVideoToggle;

        private LoadingManager loadingManager;
        private ErrorManager errorManager;

        public event EventHandler BackRequested;
        public event EventHandler ListSceneRequested;
        public event EventHandler SnapshotRequested;

        /// <summary>
        /// True while the loading overlay is up or an error is visible. Both on-demand button sets
        /// refuse to appear in either case.
        /// </summary>
        private bool IsLoadingOrHasErrors => this.loadingManager.IsLoading || this.errorManager.IsErrorVisible;

        /// <summary>
        /// Each FindAllByTag(...).First() throws if no entity carries that tag, so the loaded scene
        /// must contain every tag used here. The camera manager must already be initialized,
        /// because AddHandlers reads its VrCameraEntity.
        /// </summary>
        public void Initialize(EntityManager entityManager, CameraManager cameraManager, VideoManager videoManager)
        {
            this.cameraManager = cameraManager;
            this.videoManager = videoManager;
            this.vrPointer = entityManager.FindAllByTag("vrPointer").OfType<Entity>().First();
            // Only these two 2D buttons are kept. AddHandlers and MakeUiElementsVisible branch on
            // their tags.
            this.buttons = new Entity[]
            {
                entityManager.FindAllByTag("backButton").OfType<Entity>().First(),
                entityManager.FindAllByTag("snapshotButton").OfType<Entity>().First()
            };

            this.cardboardToggle = entityManager.FindAllByTag("cardboardToggle").OfType<Entity>().First();
            // The cardboard toggle starts hidden until MakeUiElementsVisible shows it.
            this.cardboardToggle.IsActive = false;
            this.vrButtonsContainer = entityManager.Find("3dButtonsContainer");
            // Only children carrying a Button3dComponent count as VR buttons, so AddHandlers can
            // rely on finding that component on each one.
            this.vrButtons = this.vrButtonsContainer.ChildEntities
                                                    .Where(c => c.HasComponent<Button3dComponent>())
                                                    .ToArray();

            // First throws unless one of the collected VR buttons is tagged vrBackButton.
            this.vrBackButton = this.vrButtons.First(x => x.Tag == "vrBackButton");
            this.videoToggle = entityManager.FindAllByTag("2dVideoToggle").OfType<Entity>().First();
            this.vrVideoToggle = entityManager.FindAllByTag("vrVideoToggle").OfType<Entity>().First();
            this.loadingManager = entityManager.Find("loadingManager").FindComponent<LoadingManager>();
            this.errorManager = entityManager.Find("errorManager").FindComponent<ErrorManager>();

            this.AddHandlers();

            this.dialogService = Locator.Instance.Resolve<IDialogService>();

            // Turn to the vr buttons container into a worldspace component
            if (this.vrButtonsContainer.TryGetComponent(out CameraFollowerBehavior cameraFollower))
            {
                // Follow stays off from here on, except for the short window in
                // SetVrOnDemandButtonsVisibility that repositions the container.
                cameraFollower.Follow = false;
            }
        }

        private void AddHandlers()
        {
            // Touches detected on the VR camera drive InteractionDetected, which decides which
            // on-demand buttons to show.
            this.cameraManager.VrCameraEntity.FindComponent<Components.Interactions.AreaTouchDetectionBehavior>().InteractionDetected += InteractionDetected;

            foreach (var button in this.buttons)
            {
                // Buttons with any other tag get no tap listener.
                switch (button.Tag)
                {
                    case "backButton":
                        this.AddTapListener(button, this.OnBackButtonTapped);
                        break;
                    case "snapshotButton":
                        this.AddTapListener(button, this.OnSnapshotButtonTapped);
                        break;
                }
            }

            var cardboardToggle = this.cardboardToggle.FindComponent<ToggleButton2dComponent>();
            if (cardboardToggle != null)
            {
                // Removing before adding keeps a single subscription if AddHandlers runs more than
                // once.
                cardboardToggle.ToggleRequest -= this.ToggleCardboardRequest;
                cardboardToggle.ToggleRequest += this.ToggleCardboardRequest;
            }

            foreach (var vrButton in this.vrButtons)
            {
                // Every VR button, not only the back button, reports focus here. Focusing any of
                // them deactivates the container's DissapearBehavior, and losing focus resets its
                // time.
                var button3d = vrButton.FindComponent<Button3dComponent>(false);
                button3d.FocusChanged -= this.VrBackButtonFocused;
                button3d.FocusChanged += this.VrBackButtonFocused;
                // Only the back button gets a tap handler. The VR video toggle is wired through
                // its ToggleButton3dComponent further down.
                switch (vrButton.Tag)
                {
                    case "vrBackButton":
                        button3d.Tapped -= this.VrBackButtonTapped;
                        button3d.Tapped += this.VrBackButtonTapped;
                        break;
                }
            }

            var videoToggle = this.videoToggle.FindComponent<ToggleButton2dComponent>();
            if (videoToggle != null)
            {
                // The 2D and 3D video toggles share ToggleVideoStatus, so either one plays or
                // pauses the same video.
                videoToggle.ToggleRequest -= this.ToggleVideoStatus;
                videoToggle.ToggleRequest += this.ToggleVideoStatus;
            }

            var vrVideoToggle = this.vrVideoToggle.FindComponent<ToggleButton3dComponent>();
            if (vrVideoToggle != null)
            {
                vrVideoToggle.ToggleRequest -= this.ToggleVideoStatus;
                vrVideoToggle.ToggleRequest += this.ToggleVideoStatus;
            }
        }

        /// <summary>
        /// force is for snapshots: MakeUiElementsVisible(false, true) hides the back button and VR
        /// container in any mode. Without force, with visible true and cardboard off, the snapshot
        /// and back buttons show, the container hides, the toggle is set to B and the pointer
        /// hides. With cardboard on, the snapshot and back buttons hide, the toggle is set to A and
        /// the pointer shows.
        /// </summary>
        public void MakeUiElementsVisible(bool visible, bool force = false)
        {
            foreach (var button in this.buttons)
            {
                if (button.Tag == "snapshotButton")
                {
                    button.IsActive = button.IsVisible = visible && !this.cameraManager.IsCardBoardModeEnabled;
                }
                else
                {
                    // Without force, visible is ignored for the back button. For example,
                    // LoadResource's MakeUiElementsVisible(false) still shows it outside cardboard
                    // mode.
                    button.IsActive = button.IsVisible = force ? visible : !this.cameraManager.IsCardBoardModeEnabled;
                }
            }

            // Without force the container is always hidden here. It reappears only on demand after
            // a touch.
            this.vrButtonsContainer.IsActive = this.vrButtonsContainer.IsVisible = force ? visible : false;
            this.cardboardToggle.IsActive = this.cardboardToggle.IsVisible = visible;
            var cardboardToggle = this.cardboardToggle.FindComponent<ToggleButton2dComponent>();
            if (cardboardToggle != null)
            {
                // A stands for cardboard on and B for off, keeping the toggle's look in step with
                // the camera state.
                cardboardToggle.ToggleTo(this.cameraManager.IsCardBoardModeEnabled ? ToggleStatus.A : ToggleStatus.B);
            }

            this.vrPointer.IsActive = this.vrPointer.IsVisible = visible && this.cameraManager.IsCardBoardModeEnabled;
            // The video toggle is always hidden here. Only SetNormalOnDemandButtonsVisibility
            // brings it back.
            this.MakeVideoElementsVisible(false);
        }

        private void MakeVideoElementsVisible(bool visible)
        {
            this.videoToggle.IsActive = this.videoToggle.IsVisible = visible;
        }

        /// <summary>
        /// Buttons without a Button2dComponent are skipped without error.
        /// </summary>
        private void AddTapListener(Entity button, EventHandler callback)
        {
            var button2dComponent = button.FindComponent<Button2dComponent>();
            if (button2dComponent != null)
            {
                button2dComponent.Tapped -= callback;
                button2dComponent.Tapped += callback;
            }
        }

        private void OnBackButtonTapped(object sender, EventArgs e)
        {
            // Re-raised with the tapped button as sender and fresh EventArgs.
            this.BackRequested?.Invoke(sender, new EventArgs());
        }

        private void OnSnapshotButtonTapped(object sender, EventArgs e)
        {
            this.SnapshotRequested?.Invoke(sender, new EventArgs());
        }

        /// <summary>
        /// The mode flips and the toggle moves only when cardboard can be used; otherwise the
        /// toggle is left as it was and a warning dialog shows. Both on-demand sets are then
        /// hidden, and visibility is reapplied for the new mode.
        /// </summary>
        private void ToggleCardboardRequest(object sender, ToggleStatus requestedStatus)
        {
            if (this.cameraManager.CanUseCardboard)
            {
                this.cameraManager.IsCardBoardModeEnabled = !this.cameraManager.IsCardBoardModeEnabled;
                (sender as ToggleButton2dComponent)?.ToggleTo(requestedStatus);
                this.SetVrOnDemandButtonsVisibility(false);
                this.SetNormalOnDemandButtonsVisibility(false);
                this.MakeUiElementsVisible(true);
            }
            else
            {
                this.dialogService.WarnCardboardNotAvailable();
            }
        }

        private void ToggleVideoStatus(object sender, ToggleStatus requestedStatus)
        {
            // The sender is either a 2D or a 3D toggle, so only one of the two casts below
            // succeeds.
            this.videoManager.PlayOrPause();
            (sender as ToggleButton2dComponent)?.ToggleTo(requestedStatus);
            (sender as ToggleButton3dComponent)?.ToggleTo(requestedStatus);
        }

        /// <summary>
        /// With cardboard available, the back button leads to the list scene rather than back
        /// navigation. This UiManager, not the button, is passed as sender.
        /// </summary>
        private void VrBackButtonTapped(object sender, EventArgs e)
        {
            this.vrButtonsContainer.IsActive = false;
            if (this.cameraManager.CanUseCardboard)
            {
                this.ListSceneRequested?.Invoke(this, new EventArgs());
            }
            else
            {
                this.BackRequested?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Routes a touch to the on-demand buttons that belong to the current mode.
        /// </summary>
        private void InteractionDetected(object sender, EventArgs e)
        {
            if (this.cameraManager.IsCardBoardModeEnabled)
            {
                this.SetVrOnDemandButtonsVisibility(true);
            }
            else
            {
                this.SetNormalOnDemandButtonsVisibility(true);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. On a first show, the container becomes visible
        /// only after the 50 ms delay, once the call has returned.
        /// </summary>
        private async void SetVrOnDemandButtonsVisibility(bool visible)
        {
            if (!visible || this.IsLoadingOrHasErrors)
            {
                this.vrButtonsContainer.IsActive = this.vrButtonsContainer.IsVisible = false;
            }
            else
            {
                // Read before any change. A touch while the container is already active only
                // resets the disappear timer, so the pause and repositioning happen once per
                // appearance.
                bool wasVisibile = this.vrButtonsContainer.IsActive;

                this.vrButtonsContainer.FindComponent<DissapearBehavior>()?.ResetTime();

                if (!this.videoManager.IsAvailable)
                {
                    this.vrVideoToggle.IsActive = this.vrVideoToggle.IsVisible = false;
                }

                if (!wasVisibile)
                {
                    // Playback pauses while the VR buttons are on screen.
                    this.videoManager.Pause();
                    this.vrButtonsContainer.IsActive = true;
                    // Active but invisible, so CameraFollowerBehavior can move the container
                    // without the user seeing the jump.
                    this.vrButtonsContainer.IsVisible = false;

                    // Follow is on for 50 ms, letting CameraFollowerBehavior reposition the
                    // container, then off again so it stays fixed in the world.
                    this.MakeVrButtonsFollowCamera(true);
                    await Task.Delay(50);
                    this.MakeVrButtonsFollowCamera(false);

                    this.vrButtonsContainer.IsVisible = true;
                    // The status reflects IsPlaying after the pause above: A when playing, B when
                    // not.
                    this.vrVideoToggle.FindComponent<ToggleButton3dComponent>()?.ToggleTo(this.videoManager.IsPlaying ? ToggleStatus.A : ToggleStatus.B);
                    foreach (var vrButton in this.vrButtons)
                    {
                        vrButton.IsActive = vrButton.IsVisible = true;
                    }

                    // The loop above reactivated every VR button, the video toggle included, so it
                    // is hidden again when there is no video.
                    if (!this.videoManager.IsAvailable)
                    {
                        this.vrVideoToggle.IsActive = this.vrVideoToggle.IsVisible = false;
                    }
                }
            }
        }

        private void VrBackButtonFocused(object sender, EventArgs e)
        {
            // A sender that isn't a Button3dComponent is treated as unfocused.
            var button = sender as Button3dComponent;
            var dissapear = this.vrButtonsContainer.FindComponent<DissapearBehavior>();

            if (button?.Focused == true)
            {
                dissapear.IsActive = false;
            }
            else
            {
                dissapear.ResetTime();

                // Hides the VR video toggle again when there is no video, as
                // SetVrOnDemandButtonsVisibility also does.
                if (!this.videoManager.IsAvailable)
                {
                    this.vrVideoToggle.IsActive = this.vrVideoToggle.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// The 2D toggle is shown only for videos, so for an image a touch changes nothing.
        /// Example: not loading, video available and toggle hidden means the toggle shows, the
        /// video pauses and the status is synced.
        /// </summary>
        private void SetNormalOnDemandButtonsVisibility(bool visible)
        {
            if (!visible || this.IsLoadingOrHasErrors)
            {
                this.videoToggle.IsActive = this.videoToggle.IsVisible = false;
            }
            else if (this.videoManager.IsAvailable)
            {
                // While the toggle is already active, further touches only reset its disappear
                // timer.
                bool wasVisibile = this.videoToggle.IsActive;

                this.videoToggle.FindComponent<DissapearBehavior>()?.ResetTime();

                if (!wasVisibile)
                {
                    this.MakeVideoElementsVisible(true);
                    this.videoManager.Pause();
                    this.videoToggle.FindComponent<ToggleButton2dComponent>()?.ToggleTo(this.videoManager.IsPlaying ? ToggleStatus.A : ToggleStatus.B);
                }
            }
        }

        /// <summary>
        /// Does nothing if the container has no CameraFollowerBehavior.
        /// </summary>
        private void MakeVrButtonsFollowCamera(bool follow)
        {
            if (this.vrButtonsContainer.TryGetComponent(out CameraFollowerBehavior cameraFollower))
            {
                cameraFollower.Follow = follow;
            }
        }
    }
}
