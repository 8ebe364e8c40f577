/*
 * Replaces dwell-time confirmation with a screen tap: a hit that the ray is holding is confirmed
 * when the user briefly taps the upper-center part of the screen. It attaches an
 * AreaTouchDetectionBehavior to the owner and keeps touchDetected in step with that behavior's tap
 * and lost events.
 */
using System.Runtime.Serialization;
using WaveEngine.Framework;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Input;
using RalriBex.Vr.Extensions;
using System;

namespace RalriBex.Vr.Components.Interactions
{
    [DataContract]
    public class TapOnScreenCameraCollisionBehavior : CameraCollisionBehavior
    {
        private const double TapThreshold = 5d;

        private bool touchDetected;

        private AreaTouchDetectionBehavior touchDetection;

        public TapOnScreenCameraCollisionBehavior()
            : base("TapOnScreenCameraCollisionBehavior")
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The band is 0.8 of the screen width, centered, by 0.6 of the height from y = 0.
            this.touchDetection = Owner.FindOrCreateComponent(new AreaTouchDetectionBehavior
            {
                ListeningAreaX = 0.8f,
                ListeningAreaY = 0.6f
            });
            this.touchDetection.InteractionDetected += this.OnTouchDetected;
            this.touchDetection.InteractionLost += this.OnTouchLost;
        }

        private void OnTouchDetected(object sender, EventArgs eventArgs)
        {
            this.touchDetected = true;
        }

        private void OnTouchLost(object sender, EventArgs eventArgs)
        {
            // AreaTouchDetectionBehavior raises InteractionLost on updates without a touch, so a
            // tap stays in effect only until its next update without one.
            this.touchDetected = false;
        }

        protected override bool ShouldMarkCollissionAsConfirmed(CollisionData collisionData)
        {
            // Time spent on target is ignored; only a pending tap confirms the active hits that
            // are not yet confirmed.
            return this.touchDetected;
        }
    }
}
