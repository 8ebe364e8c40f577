// Stand-in for Wave Engine 2.x (not served by any registry): billboards and sprites as plain
// components. Nothing is drawn; textures are only named.
using System.Runtime.Serialization;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework;

namespace WaveEngine.Components.Graphics2D
{
    [DataContract]
    public class Billboard : Component
    {
        [DataMember]
        public string TexturePath { get; set; }

        [DataMember]
        public Color TintColor { get; set; } = Color.White;

        /// <summary>
        /// In radians.
        /// </summary>
        [DataMember]
        public float Rotation { get; set; }
    }

    [DataContract]
    public class Sprite : Component
    {
        [DataMember]
        public Color TintColor { get; set; } = Color.White;
    }

    public class SpriteRenderer : Component
    {
    }
}
