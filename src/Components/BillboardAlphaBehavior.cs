/*
 * Fades a billboard by keeping its starting tint and a separately computed tint, and writing the
 * computed tint to the billboard on every update. Initialize captures the billboard's tint, Alpha
 * derives the current tint from it through AlphaHelper, and ChangeOriginalColor swaps the base
 * tint.
 */
namespace RalriBex.Vr.Components
{
    using RalriBex.Vr.Helpers;
    using System;
    using System.Runtime.Serialization;
    using WaveEngine.Common.Attributes;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Framework;
    using WaveEngine.Components.Graphics2D;

    [DataContract]
    public class BillboardAlphaBehavior : Behavior
    {
        private Color originalColor;
        private Color currentColor;
        private float alpha;

        [DontRenderProperty]
        public float Alpha
        {
            get
            {
                return this.alpha;
            }

            set
            {
                // Accepts 0 to 1 inclusive; a value such as 1.5 or -0.1 throws and leaves the
                // stored alpha and tint unchanged.
                if (value < 0 || value > 1.0f)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Invalid alpha of {0}. It should be between 0.0f and 1.0f", value));
                }

                this.alpha = value;
                this.currentColor = AlphaHelper.ApplyAlpha(this.originalColor, this.alpha);
            }
        }

        [RequiredComponent]
        protected Billboard billboard = null;

        public BillboardAlphaBehavior() : base("BillboardAlphaBehavior")
        {
        }

        /// <summary>
        /// Resets the shown tint to the raw color without reapplying the stored alpha; the next
        /// Alpha assignment fades from the new base.
        /// </summary>
        public void ChangeOriginalColor(Color color)
        {
            this.originalColor = color;
            this.currentColor = color;
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.originalColor = this.billboard.TintColor;
            this.currentColor = this.billboard.TintColor;
        }

        protected override void Update(TimeSpan gameTime)
        {
            this.billboard.TintColor = this.currentColor;
        }
    }
}
