using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RalriBex.Vr.Components;
using RalriBex.Vr.Components.Cameras;
using RalriBex.Vr.Components.Components.Image;
using RalriBex.Vr.Components.Interactions;
using RalriBex.Vr.Components.UI;
using RalriBex.Vr.Components.UI.Buttons;
using RalriBex.Vr.Helpers;
using RalriBex.Vr.Managers.Viewer;
using WaveEngine.Common.Input;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Components.VR;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using Xunit;
using static RalriBex.Vr.Tests.SceneFixture;

namespace RalriBex.Vr.Tests
{
    public class ComponentTests
    {
        [Fact]
        public void GazeConfirmsAfterTwoSecondsOncePerLook()
        {
            // The button sits 2 units straight ahead of the camera at the origin.
            // `Frames(duration, step)` advances in steps of 0.5 s, so the gaze time is sampled
            // every half second.
            using (var fixture = new SceneFixture())
            {
                var scene = Open(new EmptyScene());
                var camera = Camera(scene);
                var button = new Button3dComponent();
                scene.EntityManager.Add(new Entity("button").AddComponent(button).AddComponent(new Transform3D { LocalPosition = new Vector3(0, 0, -2) }).AddComponent(new CameraCollisionBehavior { CameraEntityPath = "camera" }));
                var taps = 0;
                button.Tapped += (s, e) => taps++;

                // Timeline: focused after 1 s, no tap at 2 s, one tap by 2.5 s; three more seconds
                // of looking add nothing, since one look confirms once.
                fixture.Frames(1, 0.5);
                Assert.True(button.Focused);
                fixture.Frames(1, 0.5);
                Assert.Equal(0, taps);
                fixture.Frames(0.5, 0.5);
                Assert.Equal(1, taps);
                fixture.Frames(3, 0.5);
                Assert.Equal(1, taps);

                // A quarter turn of yaw takes the button out of view. Looking back starts a new
                // look, which confirms again after 2.5 s.
                camera.LocalOrientation = Quaternion.CreateFromYawPitchRoll(MathF.PI / 2, 0, 0);
                fixture.Frames(0.5, 0.5);
                Assert.False(button.Focused);
                camera.LocalOrientation = Quaternion.Identity;
                fixture.Frames(2.5, 0.5);
                Assert.Equal(2, taps);
            }
        }

        [Fact]
        public void OnlyShortTapsInTheTouchAreaConfirmWhatIsLookedAt()
        {
            using (var fixture = new SceneFixture())
            {
                var scene = Open(new EmptyScene());
                Camera(scene);
                // The path alone lets the button find the camera; the touch area component found
                // below comes with the button, as the test never adds one.
                var button = new Button3dComponent { CameraEntityPath = "camera" };
                var entity = new Entity("button").AddComponent(button).AddComponent(new Transform3D { LocalPosition = new Vector3(0, 0, -2) });
                scene.EntityManager.Add(entity);
                var taps = 0;
                button.Tapped += (s, e) => taps++;
                var area = entity.FindComponent<AreaTouchDetectionBehavior>();
                var detected = 0;
                area.InteractionDetected += (s, e) => detected++;

                // Looking alone confirms nothing; neither do a long press or taps outside the
                // middle 80% of the width and the top 60% of the height.
                fixture.Frames(5);
                // Held for 0.35 s, this counts as a long press and is ignored.
                WaveServices.Input.TouchPanelState.Add(new TouchLocation { Position = new Vector2(960, 300) });
                fixture.Frames(0.35);
                WaveServices.Input.TouchPanelState.Clear();
                fixture.Frames(0.1);
                // Taps at x 150 and 1800 and at y 700 fall outside the touch area described above;
                // a tap while the panel is disconnected is also dropped.
                fixture.Tap(150, 300);
                fixture.Tap(1800, 300);
                fixture.Tap(960, 700);
                WaveServices.Input.TouchPanelState.IsConnected = false;
                fixture.Tap();
                WaveServices.Input.TouchPanelState.IsConnected = true;
                Assert.True(button.Focused);
                Assert.Equal((0, 0), (detected, taps));

                // (200, 640) is the one tap that lands inside both bounds, and it raises one
                // detection and one confirmation while the button is focused.
                fixture.Tap(200, 640);
                fixture.Frames(0.1);
                Assert.Equal((1, 1), (detected, taps));
            }
        }

