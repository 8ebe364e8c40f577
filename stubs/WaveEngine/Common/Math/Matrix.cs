// Stand-in for Wave Engine 2.x (not served by any registry): a 4×4 transform for row vectors
// (v' = v·M), built as scale, then rotation, then translation. Forward looks down -Z.
namespace WaveEngine.Common.Math
{
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Vector3 Forward => new Vector3(-this.M31, -this.M32, -this.M33);

        internal static Matrix CreateWorld(Vector3 scale, Quaternion orientation, Vector3 position)
        {
            // Each row is a local axis turned by the orientation and stretched by the scale.
            var x = Vector3.Transform(new Vector3(1f, 0f, 0f), orientation) * scale.X;
            var y = Vector3.Transform(new Vector3(0f, 1f, 0f), orientation) * scale.Y;
            var z = Vector3.Transform(Vector3.UnitZ, orientation) * scale.Z;
            return new Matrix
            {
                M11 = x.X, M12 = x.Y, M13 = x.Z,
                M21 = y.X, M22 = y.Y, M23 = y.Z,
                M31 = z.X, M32 = z.Y, M33 = z.Z,
                M41 = position.X, M42 = position.Y, M43 = position.Z, M44 = 1f,
            };
        }
    }
}
