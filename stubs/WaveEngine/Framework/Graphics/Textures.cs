// Stand-in for Wave Engine 2.x (not served by any registry): textures as plain objects. Nothing is
// decoded or drawn: a file texture keeps the bytes it read, a render target only its size.
using System.IO;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Framework.Graphics
{
    public class Texture
    {
    }

    public class Texture2D : Texture
    {
        private Texture2D(byte[] data)
        {
            this.Data = data;
        }

        /// <summary>
        /// The file's bytes, not decoded.
        /// </summary>
        public byte[] Data { get; }

        public bool IsUnloaded { get; private set; }

        /// <summary>
        /// Reads the stream to its end.
        /// </summary>
        public static Texture2D FromFile(GraphicsDevice graphicsDevice, Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return new Texture2D(memory.ToArray());
            }
        }

        public void Unload()
        {
            this.IsUnloaded = true;
        }
    }

    public class RenderTarget : Texture
    {
        internal RenderTarget(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}
