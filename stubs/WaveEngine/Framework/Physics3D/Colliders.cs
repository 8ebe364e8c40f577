// Stand-in for Wave Engine 2.x (not served by any registry): 3D colliders in world space, from the
// entity's Transform3D (position and scale; a box stays axis-aligned).
using System;
using System.Runtime.Serialization;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Framework.Physics3D
{
    public abstract class Collider3D : Component
    {
        protected Transform3D Transform => this.Owner.FindComponent<Transform3D>();
    }

    [DataContract]
    public class BoxCollider3D : Collider3D
    {
        /// <summary>
        /// The box's edge lengths before the entity's scale.
        /// </summary>
        [DataMember]
        public Vector3 Size { get; set; } = Vector3.One;

        public BoundingBox BoundingBox
        {
            get
            {
                var transform = this.Transform;
                var scale = transform.Scale;
                var half = new Vector3(Math.Abs(scale.X), Math.Abs(scale.Y), Math.Abs(scale.Z)) * this.Size * 0.5f;
                var center = transform.Position;
                return new BoundingBox(center - half, center + half);
            }
        }
    }

    [DataContract]
    public class SphereCollider3D : Collider3D
    {
        /// <summary>
        /// Before the entity's scale (its largest axis).
        /// </summary>
        [DataMember]
        public float Radius { get; set; } = 0.5f;

        /// <summary>
        /// The distance to the first hit, or null when the ray misses.
        /// </summary>
        public float? Intersects(ref Ray ray)
        {
            var transform = this.Transform;
            var scale = transform.Scale;
            float radius = this.Radius * Math.Max(Math.Abs(scale.X), Math.Max(Math.Abs(scale.Y), Math.Abs(scale.Z)));
            var offset = ray.Position - transform.Position;
            float a = Vector3.Dot(ray.Direction, ray.Direction);
            float b = Vector3.Dot(offset, ray.Direction);
            float c = Vector3.Dot(offset, offset) - (radius * radius);
            float discriminant = (b * b) - (a * c);
            if ((c > 0f && b > 0f) || discriminant < 0f)
            {
                return null;
            }

            float distance = (-b - (float)Math.Sqrt(discriminant)) / a;
            return distance < 0f ? 0f : distance;
        }
    }
}
