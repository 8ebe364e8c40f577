/*
 * Gives each eye of a VR camera rig its own render layer, so content can be shown to one eye only.
 */
namespace RalriBex.Vr.Components
{
    using RalriBex.Vr.Layers;
    using System.Runtime.Serialization;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Components.VR;

    [DataContract]
    public class CameraLayersComponent : Component
    {
        [RequiredComponent]
        protected VRCameraRig cameraRig = null;

        public CameraLayersComponent() : base("CameraLayersComponent")
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Both layers are registered before the masks below name them, and are placed ahead of
            // the default alpha layer in render order.
            this.RenderManager.RegisterLayerBefore(new LeftEyeLayer(this.RenderManager), DefaultLayers.Alpha);
            this.RenderManager.RegisterLayerBefore(new RightEyeLayer(this.RenderManager), DefaultLayers.Alpha);

            // Each camera adds its own eye's layer normally and the other eye's layer with inverse
            // set, keeping each layer away from the opposite camera.
            this.cameraRig.LeftEyeCamera.LayerMask.Add(typeof(LeftEyeLayer), inverse: false);
            this.cameraRig.RightEyeCamera.LayerMask.Add(typeof(LeftEyeLayer), inverse: true);

            this.cameraRig.RightEyeCamera.LayerMask.Add(typeof(RightEyeLayer), inverse: false);
            this.cameraRig.LeftEyeCamera.LayerMask.Add(typeof(RightEyeLayer), inverse: true);
        }
    }
}
