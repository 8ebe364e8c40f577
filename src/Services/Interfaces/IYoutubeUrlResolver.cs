/*
 * Says whether a resource can be resolved, and then resolves it to a URL asynchronously.
 */
using System.Threading.Tasks;
using RalriBex.Vr.Models;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface IYoutubeUrlResolver
    {
        bool CanResolve(Resource resource);

        Task<string> GetUrl(Resource resource);
    }
}
