// Stand-in for Wave Engine 2.x (not served by any registry): an entity's place in 3D. Local values
// are kept; world values come through the parent entity's Transform3D (scale, then rotation, then
// translation; scales are combined per axis).
using System.Runtime.Serialization;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Keeps local position, orientation and scale (identity and one by default), and works out
    /// world values on every read by walking up through the parent entities' Transform3D; setting
    /// Position or Orientation converts the value back into local terms against the parent.
    /// </summary>
    [DataContract]
    public class Transform3D : Component
    {
        [DataMember]
        public Vector3 LocalPosition { get; set; }

        [DataMember]
        public Quaternion LocalOrientation { get; set; }

        [DataMember]
        public Vector3 LocalScale { get; set; }

        public Vector3 Position
        {
            get
            {
                var parent = this.ParentTransform;
                return parent == null
                    ? this.LocalPosition
                    : parent.Position + Vector3.Transform(this.LocalPosition * parent.Scale, parent.Orientation);
            }

            set
            {
                var parent = this.ParentTransform;
                if (parent == null)
                {
                    this.LocalPosition = value;
                }
                else
                {
                    var scaled = Vector3.Transform(value - parent.Position, Quaternion.Inverse(parent.Orientation));
                    var scale = parent.Scale;
                    this.LocalPosition = new Vector3(scaled.X / scale.X, scaled.Y / scale.Y, scaled.Z / scale.Z);
                }
            }
        }

        public Quaternion Orientation
        {
            get
            {
                var parent = this.ParentTransform;
                return parent == null ? this.LocalOrientation : parent.Orientation * this.LocalOrientation;
            }

            set
            {
                var parent = this.ParentTransform;
                this.LocalOrientation = parent == null ? value : Quaternion.Inverse(parent.Orientation) * value;
            }
        }

        /// <summary>
        /// The world orientation as angles in radians: X pitch, Y yaw, Z roll.
        /// </summary>
        public Vector3 Rotation
        {
            get { return this.Orientation.ToEuler(); }
            set { this.Orientation = Quaternion.CreateFromYawPitchRoll(value.Y, value.X, value.Z); }
        }

        public Matrix WorldTransform => Matrix.CreateWorld(this.Scale, this.Orientation);

        internal Vector3 Scale
        {
            get
            {
                var parent = this.ParentTransform;
                return parent == null ? this.LocalScale : parent.Scale * this.LocalScale;
            }
        }

        private Transform3D ParentTransform => this.Owner?.Parent?.FindComponent<Transform3D>();

        protected override void DefaultValues()
        {
            base.DefaultValues();
            this.LocalOrientation = Quaternion.Identity;
            this.LocalScale = Vector3.One;
        }
    }
}
