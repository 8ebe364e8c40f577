// Stand-in for Mono.Android (the phone's OS): Android.Graphics.Bitmap and BitmapFactory; the pixel
// work (copy, scale, decode, JPEG) is handed on to SkiaSharp.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Java.Nio;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : IDisposable
    {
        private readonly SKBitmap bitmap;

        private Bitmap(SKBitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(new SKBitmap(width, height, config.ColorType, SKAlphaType.Premul));
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var info = src.bitmap.Info.WithSize(dstWidth, dstHeight);
            var sampling = filter ? new SKSamplingOptions(SKFilterMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest);
            return new Bitmap(src.bitmap.Resize(info, sampling));
        }

        /// <summary>
        /// Null when there is no picture to decode, as the real factory gives.
        /// </summary>
        internal static Bitmap Decode(SKCodec codec)
        {
            using (codec)
            {
                return codec == null ? null : new Bitmap(SKBitmap.Decode(codec));
            }
        }

        /// <summary>
        /// The buffer holds the pixels in memory order (R, G, B, A for Argb8888), row after row.
        /// </summary>
        public Task CopyPixelsFromBufferAsync(ByteBuffer src)
        {
            // Copies from the start of the backing array and leaves the buffer's position alone,
            // whereas Android reads from the current position and advances it by the bytes read.
            Marshal.Copy(src.Array, 0, this.bitmap.GetPixels(), this.bitmap.ByteCount);
            return Task.CompletedTask;
        }

        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream)
        {
            return Task.FromResult(this.bitmap.Encode(stream, format.Format, quality));
        }

        public void Dispose()
        {
            this.bitmap.Dispose();
        }

        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config(SKColorType.Rgba8888);

            private Config(SKColorType colorType)
            {
                this.ColorType = colorType;
            }

            internal SKColorType ColorType { get; }
        }

        public sealed class CompressFormat
        {
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);

            private CompressFormat(SKEncodedImageFormat format)
            {
                this.Format = format;
            }

            internal SKEncodedImageFormat Format { get; }
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeFile(string pathName)
        {
            return Bitmap.Decode(SKCodec.Create(pathName));
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            return Bitmap.Decode(SKCodec.Create(stream));
        }
    }
}
