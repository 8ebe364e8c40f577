// Stand-in for Wave Engine 2.x (not served by any registry): a ray and an axis-aligned box it can
// hit. Distances are in units of the ray's direction length; a ray starting inside a shape hits it
// at distance 0.
namespace WaveEngine.Common.Math
{
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            this.Position = position;
            this.Direction = direction;
        }
    }

    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            this.Min = min;
            this.Max = max;
        }

        /// <summary>
        /// Slab test: the distance to the first hit, or null when the ray misses.
        /// </summary>
        public float? Intersects(ref Ray ray)
        {
            float near = float.MinValue;
            float far = float.MaxValue;
            if (!Slab(ray.Position.X, ray.Direction.X, this.Min.X, this.Max.X, ref near, ref far) ||
                !Slab(ray.Position.Y, ray.Direction.Y, this.Min.Y, this.Max.Y, ref near, ref far) ||
                !Slab(ray.Position.Z, ray.Direction.Z, this.Min.Z, this.Max.Z, ref near, ref far) ||
                far < 0f)
            {
                return null;
            }

            return near < 0f ? 0f : near;
        }

        private static bool Slab(float position, float direction, float min, float max, ref float near, ref float far)
        {
            if (System.Math.Abs(direction) < 1e-8f)
            {
                return position >= min && position <= max;
            }

            float t1 = (min - position) / direction;
            float t2 = (max - position) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }
    }
}