        [Fact]
        public void TogglesFlipOnTheirOwnOrAskTheirListener()
        {
            using (var fixture = new SceneFixture())
            {
                var scene = Open(new EmptyScene());
                var flat = new ToggleButton2dComponent();
                var entity = new Entity("flat").AddComponent(flat);
                scene.EntityManager.Add(entity);
                var off = entity.FindChild("offEntity");
                // The 2D toggle creates its own "offEntity" child, and the alpha of the two
                // entities shows the state: (1, 0) is on display, (0, 1) after a press.
                Assert.Equal((1f, 0f), (Alpha(entity), Alpha(off)));
                fixture.Press(scene, "flat");
                Assert.Equal((0f, 1f), (Alpha(entity), Alpha(off)));

                // Starts from a value the event never reports, so the next assert shows the
                // handler ran.
                var asked = (ToggleStatus)(-1);
                flat.ToggleRequest += (s, status) => asked = status;
                // Once a listener is attached, a press only reports the wanted status and leaves
                // the visuals as they were, so the listener decides.
                fixture.Press(scene, "flat");
                Assert.Equal(ToggleStatus.On, asked);
                Assert.Equal((0f, 1f), (Alpha(entity), Alpha(off)));

                var vr = new ToggleButton3dComponent { OffStatusTexture = "pause.png" };
                var billboard = new Billboard { TexturePath = "play.png" };
                scene.EntityManager.Add(new Entity("vr").AddComponent(new Transform3D()).AddComponent(billboard).AddComponent(vr));
                // The 3D toggle swaps the billboard between its starting texture and
                // `OffStatusTexture` on each confirmation: play, then pause, then play.
                Assert.Equal("play.png", billboard.TexturePath);
                vr.CollisionConfirmed(new Entity[0]);
                Assert.Equal("pause.png", billboard.TexturePath);
                vr.CollisionConfirmed(new Entity[0]);
                Assert.Equal("play.png", billboard.TexturePath);

                vr.ToggleRequest += (s, status) => asked = status;
                vr.CollisionConfirmed(new Entity[0]);
                // With a listener the confirmation asks for Off and keeps "play.png"; `ToggleTo`
                // then applies Off, which shows "pause.png".
                Assert.Equal((ToggleStatus.Off, "play.png"), (asked, billboard.TexturePath));
                vr.ToggleTo(ToggleStatus.Off);
                Assert.Equal("pause.png", billboard.TexturePath);
            }
        }

        [Fact]
        public void FollowerKeepsAheadOfTheCameraOnTheLevel()
        {
            using (var fixture = new SceneFixture())
            {
                var scene = Open(new EmptyScene());
                var follower = new CameraFollowerBehavior { CameraEntityPath = "camera", Distance = 2 };
                var panel = new Transform3D();
                scene.EntityManager.Add(new Entity("panel").AddComponent(panel).AddComponent(follower));
                // The first frame runs before any camera entity exists, so the follower must cope
                // with the camera not being there yet.
                fixture.Frames(1 / 60.0);
                var head = new Transform3D { LocalPosition = new Vector3(1, 2, 3) };
                scene.EntityManager.Add(new Entity("camera").AddComponent(head).AddComponent(new VRCameraRig()));

                // Turned a third of a half-turn to the left and looking up.
                head.LocalOrientation = Quaternion.CreateFromYawPitchRoll(MathF.PI / 3, 0.5f, 0);
                fixture.Frames(1 / 60.0);
                // Worked numbers: the head is at (1, 2, 3), yawed π/3. The panel is placed 2 units
                // ahead on the level: x = 1 − 2·sin(π/3) ≈ −0.732, z = 3 − 2·cos(π/3) = 2, and y
                // stays at the head's 2, because pitch is ignored.
                Assert.Equal(1 - (2 * MathF.Sin(MathF.PI / 3)), panel.Position.X, 3);
                Assert.Equal(2f, panel.Position.Y, 3);
                Assert.Equal(3 - (2 * MathF.Cos(MathF.PI / 3)), panel.Position.Z, 3);
                // The panel copies only the yaw; its pitch stays 0.
                Assert.Equal(0f, panel.Rotation.X, 3);
                Assert.Equal(MathF.PI / 3, panel.Rotation.Y, 3);

                // With following off, the panel keeps its last height and rotation even though the
                // head turns back.
                follower.Follow = false;
                head.LocalOrientation = Quaternion.Identity;
                fixture.Frames(1 / 60.0);
                Assert.Equal(2f, panel.Position.Y, 3);
                Assert.Equal(MathF.PI / 3, panel.Rotation.Y, 3);
            }
        }

