// Stand-in for Wave Engine 2.x (not served by any registry): a scene's render layers, in drawing
// order, and its active 3D camera. Nothing is drawn.
using System;
using System.Collections.Generic;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Framework.Managers
{
    public class RenderManager
    {
        private readonly List<Layer> layers;

        internal RenderManager()
        {
            this.layers = new List<Layer> { new OpaqueLayer(this), new AlphaLayer(this) };
        }

        /// <summary>
        /// The first 3D camera initialised in the scene, unless set.
        /// </summary>
        public Camera3D ActiveCamera3D { get; set; }

        public IEnumerable<Layer> Layers
        {
            get
            {
                lock (this.layers)
                {
                    return this.layers.ToArray();
                }
            }
        }

        public void RegisterLayerBefore(Layer layer, Type beforeLayerType)
        {
            this.Insert(layer, beforeLayerType, 0);
        }

        public void RegisterLayerAfter(Layer layer, Type afterLayerType)
        {
            this.Insert(layer, afterLayerType, 1);
        }

        private void Insert(Layer layer, Type nextToLayerType, int offset)
        {
            lock (this.layers)
            {
                this.layers.Insert(this.layers.FindIndex(l => l.GetType() == nextToLayerType) + offset, layer);
            }
        }
    }
}
