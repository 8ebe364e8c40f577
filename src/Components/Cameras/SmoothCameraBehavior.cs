using System;
using System.Runtime.Serialization;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace RalriBex.Vr.Components.Cameras
{
    /// <summary>
    /// Eases the entity's orientation back toward the one it had when the behaviour started.
    /// Speed is the share of the way covered per second; 0 holds the camera still.
    /// </summary>
    [DataContract]
    public class SmoothCameraBehavior : Behavior
    {
        [RequiredComponent]
        protected Transform3D transform = null;

        private Quaternion restingOrientation;

        [DataMember]
        public float Speed { get; set; }

        public SmoothCameraBehavior()
            : base("SmoothCameraBehavior")
        {
        }

        public void ResetOrientation()
        {
            this.transform.Orientation = this.restingOrientation;
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.restingOrientation = this.transform.Orientation;
        }

        protected override void Update(TimeSpan gameTime)
        {
            float amount = Math.Min(1f, this.Speed * (float)gameTime.TotalSeconds);
            this.transform.Orientation = Quaternion.Slerp(this.transform.Orientation, this.restingOrientation, amount);
        }
    }
}
