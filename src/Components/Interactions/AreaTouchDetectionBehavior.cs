/*
 * Turns touches in a screen region into tap or lost events. Each update reads the touch panel;
 * while the first touch is inside the region, the hold time grows. When that touch ends or leaves
 * the region, a hold lasting more than zero and at most 300 ms raises InteractionDetected;
 * anything else raises InteractionLost. The region spans ListeningAreaX of the screen width,
 * centered horizontally, and ListeningAreaY of the height measured down from y = 0.
 */
using WaveEngine.Framework;
using System.Runtime.Serialization;
using System;
using System.Linq;
using RalriBex.Vr.Extensions;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Input;

namespace RalriBex.Vr.Components.Interactions
{
    [DataContract]
    public class AreaTouchDetectionBehavior : Behavior
    {
        [DataMember]
        public float ListeningAreaX
        {
            get; set;
        }

        [DataMember]
        public float ListeningAreaY
        {
            get; set;
        }

        public event EventHandler InteractionDetected;
        public event EventHandler InteractionLost;

        private Input input;
        private TouchPanelState touchPanelState;
        private TimeSpan detectionTime;
        private TimeSpan currentDetectionTime;

        protected override void Initialize()
        {
            base.Initialize();
            // 300 ms is the longest hold that still counts as a tap in TapDectected.
            this.detectionTime = TimeSpan.FromMilliseconds(300);
            this.input = WaveServices.Input;
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();
            this.ListeningAreaX = 1f;
            this.ListeningAreaY = 1f;
        }

        protected override void Update(TimeSpan gameTime)
        {
            this.touchPanelState = this.input.TouchPanelState;
            // With no touch panel connected, the accumulated hold time is kept as it is, and no
            // event is raised.
            if (!touchPanelState.IsConnected)
            {
                return;
            }

            // Only the first touch is tested; any other simultaneous touches are ignored.
            if (touchPanelState.Any() && this.IsInListeningArea(this.input.TouchPanelState[0]))
            {
                this.currentDetectionTime += gameTime;
            }
            else
            {
                // This branch also runs on every update with no touch at all, so with zero hold
                // time, InteractionLost is raised on each such update.
                if (this.TapDectected())
                {
                    this.InteractionDetected?.Invoke(this, new EventArgs());
                }
                else
                {
                    this.InteractionLost?.Invoke(this, new EventArgs());
                }
                // The reset means that each hold is measured from zero and reported once.
                this.currentDetectionTime = TimeSpan.Zero;
            }

        }

        private bool TapDectected()
        {
            return this.currentDetectionTime > TimeSpan.Zero && this.currentDetectionTime <= this.detectionTime;
        }

        private bool IsInListeningArea(TouchLocation firstTouch)
        {
            var screenWidth = this.Owner.Scene.VirtualScreenManager.ScreenWidth;
            var screenHeight = this.Owner.Scene.VirtualScreenManager.ScreenHeight;

            // Example: a width of 1000 with ListeningAreaX of 0.8 gives a band 800 wide, from x =
            // 100 to x = 900.
            var listeningWidth = screenWidth * this.ListeningAreaX;
            var minXListeningArea = screenWidth / 2f - listeningWidth / 2f;
            var maxXListeningArea = screenWidth / 2f + listeningWidth / 2f;

            var listeningHeight = screenHeight * this.ListeningAreaY;
            // The vertical band starts at y = 0; a height of 600 with ListeningAreaY of 0.6
            // accepts y from 0 to 360.
            var minYListeningArea = 0f;
            var maxYListeningArea = listeningHeight;

            var x = firstTouch.Position.X;
            var y = firstTouch.Position.Y;

            return x >= minXListeningArea && x <= maxXListeningArea && y >= minYListeningArea && y <= maxYListeningArea;
        }
    }
}
