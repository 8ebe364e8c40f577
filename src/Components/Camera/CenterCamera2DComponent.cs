/*
 * Centers the owner's required Camera2D on the screen once, when the component initializes; it has
 * no update logic, so later camera moves are left alone.
 */
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using System.Runtime.Serialization;

namespace RalriBex.Vr.Components.Camera
{
    [DataContract]
    public class CenterCamera2DComponent : WaveEngine.Framework.Component
    {
        [RequiredComponent]
        protected Camera2D camera;

        public CenterCamera2DComponent()
            : base("CenterCamera2DComponent")
        {
        }

        protected override void Initialize()
        {
            if (this.camera != null)
            {
                this.camera.CenterScreen();
            }
        }
    }
}
