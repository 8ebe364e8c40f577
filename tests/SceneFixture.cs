/*
 * The fixture boots the app through TestApp.Start, builds a Game over the device screen service,
 * and hooks Scene.SceneContent so that each viewer or list scene gets hand-built entities when its
 * content is made, and is then remembered in Viewer or List. It also runs an HttpListener on a
 * free loopback port. Serve registers a body and an optional gate under a random name, and Listen
 * hands each request to Respond, which waits for that gate before answering. Tests open scenes,
 * drive time with Frames, Tap and Press, and wait on real-time work with Until and Changed.
 * Dispose puts back the global state they touched, because the Wave services and the scene hook
 * outlive a single test.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using RalriBex.Vr.Android;
using RalriBex.Vr.Components;
using RalriBex.Vr.Components.Builders;
using RalriBex.Vr.Components.Components.Image;
using RalriBex.Vr.Components.Interactions;
using RalriBex.Vr.Components.Managers;
using RalriBex.Vr.Components.UI;
using RalriBex.Vr.Components.UI.Buttons;
using RalriBex.Vr.Components.UI.Lists;
using RalriBex.Vr.Models;
using RalriBex.Vr.Scenes;
using RalriBex.Vr.Services;
using RalriBex.Vr.Services.Interfaces;
using SkiaSharp;
using WaveEngine.Common.Input;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Components.VR;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using Xunit;

namespace RalriBex.Vr.Tests
{
    /// <summary>
    /// Starts the app, puts in place the entities that the viewer and list scene files would hold,
    /// serves files on 127.0.0.1, drives frames, and resets the engine state that tests change.
    /// </summary>
    public sealed class SceneFixture : IDisposable
    {
        /// <summary>
        /// A 4×2 blank bitmap encoded as JPEG at quality 90. Tests compare loaded texture data
        /// against these exact bytes, so the encoding is done once and shared by every test.
        /// </summary>
        public static readonly byte[] Picture = SKImage.FromBitmap(new SKBitmap(4, 2)).Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();

        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Keyed by file name without the leading slash, which is how Respond looks a request up. A
        /// null body answers 404, and the gate is the task the response waits on before it is sent.
        /// </summary>
        private readonly ConcurrentDictionary<string, (byte[] Body, Task Gate)> files = new ConcurrentDictionary<string, (byte[], Task)>();
        private readonly string prefix;
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the dialogs open
        /// before TestApp.Start. Dispose clicks the positive button only on dialogs that are not in
        /// this array.
        /// </summary>
        private readonly AlertDialog[] dialogs = Device.Dialogs;

        public SceneFixture()
        {
            // Must come first: TestApp.Start gives a fresh data folder and a new container, and
            // the Resolve call below reads from that container.
            this.App = TestApp.Start();
            // Motion input is stopped here as in Dispose, so each fixture starts from the same
            // sensor state whatever an earlier test left.
            WaveServices.Input.StopMotion();
            // Wave services live for the process; this one keeps the store of the container it
            // was made with, and TestApp.Start has just built a new one.
            WaveServices.RegisterService(new ThumbnailService());
            // The Game uses the screen service of the container that Start has just built, not one
            // from an earlier test.
            this.Game = new Game(Locator.Instance.Resolve<IDeviceScreenService>());
            // Extra runs before the type-specific entities, so anything a test adds comes ahead of
            // the viewer's or list's own entities. A scene that is neither type gets only what
            // Extra adds.
            Scene.SceneContent = (scene, path) =>
            {
                this.Extra?.Invoke(scene.EntityManager);
                if (scene is ViewerScene viewer)
                {
                    BuildViewer(scene.EntityManager);
                    // Set after the entities are in place, so a test that reads fixture.Viewer
                    // finds a scene that is already populated.
                    this.Viewer = viewer;
                }
                else if (scene is ListScene list)
                {
                    BuildList(scene.EntityManager);
                    this.List = list;
                }
            };

            // Binding to port 0 makes the OS choose a free port. Stopping the TcpListener releases
            // it so that HttpListener can take the same port through the prefix.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            this.prefix = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            // HttpListener prefixes must end with a slash; Serve appends file names directly after
            // it.
            this.listener.Prefixes.Add(this.prefix);
            this.listener.Start();
            // Listen is async void: it runs until its first await and then returns, so the
            // constructor does not block on incoming requests.
            this.Listen();
        }

        public App App { get; }

        public Game Game { get; }

        public ViewerScene Viewer { get; private set; }

        public ListScene List { get; private set; }

        /// <summary>
        /// Entities added to every scene before the scene file's own.
        /// </summary>
        public Action<EntityManager> Extra { get; set; }

        /// <summary>
        /// A new address; it answers the body (404 when null) once the gate completes.
        /// </summary>
        public string Serve(byte[] body, Task gate = null)
        {
            // Format "N" gives 32 hex digits with no dashes. Every call therefore gets its own
            // entry, and tests never share or overwrite a served file.
            var name = Guid.NewGuid().ToString("N") + ".jpg";
            // A null gate becomes a completed task, so the response is sent as soon as the request
            // arrives.
            this.files[name] = (body, gate ?? Task.CompletedTask);
            return this.prefix + name;
        }

        public static T Open<T>(T scene)
            where T : Scene
        {
            // Returns the same scene it was given, so a caller can create, open and keep a
            // reference in one expression.
            WaveServices.ScreenContextManager.To(new ScreenContext(scene), true);
            return scene;
        }

        public void Frames(double seconds, double step = 1 / 60.0)
        {
            // The 1e-6 margin absorbs rounding in the summed steps. For example, Frames(1/60.0)
            // runs exactly one frame, and Frames(0.3) runs 18 frames instead of risking a 19th
            // when the running total lands just below 0.3.
            for (var time = 0.0; time < seconds - 1e-6; time += step)
            {
                this.Game.UpdateFrame(TimeSpan.FromSeconds(step));
            }
        }

        /// <summary>
        /// A short touch on the screen: one frame down, one frame up.
        /// </summary>
        public void Tap(float x = 960, float y = 300)
        {
            // The touch is present for one frame and absent for the next, so the input system sees
            // a press and then a release in separate updates.
            WaveServices.Input.TouchPanelState.Add(new TouchLocation { Position = new Vector2(x, y) });
            this.Frames(1 / 60.0);
            WaveServices.Input.TouchPanelState.Clear();
            this.Frames(1 / 60.0);
        }

        /// <summary>
        /// Presses a 2D button and lets its pulse run, after which it reports the tap.
        /// </summary>
        public void Press(Scene scene, string name)
        {
            // Calls the gesture component directly, so where the button lies on screen does not
            // matter. At the default step, 0.3 seconds is 18 frames.
            scene.EntityManager.Find(name).FindComponent<WaveEngine.Components.Gestures.TouchGestures>().Press();
            this.Frames(0.3);
        }

        public static async Task Until(Func<bool> condition, string what)
        {
            var clock = Stopwatch.StartNew();
            // Polls every 10 ms for up to 10 seconds of wall-clock time. This waits on real time,
            // not frames, so it suits work that finishes on other threads or through the HTTP
            // listener.
            while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                await Task.Delay(10);
            }

            // The condition is checked once more after the loop, so a result that turns true at
            // the deadline still passes. The what text becomes the failure message.
            Assert.True(condition(), what);
        }

        public static StandardMaterial Material(Scene scene, string name)
        {
            // A null scene yields null, and so does a material that is not a StandardMaterial,
            // because of the as cast.
            return scene?.EntityManager.Find(name).FindComponent<MaterialsMap>().DefaultMaterial as StandardMaterial;
        }

        /// <summary>
        /// Turns the head: the sensor's orientation, which the camera rig follows, taken at once.
        /// </summary>
        public static void Look(Scene scene, float pitch, float yaw = 0)
        {
            // Angles are in radians; yaw is the turn to the side and pitch the nod.
            WaveServices.Input.MotionState.Orientation = Quaternion.CreateFromYawPitchRoll(yaw, pitch, 0);
            // Copying the orientation straight onto the camera transform means no frame has to run
            // before the new view is in effect.
            scene.EntityManager.Find("vrCamera").FindComponent<Transform3D>().LocalOrientation = WaveServices.Input.MotionState.Orientation;
        }

        /// <summary>
        /// Adds an item through the app's store, as the add screen does.
        /// </summary>
        public static async Task<Resource> AddItem(string uri, ResourceType type)
        {
            // FindAllAsync is called first so the service holds its shown list; AddAsync then puts
            // the item into that same list, as the add screen would.
            var resources = Locator.Instance.Resolve<IResourcesService>();
            await resources.FindAllAsync();
            // The title is just the type's name. Id is left unset for the store to fill in.
            var item = new Resource { Title = type.ToString(), Uri = uri, Type = type };
            await resources.AddAsync(item);
            return item;
        }

        public static Task Changed(System.ComponentModel.INotifyPropertyChanged source, string property)
        {
            // RunContinuationsAsynchronously makes the awaiting test resume away from the thread
            // that raised PropertyChanged, so test code does not run inside the event handler.
            var changed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The handler stays attached after it fires. Later matching changes call TrySetResult
            // again, which has no effect once the task has completed.
            source.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == property)
                {
                    changed.TrySetResult(true);
                }
            };
            // If the property does not change within 10 seconds, the returned task fails with a
            // TimeoutException.
            return changed.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        public static float Alpha(Entity entity)
        {
            // Reads the value from SpriteAlphaBehavior; tests use it to tell a toggle's on and off
            // states apart.
            return entity.FindComponent<SpriteAlphaBehavior>().Alpha;
        }

        public void Dispose()
        {
            // Ends the open scene, which cancels its pending work and lets go of the video player.
            this.Game.ClearScenes();
            // Clearing the hook means scenes built after this fixture no longer receive its
            // entities or write into its Viewer and List properties.
            Scene.SceneContent = null;
            // Closing the listener makes the pending GetContextAsync throw, which ends the Listen
            // loop. Responses still waiting on a gate fail quietly in Respond.
            this.listener.Close();
            // Only dialogs opened during the test are dismissed, by clicking their positive
            // button.
            foreach (var dialog in Device.Dialogs.Except(this.dialogs))
            {
                dialog.GetButton((int)DialogButtonType.Positive).PerformClick();
            }

            // Puts back the video player, motion sensor and touch panel as a fresh test expects:
            // nothing playing, no sensor, identity orientation, and an empty, connected touch
            // panel.
            WaveServices.VideoPlayer.Stop();
            WaveServices.Input.StopMotion();
            WaveServices.Input.MotionState.IsConnected = false;
            WaveServices.Input.MotionState.Orientation = Quaternion.Identity;
            WaveServices.Input.TouchPanelState = new TouchPanelState { IsConnected = true };
        }

        private async void Listen()
        {
            while (this.listener.IsListening)
            {
                try
                {
                    // Respond is not awaited, so a request held back by its gate does not block
                    // later requests. Any exception, including the one raised when the listener
                    // closes, ends the loop.
                    this.Respond(await this.listener.GetContextAsync());
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private async void Respond(HttpListenerContext context)
        {
            try
            {
                // An unknown name leaves the default tuple, where both Body and Gate are null.
                // That is why the gate falls back to a completed task and the status becomes 404.
                this.files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out var file);
                await (file.Gate ?? Task.CompletedTask);
                context.Response.StatusCode = file.Body == null ? 404 : 200;
                if (file.Body != null)
                {
                    await context.Response.OutputStream.WriteAsync(file.Body);
                }

                context.Response.Close();
            }
            catch (Exception)
            {
                // The test ended and closed the listener first.
            }
        }

        private static Entity Tagged(string name, params Component[] components)
        {
            // The Tag equals the name. videoToggle is built separately below because its tag
            // differs from its name.
            var entity = new Entity(name) { Tag = name };
            foreach (var component in components)
            {
                entity.AddComponent(component);
            }

            return entity;
        }

        private static Entity Sphere(string name, bool image)
        {
            var sphere = new Entity(name).AddComponent(new Transform3D()).AddComponent(new MaterialsMap());
            // Only the image spheres get an HttpLoadMaterialComponent; the video spheres have a
            // transform and a materials map alone.
            return image ? sphere.AddComponent(new HttpLoadMaterialComponent()) : sphere;
        }

        private static void BuildViewer(EntityManager entities)
        {
            // The name vrCamera matters: the 3D buttons point to it through CameraEntityPath, and
            // Look finds it by this name.
            entities.Add(new Entity("vrCamera").AddComponent(new Transform3D()).AddComponent(new VRCameraRig()).AddComponent(new CameraLayersComponent()).AddComponent(new AreaTouchDetectionBehavior()));
            entities.Add(new Entity("loader"));
            // The loading and error managers find their panels by entity name, so these names must
            // match the entities added just before them.
            entities.Add(new Entity("loadingManager").AddComponent(new LoadingManager { LoaderEntity = "loader" }));
            entities.Add(new Entity("error").AddComponent(new Billboard()));
            entities.Add(new Entity("errorManager").AddComponent(new ErrorManager { ErrorEntity = "error" }));
            entities.Add(Tagged("vrPointer"));
            entities.Add(Tagged("backButton", new Button2dComponent()));
            entities.Add(Tagged("snapshotButton", new Button2dComponent()));
            entities.Add(Tagged("cardboardToggle", new ToggleButton2dComponent()));
            // The entity name videoToggle is what tests find and press; 2dVideoToggle is its tag.
            entities.Add(new Entity("videoToggle") { Tag = "2dVideoToggle" }.AddComponent(new ToggleButton2dComponent()));

            // The 3D buttons sit 2 units ahead of the camera: the back button straight ahead and
            // the video toggle 1 unit to its right.
            var buttons = new Entity("3dButtonsContainer").AddComponent(new Transform3D()).AddComponent(new DissapearBehavior());
            buttons.AddChild(Tagged("vrBackButton", new Button3dComponent { CameraEntityPath = "vrCamera" }, new Transform3D { LocalPosition = new Vector3(0, 0, -2) }));
            buttons.AddChild(Tagged("vrVideoToggle", new ToggleButton3dComponent { CameraEntityPath = "vrCamera" }, new Transform3D { LocalPosition = new Vector3(1, 0, -2) }));
            entities.Add(buttons);

            foreach (var name in new[] { "imageSphere", "leftImageSphere", "rightImageSphere" })
            {
                entities.Add(Sphere(name, true));
            }

            foreach (var name in new[] { "videoSphere", "leftVideoSphere", "rightVideoSphere" })
            {
                entities.Add(Sphere(name, false));
            }

            // Four builders in all. The one-eye builders each use a single sphere, and the two-eye
            // builders split their content over the left and right spheres.
            entities.Add(new Entity("oneEyeImageBuilder").AddComponent(new ImageBuilder { SphereEntity = "imageSphere" }));
            entities.Add(new Entity("twoEyesImageBuilder").AddComponent(new ImageBuilder { LeftEyeEntity = "leftImageSphere", RightEyeEntity = "rightImageSphere" }));
            entities.Add(new Entity("oneEyeVideoBuilder").AddComponent(new VideoBuilder { SphereEntity = "videoSphere" }));
            entities.Add(new Entity("twoEyesVideoBuilder").AddComponent(new VideoBuilder { LeftEyeEntity = "leftVideoSphere", RightEyeEntity = "rightVideoSphere" }));
        }

        /// <summary>
        /// The list hangs 2 units ahead of the camera; items and arrows are picked by gaze.
        /// </summary>
        private static void BuildList(EntityManager entities)
        {
            entities.Add(new Entity("vrCamera").AddComponent(new Transform3D()).AddComponent(new VRCameraRig()));
            entities.Add(Tagged("vrPointer", new Transform3D(), new AnimationUI(), new VrPointerAnimationComponent()));
            entities.Add(Tagged("cardboardToggle", new ToggleButton2dComponent()));

            // The template is scaled to 0.8 × 0.8 × 0.1 and has title, type and format children,
            // each with its own materials map.
            var template = Tagged("listItemTemplate", new Transform3D { LocalScale = new Vector3(0.8f, 0.8f, 0.1f) }, new MaterialsMap());
            foreach (var name in new[] { "title", "type", "format" })
            {
                template.AddChild(new Entity(name).AddComponent(new Transform3D()).AddComponent(new MaterialsMap()));
            }

            entities.Add(template);
            // A page size of 2 means only two items show per page, so a short list already needs
            // paging.
            entities.Add(Tagged(
                "listContainer",
                new Transform3D { LocalPosition = new Vector3(0, 0, -2) },
                new AnimationUI(),
                new ListComponent { CameraTransformEntityPath = "vrCamera", PageSize = 2 },
                new CameraCollisionBehavior { CameraEntityPath = "vrCamera" }));
        }
    }

    /// <summary>
    /// A scene whose CreateScene adds nothing, for tests that need some scene other than the viewer
    /// or the list.
    /// </summary>
    public class EmptyScene : Scene
    {
        protected override void CreateScene()
        {
        }
    }
}
