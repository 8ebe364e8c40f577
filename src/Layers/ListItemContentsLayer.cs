/*
 * Alpha-blended render layer type adding nothing to AlphaLayer, usable as a distinct layer.
 */
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;

namespace RalriBex.Vr.Layers
{
    public class ListItemContentsLayer : AlphaLayer
    {
        public ListItemContentsLayer(RenderManager renderManager)
            : base(renderManager)
        {
        }
    }
}
