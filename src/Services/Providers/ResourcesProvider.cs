/*
 * Keeps the list of Resource items in a DataProvider base, passing "Resources" to its constructor.
 * PopulateData supplies the initial contents from ResourcesGenerator. Each public operation reads
 * the list through GetItemOrEmptyList, changes it and saves it inside ExecuteLocked. ExecuteLocked
 * holds a one-slot semaphore, so read-modify-save sequences on the same provider never interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Services.Providers
{
    public class ResourcesProvider : DataProvider<List<Resource>>, IResourcesProvider
    {
        #region Attributes

        /// <summary>
        /// One slot, so at most one locked operation runs at a time.
        /// </summary>
        private SemaphoreSlim storeLock;

        #endregion

        public ResourcesProvider()
            : base("Resources")
        {
            storeLock = new SemaphoreSlim(1);
        }

        #region Overrided methods

        /// <summary>
        /// Generated resources are copied into a List, the type the base class stores.
        /// </summary>
        protected override async Task<List<Resource>> PopulateData()
        {
            var resources = await ResourcesGenerator.Generate();
            return resources.ToList();
        }

        #endregion
        #region IDataAccess methods

        public Task AddAsync(Resource resource)
        {
            return ExecuteLocked(async () =>
            {
                var ret = await GetItemOrEmptyList()
                    .ConfigureAwait(false);
                // The new item goes to the front: adding c to [a, b] saves [c, a, b]. Ids are not
                // checked, so duplicates can be stored.
                ret.Insert(0, resource);
                await SaveItem(ret);
                return true;
            });
        }

        public Task<IEnumerable<Resource>> FindAllAsync()
        {
            return ExecuteLocked(async () =>
            {
                var resources = await this.GetItemOrEmptyList()
                                      .ConfigureAwait(false);
                return resources.AsEnumerable();
            });
        }

        public Task<Resource> FindAsync(string resourceId)
        {
            return ExecuteLocked(async () =>
            {
                var resources = await this.GetItemOrEmptyList()
                                      .ConfigureAwait(false);
                var resource = resources.FirstOrDefault(x => x.Id == resourceId);
                return resource;
            });
        }

        public Task RemoveAsync(string resourceId)
        {
            return ExecuteLocked(async () =>
            {
                var resources = await this.GetItemOrEmptyList()
                                      .ConfigureAwait(false);

                // Removes every entry with the id, and the list is saved even when nothing
                // matched.
                resources.RemoveAll(x => x.Id == resourceId);
                await this.SaveItem(resources);

                return true;
            });
        }

        public Task UpdateAsync(Resource resource)
        {
            return ExecuteLocked(async () =>
            {
                var resources = await this.GetItemOrEmptyList()
                                      .ConfigureAwait(false);
                // Only the first entry with a matching id is replaced, in place. An id not in the
                // list changes nothing, as in RemoveAsync.
                var oldIndex = resources.FindIndex(x => x.Id == resource.Id);
                if (oldIndex < 0)
                {
                    return false;
                }

                // Removing and reinserting at the same index keeps the position: updating b in [a,
                // b, c] saves [a, b', c].
                resources.RemoveAt(oldIndex);
                resources.Insert(oldIndex, resource);
                await this.SaveItem(resources);
                return true;

            });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A null from GetItem becomes a new empty list. Nothing is stored until a write operation
        /// saves it.
        /// </summary>
        private async Task<List<Resource>> GetItemOrEmptyList()
        {
            var ret = await this.GetItem().ConfigureAwait(false);

            if(ret == null)
            {
                ret = new List<Resource>();
            }

            return ret;
        }

        /// <summary>
        /// Waits for the semaphore, runs the action and releases in finally, so an action that
        /// throws still frees the lock. The semaphore is not reentrant, so an action that calls
        /// another public method of this class would wait forever.
        /// </summary>
        private async Task<T> ExecuteLocked<T>(Func<Task<T>> action)
        {
            await this.storeLock.WaitAsync()
                              .ConfigureAwait(false);
            try
            {
                return await action()
                        .ConfigureAwait(false);
            }
            finally
            {
                this.storeLock.Release();
            }
        }
        #endregion

    }
}
