/*
 * Scans a QR code and gives its text asynchronously.
 */
using System.Threading.Tasks;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface IQrScannerService
    {
        Task<string> Scan();
    }
}
