/*
 * Declares asynchronous storage for Resource records: add, update, remove by id, and look up one
 * record by id or all of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RalriBex.Vr.Models;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface IResourcesProvider
    {
        Task AddAsync(Resource resource);

        Task<IEnumerable<Resource>> FindAllAsync();

        Task<Resource> FindAsync(string resourceId);

        Task RemoveAsync(string resourceId);

        Task UpdateAsync(Resource resource);
    }
}
