// Stand-in for ZXing.Net.Mobile's camera scanner (not served by any registry): the picture comes from
// the image file named by the ZXING_SCANNER_IMAGE environment variable; ZXing.Net decodes it.
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public Task<Result> Scan()
        {
            return Task.Run(() =>
            {
                var path = Environment.GetEnvironmentVariable("ZXING_SCANNER_IMAGE");

                // No readable image gives a null result, as the real scanner gives when a scan is
                // cancelled.
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    return null;
                }

                using (var picture = SKBitmap.Decode(path))
                {
                    if (picture == null)
                    {
                        return null;
                    }

                    using (var bitmap = picture.Copy(SKColorType.Bgra8888))
                    {
                        var source = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
                        var reader = new BarcodeReaderGeneric();
                        reader.Options.PossibleFormats = new[] { BarcodeFormat.QR_CODE };
                        reader.Options.TryHarder = true;

                        return reader.Decode(source);
                    }
                }
            });
        }
    }
}
