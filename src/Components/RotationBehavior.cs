/*
 * Spins a billboard at a set number of revolutions per minute. It converts the rate into radians
 * per millisecond once and scales that by each frame's elapsed time.
 */
namespace RalriBex.Vr.Components
{
    using System;
    using System.Runtime.Serialization;
    using WaveEngine.Components.Graphics2D;
    using WaveEngine.Framework;

    [DataContract]
    public class RotationBehavior : Behavior
    {
        [RequiredComponent]
        protected Billboard billboard = null;

        private float speed;
        private float rpm;

        [DataMember]
        public float Rpm
        {
            get
            {
                return this.rpm;
            }

            set
            {
                this.rpm = value;
                // 2π radians per revolution over 60000 ms per minute; Rpm 60 gives about 0.00628
                // rad/ms, one full turn per second.
                this.speed = rpm * (float)Math.PI * 2 / (float)TimeSpan.FromMinutes(1).TotalMilliseconds;
            }
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();
        }

        protected override void Update(TimeSpan gameTime)
        {
            float rotationRad = this.speed * (float)gameTime.TotalMilliseconds;
            this.billboard.Rotation += rotationRad;
        }
    }
}
