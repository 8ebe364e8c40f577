/*
 * Tests the JSON-backed ResourcesProvider and the IResourcesService built on it, each starting
 * after TestApp.Start has pointed the app data at a new, empty folder. A first provider seeds
 * three sample items, newly added items go to the front, updates keep an item's place, and unknown
 * Ids are ignored on remove and update. The service keeps the list it returned from FindAllAsync
 * in step with the store and changes the same Resource objects in place. The last test checks
 * which link forms YoutubeProvider accepts.
 */
using System.Linq;
using System.Threading.Tasks;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.Services.Providers;
using Xunit;

namespace RalriBex.Vr.Tests
{
    /// <summary>
    /// The store under the list: the JSON provider and the service that keeps the shown list.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public async Task SamplesAreSeededOnceOnly()
        {
            TestApp.Start();
            var provider = new ResourcesProvider();
            var seeded = (await provider.FindAllAsync()).ToList();
            Assert.Equal(3, seeded.Count);
            // A second provider reads the same Ids, so the seeds are written to the store and not
            // generated again on each load.
            Assert.Equal(seeded.Select(x => x.Id), (await new ResourcesProvider().FindAllAsync()).Select(x => x.Id));

            foreach (var resource in seeded)
            {
                await provider.RemoveAsync(resource.Id);
            }

            // Once every seed is removed, a new provider finds an empty store and does not seed
            // again: seeding happens once per data folder, not whenever the list is empty.
            Assert.Empty(await new ResourcesProvider().FindAllAsync());
        }

        [Fact]
        public async Task ProviderAddsFirstChangesInPlaceAndToleratesOnlyUnknownRemoves()
        {
            TestApp.Start();
            var provider = new ResourcesProvider();
            var a = new Resource { Id = "a", Title = "A" };
            var b = new Resource { Id = "b", Title = "B" };
            await provider.AddAsync(a);
            await provider.AddAsync(b);
            await provider.UpdateAsync(new Resource { Id = "a", Title = "A2" });

            var stored = (await new ResourcesProvider().FindAllAsync()).ToList();
            // Three seeds plus two adds gives 5. B comes first because adds go to the front, and
            // A2 shows the update kept A in second place.
            Assert.Equal(5, stored.Count);
            Assert.Equal(new[] { "B", "A2" }, stored.Take(2).Select(x => x.Title));

            await provider.RemoveAsync("b");
            // Removing or updating an unknown Id does not throw, and the update does not add a new
            // item.
            await provider.RemoveAsync("unknown");
            Assert.Null(await provider.FindAsync("unknown"));
            await provider.UpdateAsync(new Resource { Id = "unknown", Title = "X" });

            stored = (await provider.FindAllAsync()).ToList();
            // 5 minus b leaves 4, and A2 moves to the front.
            Assert.Equal(4, stored.Count);
            Assert.Equal("A2", (await provider.FindAsync("a")).Title);
            Assert.Equal("A2", stored[0].Title);
        }

        [Fact]
        public async Task ServiceKeepsTheShownListInStepWithTheStore()
        {
            TestApp.Start();
            var service = Locator.Instance.Resolve<IResourcesService>();
            var shown = await service.FindAllAsync();
            var item = new Resource { Title = "A", Uri = "http://media.example/a.jpg" };
            await service.AddAsync(item);
            // The service puts the very object it was given at the front of the list returned
            // earlier, and fills in its Id.
            Assert.Same(item, shown[0]);
            Assert.NotNull(item.Id);

            await service.UpdateAsync(new Resource { Id = item.Id, Title = "A2", Uri = "http://media.example/b.mp4", Type = ResourceType.EquirectangularTwoEyesVideo, ThumbnailFileName = "a.jpg" });
            // The update copies the new values onto the existing object instead of swapping in the
            // new one, so views holding the item see the change.
            Assert.Same(item, shown[0]);
            Assert.Equal(("A2", "http://media.example/b.mp4", ResourceType.EquirectangularTwoEyesVideo, "a.jpg"), (item.Title, item.Uri, item.Type, item.ThumbnailFileName));
            // A plain link resolves to itself.
            Assert.Equal("http://media.example/b.mp4", (await service.FindAsync(item.Id)).ResolvedUri);

            await service.RemoveAsync("unknown");
            await service.UpdateAsync(new Resource { Id = "unknown", Title = "X" });
            // Three seeds plus the added item is 4; the unknown remove and update leave the count
            // unchanged.
            Assert.Equal(4, shown.Count);

            await service.RemoveAsync(item.Id);
            Assert.Equal(3, shown.Count);
            // The removal reaches the file on disk, as a new provider reading the store no longer
            // finds the Id.
            Assert.DoesNotContain(item.Id, (await new ResourcesProvider().FindAllAsync()).Select(x => x.Id));
        }

        [Fact]
        public void OnlyYoutubeLinksAreResolved()
        {
            var youtube = new YoutubeProvider();
            foreach (var url in new[] { "https://www.youtube.com/watch?v=NdZ02-Qenso", "https://youtu.be/NdZ02-Qenso", "https://www.youtube.com/embed/NdZ02-Qenso", "https://m.youtube.com/watch?v=NdZ02-Qenso" })
            {
                // Four link forms are accepted: the watch page, the short host, the embed path and
                // the mobile host.
                Assert.True(youtube.CanResolve(new Resource { Uri = url }), url);
            }

            foreach (var url in new[] { "https://vimeo.com/76979871", "https://media.example/watch?v=NdZ02-Qenso", "https://farm4.staticflickr.com/3227/2806483175_375256d4b2_o_d.jpg" })
            {
                // A watch?v= path on another host is rejected, so the host decides the result and
                // not the path shape alone.
                Assert.False(youtube.CanResolve(new Resource { Uri = url }), url);
            }
        }
    }
}
