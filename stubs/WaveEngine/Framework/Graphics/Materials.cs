// Stand-in for Wave Engine 2.x (not served by any registry): materials and the map that puts one on
// an entity. No material files are read: a material path is only kept.
using System;
using System.Runtime.Serialization;

namespace WaveEngine.Framework.Graphics
{
    public abstract class Material
    {
        protected Material(Type layerType)
        {
            this.LayerType = layerType;
        }

        public Type LayerType { get; set; }
    }

    [DataContract]
    public class MaterialsMap : Component
    {
        public Material DefaultMaterial { get; set; }

        [DataMember]
        public string DefaultMaterialPath { get; set; }
    }
}
