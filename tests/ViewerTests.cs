/*
 * Drives the viewer end to end through SceneFixture. Items are added through the store and served
 * from its loopback listener, and the viewer is reached either by tapping an item on the launched
 * main activity or through Game.NavigateToViewer. LoadResource is awaited before the spheres,
 * materials, panels and video player are checked. Input is simulated with Tap, Press and Look,
 * time is advanced with Frames, and Until and Changed wait on real-time work such as thumbnails
 * and navigation. Each test disposes its fixture, so scenes, dialogs, the video player and the
 * motion state are reset for the next one.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android;
using RalriBex.Vr.Android;
using RalriBex.Vr.Components.Builders;
using RalriBex.Vr.Components.UI.Buttons;
using RalriBex.Vr.Layers;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using SkiaSharp;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.VR;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Components.VR;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using Xunit;
using static RalriBex.Vr.Tests.SceneFixture;

namespace RalriBex.Vr.Tests
{
    public class ViewerTests
    {
        [Fact]
        public async Task TappingAnItemOnTheMainScreenShowsItInTheViewer()
        {
            using (var fixture = new SceneFixture())
            {
                // The item is added before the main activity launches, so its list already holds
                // it.
                var item = await AddItem(fixture.Serve(Picture), ResourceType.EquirectangularOneEyeImage);
                var main = (MainActivity)Device.Launch(fixture.App, null);
                // Loaded is awaited so the item views exist before TapItem looks for one.
                await main.Loaded;

                // The thumbnail is taken once the item is on screen.
                var shown = Changed(item, nameof(Resource.ThumbnailPath));
                TapItem(main, item);
                await shown;

                Assert.IsType<ViewerActivity>(Device.TopActivity);
                // The sphere's texture bytes equal the served picture, so the image came through
                // the HTTP loader unchanged.
                Assert.Equal(Picture, ((Texture2D)Material(fixture.Viewer, "imageSphere").Diffuse).Data);
                Assert.False(fixture.Viewer.EntityManager.Find("loader").IsVisible);
                Assert.False(fixture.Viewer.EntityManager.Find("error").IsVisible);

                // A viewer scene that can't be built is logged.
                Scene.SceneContent = null;
                // Standard error is redirected to capture the log and is restored in finally, so
                // output from later tests is not captured.
                var log = new StringWriter();
                var console = Console.Error;
                Console.SetError(log);
                try
                {
                    // With the hook cleared, the next viewer scene gets none of the fixture's
                    // entities. The test only asserts that a NullReferenceException reaches
                    // standard error.
                    await Locator.Instance.Resolve<INavigationService>().GoBack();
                    TapItem(main, item);
                    // Logging happens asynchronously, so the test polls the captured text instead
                    // of checking it once.
                    await Until(() => log.ToString().Contains("NullReferenceException"), "the failure is logged");
                }
                finally
                {
                    Console.SetError(console);
                }
            }
        }

        [Fact]
        public async Task BackFromTheViewerScreenEndsItsSceneAndStopsTheVideo()
        {
            using (var fixture = new SceneFixture())
            {
                // The address answers 404, but this test only needs the player to be given it and
                // report that it is playing.
                var video = await AddItem(fixture.Serve(null), ResourceType.EquirectangularOneEyeVideo);
                var main = (MainActivity)Device.Launch(fixture.App, null);
                await main.Loaded;
                TapItem(main, video);
                await Until(() => WaveServices.VideoPlayer.IsVideoPlaying, "the video plays");

                await Locator.Instance.Resolve<INavigationService>().GoBack();
                Assert.Same(main, Device.TopActivity);
                Assert.False(WaveServices.VideoPlayer.IsVideoPlaying);
                // Ending the scene cancels its token, which stops work the viewer still has
                // pending.
                Assert.True(fixture.Viewer.CancellationToken.IsCancellationRequested);
            }
        }

        [Fact]
        public async Task LoadingPanelGivesWayToTheErrorPanelWithItsPicture()
        {
            using (var fixture = new SceneFixture())
            {
                // The gate holds the response back, so the loading state can be checked while the
                // request is still waiting.
                var answer = new TaskCompletionSource<bool>();
                var missing = await AddItem(fixture.Serve(null, answer.Task), ResourceType.EquirectangularOneEyeImage);
                var huge = await AddItem(fixture.Serve(Picture), ResourceType.EquirectangularTwoEyesVideo);
                // Extra runs before the viewer's own entities, so this builder is added ahead of
                // twoEyesVideoBuilder.
                fixture.Extra = x => x.Add(new Entity("hugeBuilder").AddComponent(new OutOfMemoryBuilder { SphereEntity = "videoSphere" }));
                var viewer = fixture.Game.NavigateToViewer();
                var loader = viewer.EntityManager.Find("loader");
                var error = viewer.EntityManager.Find("error");

                // Not awaited yet: the loader must be visible and active while the gated request
                // is pending.
                var loading = viewer.LoadResource(missing.Id);
                Assert.True(loader.IsVisible && loader.IsActive);
                Assert.False(error.IsVisible);
                // Releasing the gate sends the 404. Loading then ends with the loader hidden and
                // the error panel showing the general error sprite.
                answer.SetResult(true);
                await loading;
                Assert.False(loader.IsVisible);
                Assert.True(error.IsVisible && error.IsActive);
                Assert.Equal("Content/Assets/errorSprite.png", error.FindComponent<Billboard>().TexturePath);

                // The builder's OutOfMemoryException gives the error panel its memory-error sprite
                // instead.
                await viewer.LoadResource(huge.Id);
                Assert.True(error.IsVisible);
                Assert.Equal("Content/Assets/memoryErrorSprite.png", error.FindComponent<Billboard>().TexturePath);
            }
        }

        [Fact]
        public async Task ImagesGoOnTheirEyesAndThumbnailsAreTakenAfterLoadingAndOnTheButton()
        {
            using (var fixture = new SceneFixture())
            {
                var oneEye = await AddItem(fixture.Serve(Picture), ResourceType.EquirectangularOneEyeImage);
                var twoEyes = await AddItem(fixture.Serve(Picture), ResourceType.EquirectangularTwoEyesImage);
                var viewer = fixture.Game.NavigateToViewer();
                // The last sound is recorded before loading, to show that automatic thumbnails
                // play nothing while the snapshot button plays the camera sound.
                var sound = WaveServices.SoundPlayer.LastPlayed;

                await viewer.LoadResource(oneEye.Id);
                var material = Material(viewer, "imageSphere");
                Assert.Equal(Picture, ((Texture2D)material.Diffuse).Data);
                Assert.Equal(DefaultLayers.Opaque, material.LayerType);
                var stored = await Locator.Instance.Resolve<IResourcesService>().FindAsync(oneEye.Id);
                Assert.NotEmpty(stored.ThumbnailFileName);
                using (var codec = SKCodec.Create(stored.ThumbnailPath))
                {
                    Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
                    // The thumbnail is a 960×480 JPEG even though the source picture is 4×2.
                    Assert.Equal((960, 480), (codec.Info.Width, codec.Info.Height));
                }

                Assert.Same(sound, WaveServices.SoundPlayer.LastPlayed);

                // The capture gives its screen-sized render target back.
                var targets = WaveServices.GraphicsDevice.RenderTargets;
                // A screen-sized target is taken and given back, so it is the one in the pool that
                // the capture can reuse.
                var target = targets.GetTemporalRenderTarget(WaveServices.Platform.ScreenWidth, WaveServices.Platform.ScreenHeight, PixelFormat.R8G8B8A8);
                targets.ReleaseTemporalRenderTarget(target);
                // The file is deleted so that its existence after the press proves the thumbnail
                // was taken again.
                File.Delete(stored.ThumbnailPath);
                var retaken = Changed(oneEye, nameof(Resource.ThumbnailPath));
                fixture.Press(viewer, "snapshotButton");
                await retaken;
                // Asking again returns the same target, which shows the capture released the one
                // it borrowed.
                Assert.Same(target, targets.GetTemporalRenderTarget(WaveServices.Platform.ScreenWidth, WaveServices.Platform.ScreenHeight, PixelFormat.R8G8B8A8));
                Assert.True(File.Exists(stored.ThumbnailPath));
                Assert.NotSame(sound, WaveServices.SoundPlayer.LastPlayed);
                Assert.Equal("Content/camera.wav", WaveServices.SoundPlayer.LastPlayed.Path);

                await viewer.LoadResource(twoEyes.Id);
                var left = Material(viewer, "leftImageSphere");
                var right = Material(viewer, "rightImageSphere");
                // Each eye's sphere draws in its own layer, while both show a single shared
                // texture.
                Assert.Equal((typeof(LeftEyeLayer), typeof(RightEyeLayer)), (left.LayerType, right.LayerType));
                Assert.Equal(Picture, ((Texture2D)right.Diffuse).Data);
                Assert.Same(left.Diffuse, right.Diffuse);
                Assert.True(viewer.EntityManager.Find("leftImageSphere").IsVisible);
                // Loading a two-eye item hides the one-eye sphere left from the earlier load.
                Assert.False(viewer.EntityManager.Find("imageSphere").IsVisible);
            }
        }

        [Fact]
        public async Task VideoPausesOnATapAndTheToggleResumesAndPausesIt()
        {
            using (var fixture = new SceneFixture())
            {
                var address = fixture.Serve(null);
                var video = await AddItem(address, ResourceType.EquirectangularOneEyeVideo);
                var viewer = fixture.Game.NavigateToViewer();
                var player = WaveServices.VideoPlayer;
                await viewer.LoadResource(video.Id);
                // The sphere's diffuse is the player's own video texture, and the player was given
                // the served address.
                Assert.Same(player.VideoTexture, Material(viewer, "videoSphere").Diffuse);
                Assert.Equal(address, player.CurrentVideo.Path);
                Assert.True(player.IsVideoPlaying);
                Assert.False(viewer.EntityManager.Find("imageSphere").IsVisible);

                var toggle = viewer.EntityManager.Find("videoToggle");
                var off = toggle.FindChild("offEntity");
                // A tap anywhere pauses the video and shows the toggle in its off state, with
                // alphas 0 for on and 1 for off.
                fixture.Tap();
                Assert.True(toggle.IsVisible);
                Assert.False(player.IsVideoPlaying);
                Assert.Equal((0f, 1f), (Alpha(toggle), Alpha(off)));

                // Each press of the toggle flips between playing and paused, and the alphas
                // follow: on (1, 0), then off (0, 1).
                fixture.Press(viewer, "videoToggle");
                Assert.True(player.IsVideoPlaying);
                Assert.Equal((1f, 0f), (Alpha(toggle), Alpha(off)));
                fixture.Press(viewer, "videoToggle");
                Assert.False(player.IsVideoPlaying);
                Assert.Equal((0f, 1f), (Alpha(toggle), Alpha(off)));

                // A player error shows the error panel and hides the video sphere.
                player.ReportError();
                Assert.True(viewer.EntityManager.Find("error").IsVisible);
                Assert.False(viewer.EntityManager.Find("videoSphere").IsVisible);
            }
        }

        [Fact]
        public async Task CardboardToggleWantsTheMotionSensor()
        {
            using (var fixture = new SceneFixture())
            {
                var item = await AddItem(fixture.Serve(Picture), ResourceType.EquirectangularOneEyeImage);
                Device.Launch(fixture.App, null);
                var viewer = fixture.Game.NavigateToViewer();
                await viewer.LoadResource(item.Id);
                var rig = viewer.EntityManager.Find("vrCamera").FindComponent<VRCameraRig>();
                var snapshot = viewer.EntityManager.Find("snapshotButton");
                // Dialogs are recorded before the press, so the warning can be told apart from any
                // already open.
                var dialogs = Device.Dialogs;

                fixture.Press(viewer, "cardboardToggle");
                var warning = Assert.Single(Device.Dialogs.Except(dialogs));
                Assert.Equal(Locator.Instance.Resolve<ILocalizationProvider>().GetString("cardboard-not-available-title"), warning.Title);
                // With no motion sensor connected, the press only shows the warning, and the rig
                // stays in single view.
                Assert.Equal(VRMode.Single, rig.VRMode);

                WaveServices.Input.MotionState.IsConnected = true;
                fixture.Press(viewer, "cardboardToggle");
                // With the sensor connected, the press switches the rig to side-by-side, hides the
                // snapshot button and shows the gaze pointer.
                Assert.Equal(VRMode.Side, rig.VRMode);
                Assert.False(snapshot.IsVisible);
                Assert.True(viewer.EntityManager.Find("vrPointer").IsVisible);
                Assert.Equal(1f, Alpha(viewer.EntityManager.Find("cardboardToggle")));

                fixture.Press(viewer, "cardboardToggle");
                // A second press returns the rig to single view and undoes both visibility
                // changes.
                Assert.Equal(VRMode.Single, rig.VRMode);
                Assert.True(snapshot.IsVisible);
                Assert.False(viewer.EntityManager.Find("vrPointer").IsVisible);
            }
        }

        [Fact]
        public async Task ThreeDButtonsShowOnATapHideWhenIdleAndBackOpensTheList()
        {
            using (var fixture = new SceneFixture())
            {
                var item = await AddItem(fixture.Serve(Picture), ResourceType.EquirectangularOneEyeImage);
                WaveServices.Input.MotionState.IsConnected = true;
                var viewer = fixture.Game.NavigateToViewer(true);
                await viewer.LoadResource(item.Id);
                var buttons = viewer.EntityManager.Find("3dButtonsContainer");
                var back = buttons.FindChild("vrBackButton");
                // The 3D buttons start hidden and appear only after a tap.
                Assert.False(buttons.IsVisible);

                fixture.Tap();
                await Shown(buttons);
                Assert.True(back.IsVisible);
                // The video toggle stays hidden because the loaded item is an image.
                Assert.False(buttons.FindChild("vrVideoToggle").IsVisible);

                // Turns the view 90 degrees to the side. The buttons are still visible after 4.5
                // seconds and hidden and inactive one second later.
                Look(viewer, 0, MathF.PI / 2);
                fixture.Frames(4.5);
                Assert.True(buttons.IsVisible);
                fixture.Frames(1);
                Assert.False(buttons.IsVisible || buttons.IsActive);

                // Looking straight ahead puts the back button, centred 2 units in front, under the
                // gaze. Half a second of frames lets it take focus, and the next tap activates it.
                Look(viewer, 0);
                fixture.Tap();
                await Shown(buttons);
                fixture.Frames(0.5);
                Assert.True(back.FindComponent<Button3dComponent>().Focused);
                fixture.Tap();
                fixture.Frames(0.1);
                // Activating the back button builds the list scene through the hook and cancels
                // the viewer's token.
                Assert.NotNull(fixture.List);
                Assert.True(viewer.CancellationToken.IsCancellationRequested);
            }
        }

        private static void TapItem(MainActivity main, Resource item)
        {
            // Finds the single item view whose resource has this Id and clicks it; Single throws
            // if there is no such view or more than one.
            Enumerable.Range(0, main.Items.ChildCount).Select(main.Items.GetChildAt).OfType<ResourceItemView>()
                .Single(x => x.Resource.Id == item.Id).PerformClick();
        }

        /// <summary>
        /// The buttons show after a short real-time wait (they first follow the camera), and the
        /// showing ends just after the container turns visible.
        /// </summary>
        private static async Task Shown(Entity buttons)
        {
            await Until(() => buttons.IsVisible, "the 3D buttons show on a tap");
            await Task.Delay(100);
        }

        /// <summary>
        /// Claims only two-eye videos and throws OutOfMemoryException from Build, so the viewer's
        /// out-of-memory error path can be reached.
        /// </summary>
        private class OutOfMemoryBuilder : BaseBuilder
        {
            public override bool CanLoad(ResourceType type)
            {
                return type == ResourceType.EquirectangularTwoEyesVideo;
            }

            protected override Task Build(string uri, CancellationToken token)
            {
                throw new OutOfMemoryException();
            }
        }
    }
}
