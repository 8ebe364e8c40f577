// Stand-in for Wave Engine 2.x (not served by any registry): 2D and 3D vectors with the operations
// the project and the rest of this stand-in compute with.
namespace WaveEngine.Common.Math
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float value)
            : this(value, value, value)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public static Vector3 UnitZ => new Vector3(0f, 0f, 1f);

        internal static Vector3 One => new Vector3(1f);

        internal float Length()
        {
            return (float)System.Math.Sqrt(Dot(this, this));
        }

        public void Normalize()
        {
            float length = this.Length();
            this.X /= length;
            this.Y /= length;
            this.Z /= length;
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return (a.X * b.X) + (a.Y * b.Y) + (a.Z * b.Z);
        }

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3((a.Y * b.Z) - (a.Z * b.Y), (a.Z * b.X) - (a.X * b.Z), (a.X * b.Y) - (a.Y * b.X));
        }

        /// <summary>
        /// Rotates the vector by the quaternion.
        /// </summary>
        internal static Vector3 Transform(Vector3 value, Quaternion rotation)
        {
            var axis = new Vector3(rotation.X, rotation.Y, rotation.Z);
            var t = Cross(axis, value) * 2f;
            return value + (t * rotation.W) + Cross(axis, t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        /// <summary>
        /// Component by component.
        /// </summary>
        public static Vector3 operator *(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
        }

        public static Vector3 operator *(Vector3 a, float scale)
        {
            return new Vector3(a.X * scale, a.Y * scale, a.Z * scale);
        }
    }
}
