/*
 * Opaque render layer type with no behaviour beyond OpaqueLayer, usable as a distinct layer.
 */
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;

namespace RalriBex.Vr.Layers
{
    public class LeftEyeLayer : OpaqueLayer
    {
        public LeftEyeLayer(RenderManager renderManager)
            : base(renderManager)
        {
        }
    }
}
