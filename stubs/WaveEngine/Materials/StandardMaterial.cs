// Stand-in for Wave Engine 2.x (not served by any registry): the standard material as a plain
// object. Nothing is drawn; of the texture maps only the diffuse one is kept.
using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Materials
{
    public class StandardMaterial : Material
    {
        public StandardMaterial(Color diffuseColor, Type layer)
            : this(layer)
        {
        }

        public StandardMaterial(Type layer, string path = null, string ambientPath = null, string normalPath = null, string specularPath = null, string emissivePath = null)
            : base(layer)
        {
            this.DiffusePath = path;
        }

        public StandardMaterial(Type layer, Texture diffuse, Texture ambient = null, Texture normal = null, Texture specular = null, Texture emissive = null)
            : base(layer)
        {
            this.Diffuse = diffuse;
        }

        public string DiffusePath { get; set; }

        public Texture Diffuse { get; set; }

        public float Alpha { get; set; } = 1f;

        public bool LightingEnabled { get; set; } = true;

        public AddressMode SamplerMode { get; set; }
    }
}
