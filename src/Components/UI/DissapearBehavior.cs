/*
 * Hides its owner entity after it has gone unattended for a configurable time, five seconds by
 * default, and brings it back when ResetTime is called.
 */
namespace RalriBex.Vr.Components.UI
{
    using System;
    using System.Runtime.Serialization;
    using WaveEngine.Framework;

    [DataContract]
    public class DissapearBehavior : Behavior
    {
        private TimeSpan idleTime;
        private TimeSpan idleTimeToDissapear;

        [DataMember]
        public float DissapearSeconds
        {
            get
            {
                return (float)this.idleTimeToDissapear.TotalSeconds;
            }

            set
            {
                this.idleTimeToDissapear = TimeSpan.FromSeconds(value);
            }
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();
            this.DissapearSeconds = 5.0f;
        }

        protected override void Update(TimeSpan gameTime)
        {
            // The check runs before time is added, so with 5 s and 16 ms frames the entity hides
            // on the 314th update.
            if (this.idleTime >= this.idleTimeToDissapear)
            {
                this.IsActive = false;
                this.Owner.IsVisible = false;
                this.Owner.IsActive = false;
            }
            else
            {
                this.idleTime += gameTime;
            }
        }

        /// <summary>
        /// Clears the count and reactivates the behavior too, since it switched itself off when
        /// hiding.
        /// </summary>
        public void ResetTime()
        {
            this.idleTime = TimeSpan.Zero;
            this.IsActive = true;
            this.Owner.IsActive = true;
            this.Owner.IsVisible = true;
        }
    }
}
