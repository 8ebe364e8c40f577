/*
 * Shares a whole Resource, where IShareProvider takes a title and a URL.
 */
using System.Threading.Tasks;
using RalriBex.Vr.Models;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface IShareService
    {
        Task ShareResource(Resource resource);
    }
}
