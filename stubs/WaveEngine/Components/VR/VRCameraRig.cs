// Stand-in for Wave Engine 2.x (not served by any registry): the VR camera rig. It gives its entity
// a centre, left and right eye camera (child entities, made when missing) and, while it is active
// and a motion sensor is connected, turns with the sensor's orientation. Nothing is drawn.
using System;
using WaveEngine.Common.VR;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.VR
{
    public class VRCameraRig : Behavior
    {
        [RequiredComponent]
        protected Transform3D transform;

        public VRMode VRMode { get; set; }

        public Camera3D AttachedCamera { get; private set; }

        public Camera3D LeftEyeCamera { get; private set; }

        public Camera3D RightEyeCamera { get; private set; }

        public Transform3D CenterEyeAnchorTransform { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            this.AttachedCamera = this.FindOrAddEye("CenterEyeAnchor");
            this.LeftEyeCamera = this.FindOrAddEye("LeftEyeAnchor");
            this.RightEyeCamera = this.FindOrAddEye("RightEyeAnchor");
            this.CenterEyeAnchorTransform = this.AttachedCamera.Transform;
        }

        protected override void Update(TimeSpan gameTime)
        {
            if (WaveServices.Input.MotionState.IsConnected)
            {
                this.transform.LocalOrientation = WaveServices.Input.MotionState.Orientation;
            }
        }

        private Camera3D FindOrAddEye(string name)
        {
            var eye = this.Owner.FindChild(name);
            if (eye == null)
            {
                eye = new Entity(name)
                    .AddComponent(new Transform3D())
                    .AddComponent(new Camera3D());
                this.Owner.AddChild(eye);
            }

            return eye.FindComponent<Camera3D>();
        }
    }
}