        [Fact]
        public void PanelsDisappearAfterIdleTimeUntilReset()
        {
            using (var fixture = new SceneFixture())
            {
                var scene = Open(new EmptyScene());
                // Panels hide after 2 s: still shown at 1.5 s, hidden and inactive at 3 s.
                // `ResetTime` shows a panel again and restarts the count.
                var timer = new DissapearBehavior { DissapearSeconds = 2 };
                var panel = new Entity("panel").AddComponent(timer);
                scene.EntityManager.Add(panel);

                fixture.Frames(1.5, 0.5);
                Assert.True(panel.IsVisible && panel.IsActive);
                fixture.Frames(1.5, 0.5);
                Assert.False(panel.IsVisible || panel.IsActive);

                timer.ResetTime();
                Assert.True(panel.IsVisible && panel.IsActive);
                fixture.Frames(1.5, 0.5);
                Assert.True(panel.IsVisible);
                fixture.Frames(1.5, 0.5);
                Assert.False(panel.IsVisible);
            }
        }

        [Fact]
        public async Task TexturesAreLoadedOncePerPathAndUnloadedWithTheLastUser()
        {
            TestApp.Start();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            // A missing file gives null rather than an exception.
            Assert.Null(await Texture2DHelper.LoadTextureAsync(path, CancellationToken.None));
            File.WriteAllBytes(path, Picture);
            try
            {
                var first = await Texture2DHelper.LoadTextureAsync(path, CancellationToken.None);
                // Loads of the same path share one texture, and each load adds a user. The first
                // unload leaves one user, so the texture stays loaded. The second unload frees it,
                // and a third unload returns false.
                Assert.Same(first, await Texture2DHelper.LoadTextureAsync(path, CancellationToken.None));
                Assert.Equal(Picture, first.Data);
                Assert.True(await Texture2DHelper.UnloadTextureAsync(first));
                Assert.False(first.IsUnloaded);
                Assert.True(await Texture2DHelper.UnloadTextureAsync(first));
                Assert.True(first.IsUnloaded);
                Assert.False(await Texture2DHelper.UnloadTextureAsync(first));

                // Loaded again after that; a caller that has cancelled gets nothing and holds no
                // reference.
                var second = await Texture2DHelper.LoadTextureAsync(path, CancellationToken.None);
                // After the last unload, the same path is loaded into a new texture.
                Assert.NotSame(first, second);
                Assert.Null(await Texture2DHelper.LoadTextureAsync(path, new CancellationToken(true)));
                // One unload is enough here, which shows that the cancelled load took no
                // reference.
                Assert.True(await Texture2DHelper.UnloadTextureAsync(second));
                Assert.True(second.IsUnloaded);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task ANewerImageLoadCancelsTheOlderOne()
        {
            using (var fixture = new SceneFixture())
            {
                var scene = Open(new EmptyScene());
                var loader = new HttpLoadMaterialComponent();
                scene.EntityManager.Add(new Entity("sphere").AddComponent(new MaterialsMap()).AddComponent(loader));
                var answer = new TaskCompletionSource<bool>();

                // `Serve` with `answer.Task` holds the older reply back until `answer` is set, so
                // the newer load completes first.
                var older = loader.UpdateTextureImageAsync(fixture.Serve(Encoding.ASCII.GetBytes("older"), answer.Task), CancellationToken.None);
                var newer = fixture.Serve(Picture);
                await loader.UpdateTextureImageAsync(newer, CancellationToken.None);
                // The older reply is released only now. The final diffuse must still be the newer
                // picture, so a late answer does not overwrite it; `WaitAsync` keeps the wait
                // bounded.
                answer.SetResult(true);
                await older.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal(Picture, ((Texture2D)Material(scene, "sphere").Diffuse).Data);

                // An already cancelled token must end in an `OperationCanceledException` or a
                // derived type.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => loader.UpdateTextureImageAsync(newer, new CancellationToken(true)));
            }
        }

        [Fact]
        public void VideoManagerActsOnlyFromTheStatesThatAllowIt()
        {
            var player = WaveServices.VideoPlayer;
            var video = new VideoManager();
            try
            {
                // The player is started directly, before the manager is available, to show that
                // commands are ignored until then while the player keeps running.
                player.Play(player.Load("clip.mp4"));
                video.PlayOrPause();
                video.Pause();
                Assert.Equal(VideoStatus.None, video.Status);
                Assert.True(player.IsVideoPlaying);

                // Becoming available reads the player's state, so the status jumps to `Playing`.
                video.IsAvailable = true;
                Assert.Equal(VideoStatus.Playing, video.Status);
                video.PlayOrPause();
                Assert.Equal((VideoStatus.Paused, false), (video.Status, player.IsVideoPlaying));
                video.PlayOrPause();
                Assert.Equal((VideoStatus.Playing, true), (video.Status, player.IsVideoPlaying));
                video.Stop();
                Assert.Equal((VideoStatus.Stopped, false), (video.Status, player.IsVideoPlaying));
                // From `Stopped`, `Play` followed by `Pause` leaves the status at `Stopped` with
                // nothing playing.
                video.Play();
                video.Pause();
                Assert.Equal((VideoStatus.Stopped, false), (video.Status, player.IsVideoPlaying));
                video.IsAvailable = false;
                Assert.Equal(VideoStatus.None, video.Status);
            }
            finally
            {
                // The video player is shared by all tests, so it is stopped even when an assert
                // fails.
                player.Stop();
            }
        }

        [Fact]
        public void AlphaTakesOnlyValuesFromZeroToOne()
        {
            var sprite = new SpriteAlphaBehavior();
            // Both behaviours accept values from 0 to 1; -0.1 and 1.5 are rejected and the last
            // valid value stays.
            Assert.Throws<ArgumentOutOfRangeException>(() => sprite.Alpha = 1.5f);
            sprite.Alpha = 0.25f;
            Assert.Equal(0.25f, sprite.Alpha);
            Assert.Throws<ArgumentOutOfRangeException>(() => sprite.Alpha = -0.1f);

            var billboard = new BillboardAlphaBehavior();
            Assert.Throws<ArgumentOutOfRangeException>(() => billboard.Alpha = 1.5f);
            billboard.Alpha = 0.25f;
            Assert.Equal(0.25f, billboard.Alpha);
            Assert.Throws<ArgumentOutOfRangeException>(() => billboard.Alpha = -0.1f);
        }

        /// <summary>
        /// Names the entity "camera" to match the `CameraEntityPath` the components use, and
        /// returns the transform so tests can turn it.
        /// </summary>
        private static Transform3D Camera(Scene scene)
        {
            var transform = new Transform3D();
            scene.EntityManager.Add(new Entity("camera").AddComponent(transform).AddComponent(new Camera3D()));
            return transform;
        }
    }
}
