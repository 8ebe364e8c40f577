// Stand-in for Wave Engine 2.x (not served by any registry): render layer types. Nothing is drawn,
// so a layer is only its type and its place in the RenderManager's order.
using System;
using WaveEngine.Framework.Managers;

namespace WaveEngine.Framework.Graphics
{
    public abstract class Layer
    {
        protected Layer(RenderManager renderManager)
        {
        }
    }

    public class OpaqueLayer : Layer
    {
        public OpaqueLayer(RenderManager renderManager)
            : base(renderManager)
        {
        }
    }

    public class AlphaLayer : Layer
    {
        public AlphaLayer(RenderManager renderManager)
            : base(renderManager)
        {
        }
    }

    public static class DefaultLayers
    {
        public static readonly Type Opaque = typeof(OpaqueLayer);

        public static readonly Type Alpha = typeof(AlphaLayer);
    }
}
