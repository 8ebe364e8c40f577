using WaveEngine.Common.Graphics;

namespace RalriBex.Vr.Helpers
{
    public static class AlphaHelper
    {
        /// <summary>
        /// Applies alpha to color.
        /// </summary>
        /// <remarks>
        /// Alpha should be between 0.0f and 1.0f. Values outside this range may have unexpected results.
        /// </remarks>
        /// <param name="color">The original color.</param>
        /// <param name="alpha">The alpha value.</param>
        /// <returns>Color with alpha appied.</returns>
        public static Color ApplyAlpha(Color color, float alpha)
        {
            // RGB is multiplied by alpha and rescaled from 0–255 to the 0–1 float scale. For
            // example, R 255 with alpha 0.5 gives R 0.5 and A 0.5.
            return new Color(
                System.Convert.ToSingle(color.R) * alpha / 255f,
                System.Convert.ToSingle(color.G) * alpha / 255f,
                System.Convert.ToSingle(color.B) * alpha / 255f,
                alpha);
        }
    }
}
