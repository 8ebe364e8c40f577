/*
 * Covers the VR list scene and the paging behind it. Items added through `IResourcesService` and
 * served by `SceneFixture` are shown newest first, two to a page, and picked or paged by holding
 * the gaze. Pure checks of `PagedCollection` and `CollectionHelper` pin down the page arithmetic.
 * The helpers find parts of an item by the child names "type" and "format" and the arrows by
 * "PreviousPageIndicator" and "NextPageIndicator".
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using RalriBex.Vr.Android;
using RalriBex.Vr.Components.Common;
using RalriBex.Vr.Components.UI.Lists;
using RalriBex.Vr.Helpers;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.VR;
using WaveEngine.Components.VR;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using Xunit;
using static RalriBex.Vr.Tests.SceneFixture;

namespace RalriBex.Vr.Tests
{
    public class ListTests
    {
        [Fact]
        public async Task ListShowsPagesOfItemsPickedOrTurnedByGaze()
        {
            using (var fixture = new SceneFixture())
            {
                // Three items come on top of the three samples, making six. Newest first, the
                // picked item ends up third, at the start of page 1 (pages counted from 0).
                var picked = await AddItem(fixture.Serve(Picture), ResourceType.EquirectangularTwoEyesImage);
                await AddItem(fixture.Serve(null), ResourceType.EquirectangularOneEyeVideo);
                await AddItem(fixture.Serve(null), ResourceType.EquirectangularOneEyeVideo);
                var all = await Locator.Instance.Resolve<IResourcesService>().FindAllAsync();
                // The list needs a connected motion sensor; without it, navigation goes back, as
                // the next test shows.
                WaveServices.Input.MotionState.IsConnected = true;

                // Newest first, two to a page: the picked item opens page 1, before the first sample.
                var list = fixture.Game.NavigateToList();
                await list.LoadList(picked.Id).WaitAsync(TimeSpan.FromSeconds(10));
                fixture.Frames(1.2);
                var container = list.EntityManager.Find("listContainer");
                var pointer = list.EntityManager.Find("vrPointer").FindComponent<Transform3D>();
                var items = Items(container);
                Assert.Equal(all.Skip(2).Take(2), items.Select(x => (Resource)x.FindComponent<AttachedDataComponent>().Data));
                Assert.True(Arrow(container, "Previous").IsActive && Arrow(container, "Next").IsActive);
                // The picked item is a two-eyes image, so it gets the photo and 3D badges; the
                // sample gets photo and 2D.
                Assert.Equal(("Content/Assets/ic_photo.png", "Content/Assets/ic_3D.png"), Badges(items[0]));
                Assert.Equal(("Content/Assets/ic_photo.png", "Content/Assets/ic_2D.png"), Badges(items[1]));
                var sample = File.ReadAllBytes(all[3].ThumbnailPath);
                // The sample's thumbnail is read from its file, while the picked item shows the
                // photo placeholder; both appear asynchronously, hence the polling.
                await Until(() => (Material(items[1]).Diffuse as Texture2D)?.Data.SequenceEqual(sample) == true, "a thumbnail");
                await Until(() => Material(items[0]).DiffusePath == "Content/Assets/bg_placeholder_photo.png", "a placeholder");

                // Looked at, an item comes forward and the pointer grows; the others dim.
                Look(list, MathF.Atan2(0.5f, 3));
                fixture.Frames(0.3);
                Assert.True(items[0].FindComponent<Transform3D>().Position.Z > -2.6f);
                Assert.Equal((1f, 0.5f), (Opacity(items[0]), Opacity(items[1])));
                Assert.True(pointer.LocalScale.X > 1.05f);
                // Looking straight up aims at nothing. The pointer stays large for a couple of
                // frames and shrinks back within 0.5 s, while the item returns to z = −3.
                Look(list, 0, MathF.PI / 2);
                fixture.Frames(2 / 60.0);
                Assert.True(pointer.LocalScale.X > 1.05f);
                fixture.Frames(0.5);
                Assert.Equal(-3f, items[0].FindComponent<Transform3D>().Position.Z, 3);
                Assert.Equal(1f, pointer.LocalScale.X, 3);

                // The arrows turn the page; there is none after the last one.
                Look(list, -MathF.PI / 4);
                fixture.Frames(2.1);
                Look(list, 0, MathF.PI / 2);
                fixture.Frames(1.2);
                // The last page holds only the final two items and hides the Next arrow.
                Assert.Equal(all.Skip(4), Items(container).Select(x => (Resource)x.FindComponent<AttachedDataComponent>().Data));
                Assert.False(Arrow(container, "Next").IsActive);
                Assert.True(Arrow(container, "Previous").IsActive);
                Look(list, MathF.PI / 4);
                fixture.Frames(2.1);
                Look(list, 0, MathF.PI / 2);
                fixture.Frames(1.2);
                items = Items(container);
                Assert.Same(picked, items[0].FindComponent<AttachedDataComponent>().Data);

                // Picking an item opens it in the viewer, in cardboard mode.
                var shown = Changed(picked, nameof(Resource.ThumbnailPath));
                Look(list, MathF.Atan2(0.5f, 3));
                fixture.Frames(2.1);
                await shown;
                // Side mode is the cardboard view, and the left sphere shows the served picture.
                Assert.Equal(VRMode.Side, fixture.Viewer.EntityManager.Find("vrCamera").FindComponent<VRCameraRig>().VRMode);
                Assert.Equal(Picture, ((Texture2D)SceneFixture.Material(fixture.Viewer, "leftImageSphere").Diffuse).Data);
            }
        }

        [Fact]
        public void ListWithoutMotionSensorGoesBackWithTheWarning()
        {
            using (var fixture = new SceneFixture())
            {
                var main = Device.Launch(fixture.App, null);
                main.StartActivity(typeof(ViewerActivity));
                // A snapshot of the dialogs taken before navigating lets `Except` isolate the one
                // warning that navigation adds.
                var dialogs = Device.Dialogs;

                ((ViewerActivity)Device.TopActivity).Game.NavigateToList();

                // The motion sensor is never connected here, so the list is not shown: the main
                // screen is back on top and exactly one new warning appears.
                Assert.Same(main, Device.TopActivity);
                var warning = Assert.Single(Device.Dialogs.Except(dialogs));
                Assert.Equal(Locator.Instance.Resolve<ILocalizationProvider>().GetString("cardboard-not-available-title"), warning.Title);
            }
        }

        [Fact]
        public void PagesAreCountedAndBounded()
        {
            // Five items with two per page make 3 pages; page 0 has a next page but no previous
            // one.
            var pages = new PagedCollection<int>(Enumerable.Range(0, 5)) { PageSize = 2 };
            Assert.Equal((3, true, false), (pages.NumberOfPages, pages.HasNextPage, pages.HasPreviousPage));
            pages.CurrentPage = 2;
            // The last page holds only the remainder, item 4.
            Assert.Equal(new[] { 4 }, pages.PageItems);
            Assert.Equal((false, true), (pages.HasNextPage, pages.HasPreviousPage));
            // Page -1, page 4 and a negative page size are rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => pages.CurrentPage = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => pages.CurrentPage = 4);
            Assert.Throws<ArgumentOutOfRangeException>(() => pages.PageSize = -1);

            // An empty source has zero pages and no items on the current page.
            var empty = new PagedCollection<int>(new int[0]);
            Assert.Equal((0, false, false), (empty.NumberOfPages, empty.HasNextPage, empty.HasPreviousPage));
            Assert.Empty(empty.PageItems);

            // With 20 items and 6 per page, item 13 is on page 13 / 6 = 2 and item 5 on page 0; an
            // item that is absent gives -1.
            Assert.Equal(2, CollectionHelper.GetPageFor(Enumerable.Range(0, 20), 6, x => x == 13));
            Assert.Equal(0, CollectionHelper.GetPageFor(Enumerable.Range(0, 20), 6, x => x == 5));
            Assert.Equal(-1, CollectionHelper.GetPageFor(Enumerable.Range(0, 20), 6, x => x == 99));
        }

        [Fact]
        public void PageFadeReachesEveryEntityInThePage()
        {
            using (var fixture = new SceneFixture())
            {
                var scene = Open(new EmptyScene());
                var fade = new FadePageTransition { AnimationLength = 1 };
                // The icon sits two levels below the page, so the fade must reach nested entities,
                // not just direct children.
                var icon = Faded("icon");
                var page = new Entity("page").AddComponent(new AnimationUI()).AddComponent(fade).AddChild(Faded("item").AddChild(icon));
                scene.EntityManager.Add(page);

                // With a length of 1 s, the icon's alpha is about 0.5 halfway through and 0 once
                // the animation has ended.
                fade.EnterPageAction().Run();
                fixture.Frames(0.5);
                Assert.Equal(0.5f, Opacity(icon), 1);
                fixture.Frames(0.6);
                Assert.Equal(0f, Opacity(icon), 3);
            }
        }

        private static Entity[] Items(Entity container)
        {
            // Items are found by tag rather than by name.
            return container.FindAllChildrenByTag(ListComponent.ItemEntityTag).ToArray();
        }

        private static Entity Arrow(Entity container, string which)
        {
            return container.FindChild(which + "PageIndicator");
        }

        private static StandardMaterial Material(Entity entity)
        {
            // Yields null when the default material is not a `StandardMaterial`.
            return entity.FindComponent<MaterialsMap>().DefaultMaterial as StandardMaterial;
        }

        private static (string, string) Badges(Entity item)
        {
            return (Material(item.FindChild("type")).DiffusePath, Material(item.FindChild("format")).DiffusePath);
        }

        private static float Opacity(Entity entity)
        {
            // List items keep their alpha on the "type" child, while plain entities such as the
            // faded icon carry it themselves.
            return Material(entity.FindChild("type") ?? entity).Alpha;
        }

        private static Entity Faded(string name)
        {
            // A white material on the alpha layer, so changes to `Alpha` are blended and can be
            // read back.
            return new Entity(name).AddComponent(new MaterialsMap { DefaultMaterial = new StandardMaterial(Color.White, DefaultLayers.Alpha) });
        }
    }
}
