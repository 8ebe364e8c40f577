/*
 * Controls the VR camera rig on the entity named vrCamera: whether it renders side by side for a
 * cardboard viewer, and whether head motion drives it. Initialize must run before IsMotionEnabled
 * is used, since it finds the camera entity and rig. It then applies the stored cardboard mode and
 * sets motion to match whether motion input is connected. Motion state is tracked by the presence
 * of a SmoothCameraBehavior: having one means motion is off.
 */
using RalriBex.Vr.Components.Cameras;
using RalriBex.Vr.Extensions;
using WaveEngine.Components.VR;
using WaveEngine.Framework;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Managers.Common
{
    public abstract class BaseCameraManager
    {
        private VRCameraRig cameraRig;
        private bool isCardBoardModeEnabled;

        public bool IsCardBoardModeEnabled
        {
            get { return this.isCardBoardModeEnabled; }
            set
            {
                this.isCardBoardModeEnabled = value;
                // Before Initialize the rig is null, so the value is only stored here and applied
                // later by Initialize.
                if (this.cameraRig != null)
                {
                    this.UpdateCardBoardMode();
                }
            }
        }

        public bool IsMotionEnabled
        {
            get
            {
                return VrCameraEntity.FindComponent<SmoothCameraBehavior>() == null;
            }

            set
            {
                // Motion is switched on only when motion input is connected; otherwise the camera
                // keeps its smoothing behavior.
                if (value && !IsMotionEnabled && CanUseCardboard)
                {
                    WaveServices.Input.StartMotion();
                    this.cameraRig.IsActive = true;

                    // Activate smoothing
                    var smoothBehavior = VrCameraEntity.FindComponent<SmoothCameraBehavior>();
                    if (smoothBehavior != null)
                    {
                        smoothBehavior.ResetOrientation();

                        VrCameraEntity.RemoveComponent<SmoothCameraBehavior>();
                    }
                }
                else if (!value && IsMotionEnabled)
                {
                    this.cameraRig.IsActive = false;
                    WaveServices.Input.StopMotion();

                    // Deactivate smoothing
                    VrCameraEntity.AddComponent(new SmoothCameraBehavior { Speed = 0 });
                }
            }
        }

        public bool CanUseCardboard => WaveServices.Input.MotionState.IsConnected;

        public Entity VrCameraEntity { get; private set; }

        public virtual void Initialize(EntityManager entityManager)
        {
            this.VrCameraEntity = entityManager.Find("vrCamera");
            this.cameraRig = this.VrCameraEntity.FindComponent<VRCameraRig>();

            this.UpdateCardBoardMode();

            this.IsMotionEnabled = CanUseCardboard;
        }

        private void UpdateCardBoardMode()
        {
            if (this.isCardBoardModeEnabled)
            {
                // Side mode draws both eyes to the screen, so any eye render targets are cleared
                // first.
                cameraRig.ClearRenderTargets();
            }

            this.cameraRig.VRMode = this.isCardBoardModeEnabled ? WaveEngine.Common.VR.VRMode.Side : WaveEngine.Common.VR.VRMode.Single;
        }
    }
}
