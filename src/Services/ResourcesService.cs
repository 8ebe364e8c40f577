/*
 * Keeps an in-memory, observable copy of the resources held by an IResourcesProvider. The copy is
 * loaded lazily on the first FindAllAsync and then kept in step with each add, remove and update
 * made through this service. Callers only get a read-only wrapper, so changes reach the list
 * through these methods while observers still see them. Single lookups go to the provider and also
 * fill in ResolvedUri, using the YouTube resolver when it accepts the resource.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Services
{
    public class ResourcesService : IResourcesService
    {
        private readonly IResourcesProvider resourcesProvider;
        private readonly IYoutubeUrlResolver youtubeUrlResolver;

        /// <summary>
        /// Null until FindAllAsync first loads it. AddAsync, RemoveAsync and UpdateAsync use it
        /// directly, so a FindAllAsync overload has to run before them.
        /// </summary>
        private ObservableCollection<Resource> resources;
        private ReadOnlyObservableCollection<Resource> readOnlyResources;

        public ResourcesService(IResourcesProvider resourcesProvider, IYoutubeUrlResolver youtubeUrlResolver)
        {
            this.resourcesProvider = resourcesProvider;
            this.youtubeUrlResolver = youtubeUrlResolver;
        }

        public async Task AddAsync(Resource resource)
        {
            resource.Id = Guid.NewGuid().ToString();
            resource.Created = DateTimeOffset.Now;

            await this.resourcesProvider.AddAsync(resource);

            // Inserting at index 0 puts the newest resource first in the shared list.
            this.resources.Insert(0, resource);
        }

        public Task<ReadOnlyObservableCollection<Resource>> FindAllAsync()
        {
            return this.FindAllAsync(CancellationToken.None);
        }

        public async Task<ReadOnlyObservableCollection<Resource>> FindAllAsync(CancellationToken cancellationToken)
        {
            if (this.resources == null)
            {
                var results = await this.resourcesProvider.FindAllAsync();

                // Two callers can both pass the outer null check and both query the provider. The
                // second check inside the lock keeps only the first result, so readOnlyResources
                // wraps a single list.
                lock (this)
                {
                    if (this.resources == null)
                    {
                        this.resources = new ObservableCollection<Resource>(results);
                        this.readOnlyResources = new ReadOnlyObservableCollection<Resource>(this.resources);
                    }
                }
            }

            // Cancellation is checked only after loading, so a cancelled call still completes the
            // load and caches the list.
            cancellationToken.ThrowIfCancellationRequested();

            return this.readOnlyResources;
        }

        public Task<Resource> FindAsync(string resourceId)
        {
            return this.FindAsync(resourceId, CancellationToken.None);
        }

        public async Task<Resource> FindAsync(string resourceId, CancellationToken cancellationToken)
        {
            var resource = await this.resourcesProvider.FindAsync(resourceId);

            if (this.youtubeUrlResolver.CanResolve(resource))
            {
                resource.ResolvedUri = await this.youtubeUrlResolver.GetUrl(resource);
            }
            else
            {
                resource.ResolvedUri = resource.Uri;
            }

            cancellationToken.ThrowIfCancellationRequested();

            return resource;
        }

        public async Task RemoveAsync(string resourceId)
        {
            await this.resourcesProvider.RemoveAsync(resourceId);

            var resourceFromCollection = this.resources.FirstOrDefault(x => x.Id == resourceId);

            if (resourceFromCollection != null)
            {
                this.resources.Remove(resourceFromCollection);
            }
        }

        public async Task UpdateAsync(Resource resource)
        {
            await this.resourcesProvider.UpdateAsync(resource);

            // Fields are copied onto the cached instance instead of replacing it, so the object
            // observers already hold stays the same; Id and Created are left unchanged.
            var resourceFromCollection = this.resources.FirstOrDefault(x => x.Id == resource.Id);

            if (resourceFromCollection != null)
            {
                resourceFromCollection.ThumbnailFileName = resource.ThumbnailFileName;
                resourceFromCollection.ResolvedUri = resource.ResolvedUri;
                resourceFromCollection.Uri = resource.Uri;
                resourceFromCollection.Type = resource.Type;
                resourceFromCollection.Title = resource.Title;
            }
        }
    }
}
