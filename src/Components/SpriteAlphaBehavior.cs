/*
 * Fades a sprite by keeping its starting tint and a derived tint, and writing the derived tint to
 * the sprite on each update. Alpha computes the derived tint from the base through AlphaHelper,
 * and ChangeOriginalColor replaces the base.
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
    public class SpriteAlphaBehavior : Behavior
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
                // The valid range is 0 to 1 inclusive; anything outside it throws before either
                // field changes.
                if (value < 0 || value > 1.0f)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Invalid alpha of {0}. It should be between 0.0f and 1.0f", value));
                }

                this.alpha = value;
                this.currentColor = AlphaHelper.ApplyAlpha(this.originalColor, this.alpha);
            }
        }

        [RequiredComponent]
        protected Sprite sprite = null;

        public SpriteAlphaBehavior() : base("SpriteAlphaBehavior")
        {
        }

        /// <summary>
        /// Shows the new color as given; the stored alpha is applied again only when Alpha is next
        /// assigned.
        /// </summary>
        public void ChangeOriginalColor(Color color)
        {
            this.originalColor = color;
            this.currentColor = color;
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.originalColor = this.sprite.TintColor;
            this.currentColor = this.sprite.TintColor;
            // Reassigning Alpha after capturing the tint recomputes the shown tint through
            // AlphaHelper at full alpha from the sprite's real color.
            this.Alpha = 1.0f;
        }

        protected override void DefaultValues()
        {
            base.DefaultValues();

            this.Alpha = 1.0f;
        }

        protected override void Update(TimeSpan gameTime)
        {
            this.sprite.TintColor = this.currentColor;
        }
    }
}
