// Stand-in for Wave Engine 2.x (not served by any registry): 2D and 3D cameras. Nothing is drawn;
// a 3D camera keeps its layer mask and render target as set.
using System;
using System.Collections.Generic;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    public class Camera2D : Component
    {
        [RequiredComponent]
        protected Transform2D transform2D;

        /// <summary>
        /// Puts the camera at the middle of the scene's virtual screen.
        /// </summary>
        public void CenterScreen()
        {
            var screen = this.Owner.Scene.VirtualScreenManager;
            this.transform2D.LocalPosition = new Vector2(screen.VirtualWidth / 2f, screen.VirtualHeight / 2f);
        }
    }

    public class Camera3D : Component
    {
        public LayerMask LayerMask { get; } = new LayerMask();

        public RenderTarget RenderTarget { get; set; }

        public Transform3D Transform => this.Owner?.FindComponent<Transform3D>();

        protected override void Initialize()
        {
            base.Initialize();
            if (this.RenderManager.ActiveCamera3D == null)
            {
                this.RenderManager.ActiveCamera3D = this;
            }
        }
    }

    /// <summary>
    /// Per layer type, whether the camera's view of it is inverted.
    /// </summary>
    public class LayerMask : Dictionary<Type, bool>
    {
        public new void Add(Type layerType, bool inverse)
        {
            this[layerType] = inverse;
        }
    }
}
