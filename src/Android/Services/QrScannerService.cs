using System.Threading.Tasks;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Android.Services
{
    public class QrScannerService : IQrScannerService
    {
        /// <summary>
        /// The text of the code the scanner reads; null when the scan is cancelled.
        /// </summary>
        public async Task<string> Scan()
        {
            var result = await new ZXing.Mobile.MobileBarcodeScanner().Scan();
            return result?.Text;
        }
    }
}
