// Stand-in for Wave Engine 2.x (not served by any registry): colours, sampler and pixel formats,
// and the graphics device. Nothing is drawn, so a render target's data is blank pixels of its size.
using System.Collections.Generic;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Common.Graphics
{
    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        /// <summary>
        /// Channels from 0 to 1, stored as bytes from 0 to 255.
        /// </summary>
        public Color(float r, float g, float b, float a)
        {
            this.R = ToByte(r);
            this.G = ToByte(g);
            this.B = ToByte(b);
            this.A = ToByte(a);
        }

        public static Color White => new Color(1f, 1f, 1f, 1f);

        public static Color Transparent => new Color(0f, 0f, 0f, 0f);

        private static byte ToByte(float value)
        {
            return (byte)System.Math.Round(value * 255f);
        }
    }

    public enum AddressMode
    {
        LinearClamp,
    }

    public enum PixelFormat
    {
        R8G8B8A8,
    }

    public class GraphicsDevice
    {
        public RenderTargetManager RenderTargets { get; } = new RenderTargetManager();
    }

    public class RenderTargetManager
    {
        private readonly List<RenderTarget> released = new List<RenderTarget>();

        /// <summary>
        /// A released target of that size is handed out again before a new one is made.
        /// </summary>
        public RenderTarget GetTemporalRenderTarget(int width, int height, PixelFormat format)
        {
            lock (this.released)
            {
                var renderTarget = this.released.Find(x => x.Width == width && x.Height == height);
                this.released.Remove(renderTarget);
                return renderTarget ?? new RenderTarget(width, height);
            }
        }

        public void ReleaseTemporalRenderTarget(RenderTarget renderTarget)
        {
            lock (this.released)
            {
                this.released.Add(renderTarget);
            }
        }

        public T[] GetData<T>(RenderTarget renderTarget)
            where T : struct
        {
            return new T[renderTarget.Width * renderTarget.Height];
        }
    }
}
