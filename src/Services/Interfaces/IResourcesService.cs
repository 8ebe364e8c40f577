/*
 * Has the same operations as IResourcesProvider, but gives all records as a read-only observable
 * collection that bound UI can follow, and adds lookups that take a CancellationToken.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Models;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface IResourcesService
    {
        Task AddAsync(Resource resource);

        Task<ReadOnlyObservableCollection<Resource>> FindAllAsync();

        Task<ReadOnlyObservableCollection<Resource>> FindAllAsync(CancellationToken cancellationToken);

        Task<Resource> FindAsync(string resourceId);

        Task<Resource> FindAsync(string resourceId, CancellationToken cancellationToken);

        Task RemoveAsync(string resourceId);

        Task UpdateAsync(Resource resource);
    }
}
