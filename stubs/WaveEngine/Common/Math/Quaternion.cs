// Stand-in for Wave Engine 2.x (not served by any registry): rotations. a * b is the Hamilton
// product, so it turns by b first, then by a.
using System;

namespace WaveEngine.Common.Math
{
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.W = w;
        }

        public static Quaternion Identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>
        /// Yaw about Y, pitch about X, roll about Z (roll first, then pitch, then yaw), in radians.
        /// </summary>
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return CreateFromAxisAngle(new Vector3(0f, 1f, 0f), yaw)
                * CreateFromAxisAngle(new Vector3(1f, 0f, 0f), pitch)
                * CreateFromAxisAngle(Vector3.UnitZ, roll);
        }

        public static Quaternion Lerp(Quaternion from, Quaternion to, float amount)
        {
            // The shorter way round: q and -q are the same rotation.
            float sign = Dot(from, to) < 0f ? -1f : 1f;
            var result = new Quaternion(
                from.X + (((to.X * sign) - from.X) * amount),
                from.Y + (((to.Y * sign) - from.Y) * amount),
                from.Z + (((to.Z * sign) - from.Z) * amount),
                from.W + (((to.W * sign) - from.W) * amount));
            return Normalize(result);
        }

        public static Quaternion Slerp(Quaternion from, Quaternion to, float amount)
        {
            float cos = Dot(from, to);
            float sign = 1f;
            if (cos < 0f)
            {
                cos = -cos;
                sign = -1f;
            }

            if (cos > 0.9995f)
            {
                return Lerp(from, to, amount);
            }

            float angle = MathF.Acos(cos);
            float sin = MathF.Sin(angle);
            float a = MathF.Sin((1f - amount) * angle) / sin;
            float b = MathF.Sin(amount * angle) / sin * sign;
            return new Quaternion(
                (from.X * a) + (to.X * b),
                (from.Y * a) + (to.Y * b),
                (from.Z * a) + (to.Z * b),
                (from.W * a) + (to.W * b));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                (a.W * b.X) + (a.X * b.W) + (a.Y * b.Z) - (a.Z * b.Y),
                (a.W * b.Y) - (a.X * b.Z) + (a.Y * b.W) + (a.Z * b.X),
                (a.W * b.Z) + (a.X * b.Y) - (a.Y * b.X) + (a.Z * b.W),
                (a.W * b.W) - (a.X * b.X) - (a.Y * b.Y) - (a.Z * b.Z));
        }

        internal static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float sin = MathF.Sin(angle / 2f);
            return new Quaternion(axis.X * sin, axis.Y * sin, axis.Z * sin, MathF.Cos(angle / 2f));
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float lengthSquared = Dot(q, q);
            return new Quaternion(-q.X / lengthSquared, -q.Y / lengthSquared, -q.Z / lengthSquared, q.W / lengthSquared);
        }

        internal static float Dot(Quaternion a, Quaternion b)
        {
            return (a.X * b.X) + (a.Y * b.Y) + (a.Z * b.Z) + (a.W * b.W);
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            float length = MathF.Sqrt(Dot(q, q));
            return new Quaternion(q.X / length, q.Y / length, q.Z / length, q.W / length);
        }

        /// <summary>
        /// The angles of CreateFromYawPitchRoll: X pitch, Y yaw, Z roll.
        /// </summary>
        internal Vector3 ToEuler()
        {
            float x = this.X, y = this.Y, z = this.Z, w = this.W;
            float sinPitch = System.Math.Clamp(2f * ((w * x) - (y * z)), -1f, 1f);
            return new Vector3(
                MathF.Asin(sinPitch),
                MathF.Atan2(2f * ((x * z) + (w * y)), 1f - (2f * ((x * x) + (y * y)))),
                MathF.Atan2(2f * ((x * y) + (w * z)), 1f - (2f * ((x * x) + (z * z)))));
        }
    }
}
