// Stand-in for Wave Engine 2.x (not served by any registry): a world transform, of which only the
// third row (the local Z axis, turned by the orientation and stretched by the scale) is kept.
// Forward looks down -Z.
namespace WaveEngine.Common.Math
{
    public struct Matrix
    {
        public float M31, M32, M33;

        public Vector3 Forward => new Vector3(-this.M31, -this.M32, -this.M33);

        internal static Matrix CreateWorld(Vector3 scale, Quaternion orientation)
        {
            var z = Vector3.Transform(Vector3.UnitZ, orientation) * scale.Z;
            return new Matrix { M31 = z.X, M32 = z.Y, M33 = z.Z };
        }
    }
}
