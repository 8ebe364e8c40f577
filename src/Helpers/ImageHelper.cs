using System.Drawing;
using WaveEngine.Common.Graphics;
using Color = WaveEngine.Common.Graphics.Color;

namespace RalriBex.Vr.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// Converts an array of colors to Rgba format. R first, then G, B and A
        /// </summary>
        /// <param name="colors">Array of colors to convert</param>
        /// <returns>Byte array with Rgba format for each color</returns>
        public static byte[] ToRgba(this Color[] colors)
        {
            // Four bytes per colour, so colour i starts at byte 4*i. Two colours give 8 bytes, and
            // an empty array gives an empty result.
            var data = new byte[4 * colors.Length];

            for (int i = 0, c = 0; i < colors.Length; i++, c += 4)
            {
                data[c]     = colors[i].R;
                data[c + 1] = colors[i].G;
                data[c + 2] = colors[i].B;
                data[c + 3] = colors[i].A;
            }

            return data;
        }

        /// <summary>
        /// Converts an array of colors to Argb format. A first, then R, G and B
        /// </summary>
        /// <param name="colors">Array of colors to convert</param>
        /// <returns>Byte array with Argb format for each color</returns>
        public static byte[] ToArgb(this Color[] colors)
        {
            var data = new byte[4 * colors.Length];

            for (int i = 0, c = 0; i < colors.Length; i++, c += 4)
            {
                // Same size and layout as ToRgba except for channel order: alpha comes first here.
                data[c] = colors[i].A;
                data[c + 1] = colors[i].R;
                data[c + 2] = colors[i].G;
                data[c + 3] = colors[i].B;
            }

            return data;
        }
    }
}
