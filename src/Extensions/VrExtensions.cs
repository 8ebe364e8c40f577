using WaveEngine.Common.VR;
using WaveEngine.Components.VR;
using WaveEngine.Framework.Graphics;

namespace RalriBex.Vr.Extensions
{
    public static class VrExtensions
    {
        /// <summary>
        /// Either eye camera may be absent. Only the ones present are reset to draw to the screen.
        /// </summary>
        public static void ClearRenderTargets(this VRCameraRig camera)
        {
            if (camera.LeftEyeCamera != null)
            {
                // Set null render target for left eye to make it display in the screen
                camera.LeftEyeCamera.RenderTarget = null;
            }

            if (camera.RightEyeCamera != null)
            {
                // Set null render target for right eye to make it display in the screen
                camera.RightEyeCamera.RenderTarget = null;
            }
        }
    }
}
