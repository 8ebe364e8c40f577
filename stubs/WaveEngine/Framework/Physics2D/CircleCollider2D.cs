// Stand-in for Wave Engine 2.x (not served by any registry): a 2D circle collider, as a plain
// component.
using System.Runtime.Serialization;

namespace WaveEngine.Framework.Physics2D
{
    [DataContract]
    public class CircleCollider2D : Component
    {
        [DataMember]
        public float Radius { get; set; } = 1f;
    }
}
