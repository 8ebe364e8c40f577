// Stand-in for Wave Engine 2.x (not served by any registry): models and renderers as plain
// components. No model files are read and nothing is drawn.
using System;
using System.Runtime.Serialization;
using WaveEngine.Framework;

namespace WaveEngine.Components.Graphics3D
{
    [DataContract]
    public class Model : Component
    {
        public Model(string modelPath)
        {
            this.ModelPath = modelPath;
        }

        private Model()
        {
        }

        [DataMember]
        public string ModelPath { get; private set; }

        /// <summary>
        /// The edge length of a cube made by CreateCube.
        /// </summary>
        [DataMember]
        public float CubeSize { get; private set; }

        public static Model CreateCube(float size = 1f)
        {
            return new Model { CubeSize = size };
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
