// Stand-in for Wave Engine 2.x (not served by any registry): models and renderers as plain
// components. No model files are read and nothing is drawn.
using System;
using WaveEngine.Framework;

namespace WaveEngine.Components.Graphics3D
{
    public class Model : Component
    {
        public Model(string modelPath)
        {
        }

        private Model()
        {
        }

        public static Model CreateCube(float size = 1f)
        {
            return new Model();
        }
    }

    public class ModelRenderer : Component
    {
    }

    public class BillboardRenderer : Component
    {
        public bool FrustumCullingEnabled { get; set; } = true;

        public Type LayerType { get; set; }
    }
}
