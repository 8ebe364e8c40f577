/*
 * Asynchronously shares a URL together with a title.
 */
using System.Threading.Tasks;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface IShareProvider
    {
        Task ShareUrl(string title, string url);
    }
}
