/*
 * Drives the app the way Android starts it and checks each job through what the user would see.
 * `TestApp.Start` registers services in `Locator.Instance`. `AppDriver.MainScreen` then launches
 * `MainActivity` through `Device` and waits for it to load. The tests read the resulting list
 * views, dialogs, intents, log output and stored JSON. `Device.Activities`, `Device.Dialogs`,
 * `Device.ExternalIntents`, the container and the data folder are shared state, so each test
 * counts or snapshots what it needs. Work the app does off the test thread is awaited through
 * `AppDriver.Until`, which polls for up to 10 s.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Newtonsoft.Json;
using RalriBex.Vr.Android;
using RalriBex.Vr.Android.Services;
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services;
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.ViewModels;
using SkiaSharp;
using Xunit;
using ZXing;
using ZXing.Common;

namespace RalriBex.Vr.Tests
{
    /// <summary>
    /// One test a job of the app side (PLAN.md numbering), through the app as Android starts it.
    /// </summary>
    public class AppJobsTests
    {
        [Fact]
        public async Task Job01_StartFillsTheContainerAndShowsTheSavedItems()
        {
            var app = TestApp.Start();
            var saved = new[]
            {
                new Resource { Id = "1", Title = "Harbour", Uri = "http://media.example/harbour.jpg" },
                new Resource { Id = "2", Title = "Forest", Uri = "http://media.example/forest.mp4", Type = ResourceType.EquirectangularOneEyeVideo }
            };
            // The file name comes from the key "Resources" through `ConvertToSafeFileName` and
            // `GetDataFilePath`, the same derivation that Job02 reads back, so both address the
            // store's one file.
            File.WriteAllText("Resources".ConvertToSafeFileName().GetDataFilePath(), JsonConvert.SerializeObject(saved));

            // The container registrations made at start: the context is the app instance itself,
            // and the logger and navigation keys resolve to these concrete types.
            Assert.Same(app, Locator.Instance.Resolve<Context>());
            Assert.IsType<CompositeLoggerService>(Locator.Instance.Resolve<ILoggerService>());
            Assert.IsType<NavigationService>(Locator.Instance.Resolve<INavigationService>());
            Assert.NotNull(Locator.Instance.Resolve<AddResourceViewModel>());

            var main = await AppDriver.MainScreen(app);
            Assert.Equal(new[] { "Harbour", "Forest" }, AppDriver.Titles(main));
        }

        [Fact]
        public async Task Job02_SeedsTheSamplesOnceAndKeepsItemsAcrossRestarts()
        {
            // With no saved file, the first start seeds exactly these three samples, in this
            // order.
            var main = await AppDriver.MainScreen(TestApp.Start());
            Assert.Equal(new[] { "Swing (CC Jane Doe)", "Eiffel Tower (CC John Roe)", "Fighter Jet" }, AppDriver.Titles(main));
            // Pairs each expected thumbnail file with the item view at the same index, so
            // swing.jpg must belong to item 0, paris.jpg to item 1 and fighter.jpg to item 2.
            foreach (var (view, file) in new[] { "swing.jpg", "paris.jpg", "fighter.jpg" }.Select((x, i) => (AppDriver.Item(main, i), x)))
            {
                Assert.Equal(file, view.Resource.ThumbnailFileName);
                var asset = Path.Combine(AppContext.BaseDirectory, "Assets", "Scenes", file);
                Assert.Equal(File.ReadAllBytes(asset), File.ReadAllBytes(view.Resource.ThumbnailPath));
                Assert.NotNull(view.Thumbnail.Bitmap);
            }

            // The service updates the open screen off the test thread, so the test waits for the
            // fourth child; the newest item is shown first.
            await Locator.Instance.Resolve<IResourcesService>().AddAsync(new Resource { Title = "Newest", Uri = "http://media.example/new.jpg" });
            await AppDriver.Until(() => main.Items.ChildCount == 4);
            Assert.Equal("Newest", AppDriver.Item(main, 0).Title.Text);
            // These ids, captured before the restart, are compared with the reloaded list and with
            // the JSON file, which checks both ids and order.
            var ids = main.ViewModel.Resources.Select(x => x.Id).ToArray();

            // The restart keeps the data folder, so seeding must not run again; the same four ids
            // come back, still newest first.
            main = await AppDriver.MainScreen(AppDriver.Restart());
            Assert.Equal(ids, main.ViewModel.Resources.Select(x => x.Id));
            Assert.Equal("Newest", AppDriver.Titles(main)[0]);
            var json = File.ReadAllText("Resources".ConvertToSafeFileName().GetDataFilePath());
            Assert.Equal(ids, JsonConvert.DeserializeObject<List<Resource>>(json).Select(x => x.Id));

            // A store's file stays in the data folder whatever its key.
            Assert.Equal(PathExtensions.GetApplicationDataFolderPath(), Path.GetDirectoryName("Noël".ConvertToSafeFileName().GetDataFilePath()));
        }

        [Fact]
        public async Task Job04_DeletesOnlyAfterTheUserConfirms()
        {
            var main = await AppDriver.MainScreen(TestApp.Start());
            var titles = AppDriver.Titles(main);

            // The first delete is cancelled, so index 1 on the next line still refers to the
            // original second item; the expected result is titles 0 and 2.
            AppDriver.Item(main, 0).DeleteButton.PerformClick();
            var dialog = await AppDriver.Dialog();
            Assert.Equal(AppDriver.Text("delete-resource-message"), dialog.Message);
            AppDriver.Click(dialog, DialogButtonType.Negative);

            AppDriver.Item(main, 1).DeleteButton.PerformClick();
            AppDriver.Click(await AppDriver.Dialog(), DialogButtonType.Positive);

            // The removal reaches the view asynchronously; the screen and the provider's stored
            // list must then agree.
            await AppDriver.Until(() => main.Items.ChildCount == 2);
            Assert.Equal(new[] { titles[0], titles[2] }, AppDriver.Titles(main));
            var stored = await Locator.Instance.Resolve<IResourcesProvider>().FindAllAsync();
            Assert.Equal(new[] { titles[0], titles[2] }, stored.Select(x => x.Title));
        }

        [Fact]
        public async Task Job05_ShareSheetGetsTheEscapedShareLink()
        {
            var main = await AppDriver.MainScreen(TestApp.Start());
            // The title and the URL carry &, =, ?, spaces and their own query, so every part of
            // the share link has to be escaped.
            await Locator.Instance.Resolve<IResourcesService>().AddAsync(new Resource { Title = "Rock & Roll = 1", Uri = "http://media.example/v.mp4?a=1&b=2 c", Type = ResourceType.EquirectangularTwoEyesVideo });
            await AppDriver.Until(() => main.Items.ChildCount == 4);

            // Counting the intents beforehand lets the assert see just the one the click adds,
            // whatever earlier launches left in the list.
            var before = Device.ExternalIntents.Length;
            AppDriver.Item(main, 0).ShareButton.PerformClick();

            Assert.Equal(before + 1, Device.ExternalIntents.Length);
            var chooser = Device.ExternalIntents.Last();
            // The chooser wraps the actual send intent in `ExtraIntent`, so the subject and text
            // are read from the inner intent.
            var send = (Intent)chooser.GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal(Intent.ActionChooser, chooser.Action);
            Assert.Equal(Intent.ActionSend, send.Action);
            Assert.Equal("text/plain", send.Type);
            Assert.Equal("Rock & Roll = 1", send.GetStringExtra(Intent.ExtraSubject));
            // Worked escape: "Rock & Roll = 1" becomes `Rock%20%26%20Roll%20%3D%201`. In the URL,
            // ':' becomes `%3A`, '/' becomes `%2F`, '?' becomes `%3F`, '=' becomes `%3D`, '&'
            // becomes `%26` and the space becomes `%20`, and the type is the enum member's name.
            Assert.Equal("http://share.example/Share?title=Rock%20%26%20Roll%20%3D%201&url=http%3A%2F%2Fmedia.example%2Fv.mp4%3Fa%3D1%26b%3D2%20c&type=EquirectangularTwoEyesVideo", send.GetStringExtra(Intent.ExtraText));
        }

        [Fact]
        public async Task Job06_AddValidatesStoresAndRollsBackWhenTheViewerFails()
        {
            var main = await AppDriver.MainScreen(TestApp.Start());
            // The hook goes on before anything is added, so both the add and the later removal are
            // recorded.
            var changes = AppDriver.Track(main.ViewModel.Resources);
            main.AddButton.PerformClick();
            var add = (AddResourceActivity)Device.TopActivity;

            // The name is still empty and "street.mp4" has no scheme, so both fields must show
            // their error at once.
            add.UrlText.Text = "street.mp4";
            add.AddButton.PerformClick();
            Assert.Equal(AppDriver.Text("add-resource-name-required-message"), add.NameErrors.Text);
            Assert.Equal(AppDriver.Text("add-resource-url-invalid-message"), add.UrlErrors.Text);

            add.NameText.Text = "Street";
            add.UrlText.Text = "http://media.example/street.mp4";
            add.PhotoSwitch.PerformClick();
            add.AddButton.PerformClick();
            Assert.Equal("", add.NameErrors.Text + add.UrlErrors.Text);

            // After a valid submit, the item is added and then removed again. The add screen stays
            // on top, no viewer activity exists, and the invalid-resource dialog is shown; the
            // store is back to the three samples.
            var dialog = await AppDriver.Dialog();
            Assert.Equal(new[] { "Add Street", "Remove Street" }, changes.Select(x => x.Item1));
            Assert.Equal(ResourceType.EquirectangularOneEyeVideo, changes[0].Item2.Type);
            Assert.Same(add, Device.TopActivity);
            Assert.DoesNotContain(Device.Activities, x => x is ViewerActivity);
            Assert.Equal(AppDriver.Text("invalid-resource-title"), dialog.Title);
            // Comparing against the template formatted with an empty argument, as a prefix, leaves
            // out the detail the app inserts into its placeholder.
            Assert.StartsWith(string.Format(AppDriver.Text("invalid-resource-message"), ""), dialog.Message);
            AppDriver.Click(dialog, DialogButtonType.Positive);
            Assert.Equal(3, (await Locator.Instance.Resolve<IResourcesProvider>().FindAllAsync()).Count());
        }

        [Fact]
        public async Task Job07_ScansAQrCodeIntoTheUrlField()
        {
            const string url = "http://media.example/scanned.jpg";
            var image = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            // ZXing renders the URL as raw 240 × 240 pixel data, 4 bytes a pixel (230 400 bytes),
            // which SkiaSharp then encodes to a PNG file.
            var pixels = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 240, Height = 240 } }.Write(url);
            using (var bitmap = new SKBitmap(new SKImageInfo(pixels.Width, pixels.Height, SKColorType.Bgra8888, SKAlphaType.Premul)))
            {
                // The bitmap uses the same 4-byte BGRA layout as the pixel data, so the bytes can
                // be copied straight into its buffer without conversion.
                Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
                File.WriteAllBytes(image, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }

            var app = TestApp.Start();
            app.StartActivity(typeof(AddResourceActivity));
            var add = (AddResourceActivity)Device.TopActivity;
            // The variable points the scanner at the generated image; clearing it in `finally`
            // keeps later tests from scanning the same file.
            Environment.SetEnvironmentVariable("ZXING_SCANNER_IMAGE", image);
            try
            {
                add.ScanButton.PerformClick();
                // Decoding finishes off the test thread, so the field is polled until it holds the
                // URL.
                await AppDriver.Until(() => add.UrlText.Text == url);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ZXING_SCANNER_IMAGE", null);
                File.Delete(image);
            }
        }

        [Fact]
        public async Task Job08_ShareLinkAddsItsItemWhichIsRemovedWhenTheViewerFails()
        {
            var app = TestApp.Start();
            // The service's collection is tracked before the share link opens, so both the add and
            // the removal are caught.
            var changes = AppDriver.Track(await Locator.Instance.Resolve<IResourcesService>().FindAllAsync());

            var main = await AppDriver.MainScreen(app, "http://share.example/Share?title=Rock%20%26%20Roll&url=http%3A%2F%2Fmedia.example%2Fp.jpg%3Fa%3D1%26b%3D2&type=EquirectangularTwoEyesImage");
            var dialog = await AppDriver.Dialog();

            Assert.Equal(new[] { "Add Rock & Roll", "Remove Rock & Roll" }, changes.Select(x => x.Item1));
            Assert.Equal("http://media.example/p.jpg?a=1&b=2", changes[0].Item2.Uri);
            Assert.Equal(ResourceType.EquirectangularTwoEyesImage, changes[0].Item2.Type);
            // When the viewer fails, the main screen stays on top and the list returns to its
            // three items.
            Assert.Same(main, Device.TopActivity);
            Assert.Equal(AppDriver.Text("invalid-resource-title"), dialog.Title);
            AppDriver.Click(dialog, DialogButtonType.Positive);
            Assert.Equal(3, main.Items.ChildCount);
        }

        [Fact]
        public async Task Job08_BrokenShareLinksAddNothing()
        {
            var main = await AppDriver.MainScreen(TestApp.Start());
            // Each call breaks a different rule: a blank title, a URL without a scheme, and a type
            // name that the enum does not parse. Neither the store nor the list may grow.
            main.ViewModel.AddResource(" ", "http://media.example/a.jpg", "EquirectangularOneEyeImage");
            main.ViewModel.AddResource("A", "media/a.jpg", "EquirectangularOneEyeImage");
            main.ViewModel.AddResource("A", "http://media.example/a.jpg", "Flat");

            Assert.Equal(3, (await Locator.Instance.Resolve<IResourcesProvider>().FindAllAsync()).Count());
            Assert.Equal(3, main.ViewModel.Resources.Count);
        }

        [Fact]
        public async Task Job09_TutorialShowsFivePagesEachTimeItOpens()
        {
            var main = await AppDriver.MainScreen(TestApp.Start());
            // Two rounds show that reopening builds all five pages again.
            for (int round = 0; round < 2; round++)
            {
                main.TutorialButton.PerformClick();
                var tutorial = (TutorialActivity)Device.TopActivity;
                Assert.Equal(5, tutorial.Pages.ChildCount);
                for (int i = 0; i < 5; i++)
                {
                    // Each page is a layout whose child 0 is the image, described `tutorial01` to
                    // `tutorial05`, and whose child 1 is the text from the strings file.
                    var page = (LinearLayout)tutorial.Pages.GetChildAt(i);
                    var image = (ImageView)page.GetChildAt(0);
                    Assert.Equal($"tutorial0{i + 1}", image.ContentDescription);
                    Assert.NotNull(image.Bitmap);
                    Assert.Equal(AppDriver.Text($"tutorial-text-0{i + 1}"), ((TextView)page.GetChildAt(1)).Text);
                }

                // Finishing the tutorial lets the next round find a fresh `TutorialActivity` on
                // top.
                tutorial.Finish();
            }
        }

        [Fact]
        public void Job12_LoggerWritesToDebugAndroidLogAndInsights()
        {
            TestApp.Start();
            var logger = Locator.Instance.Resolve<ILoggerService>();
            // Console.Error stands in for the Android log and the Insights output, and the trace
            // listener catches debug output. Both are restored in `finally` so later tests write
            // to the real streams.
            var error = new StringWriter();
            var debug = new StringWriter();
            var listener = new TextWriterTraceListener(debug);
            var oldError = Console.Error;
            Console.SetError(error);
            Trace.Listeners.Add(listener);
            try
            {
                logger.Trace("opened {0}", "item-12");
                logger.LogException(new InvalidOperationException("failure-12"));
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                Console.SetError(oldError);
            }

            // The listener writes through to the `StringWriter` only when flushed, so the flush
            // has to come before reading `debug`.
            listener.Flush();
            Assert.Contains("opened item-12", debug.ToString());
            Assert.Contains("InvalidOperationException: failure-12", debug.ToString());
            // The same message goes to all three sinks, each with its own prefix; an exception
            // appears with its full type name.
            Assert.Contains("RalriBex.Vr: opened item-12", error.ToString());
            Assert.Contains("RalriBex.Vr: System.InvalidOperationException: failure-12", error.ToString());
            Assert.Contains("Insights track Trace: custom-message=opened item-12", error.ToString());
            Assert.Contains("Insights report: System.InvalidOperationException: failure-12", error.ToString());
        }
    }

    /// <summary>
    /// Steps the app tests share: the main screen, a restart on the same data, the shown dialog,
    /// the strings file and a wait for what the app does off the test's thread.
    /// </summary>
    internal static class AppDriver
    {
        /// <summary>
        /// Finishes every activity and builds a new `App` with the binding constructor, calling
        /// `OnCreate` as Android would. The data folder is left as it is, so the next screen reads
        /// what the last run stored.
        /// </summary>
        public static App Restart()
        {
            foreach (var activity in Device.Activities)
            {
                activity.Finish();
            }

            var app = new App(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            return app;
        }

        /// <summary>
        /// `data` is passed on as launch data, which Job08 uses for share links; waiting on
        /// `Loaded` means the list is filled before any assert reads it.
        /// </summary>
        public static async Task<MainActivity> MainScreen(App app, string data = null)
        {
            var main = (MainActivity)Device.Launch(app, data);
            await main.Loaded;
            return main;
        }

        public static ResourceItemView Item(MainActivity main, int index)
        {
            return (ResourceItemView)main.Items.GetChildAt(index);
        }

        public static string[] Titles(MainActivity main)
        {
            // Reads the title of every child, in display order.
            return Enumerable.Range(0, main.Items.ChildCount).Select(x => Item(main, x).Title.Text).ToArray();
        }

        /// <summary>
        /// Records each change as its action name plus title, for example "Add Street" or "Remove
        /// Street", together with the item. The handler expects each change to carry items, as Add
        /// and Remove do.
        /// </summary>
        public static List<(string, Resource)> Track(INotifyCollectionChanged resources)
        {
            var changes = new List<(string, Resource)>();
            resources.CollectionChanged += (s, e) =>
            {
                var resource = (Resource)(e.NewItems ?? e.OldItems)[0];
                // Changes can arrive on another thread, so the list is updated under its own lock.
                lock (changes)
                {
                    changes.Add((e.Action + " " + resource.Title, resource));
                }
            };
            return changes;
        }

        public static async Task<AlertDialog> Dialog()
        {
            // Waits until a dialog exists and returns the newest one.
            await Until(() => Device.Dialogs.Length > 0);
            return Device.Dialogs.Last();
        }

        public static void Click(AlertDialog dialog, DialogButtonType button)
        {
            // The enum value doubles as the button id passed to `GetButton`.
            dialog.GetButton((int)button).PerformClick();
        }

        public static string Text(string key)
        {
            // The strings file is loaded again on every call; `Single` throws when a key is
            // missing or appears twice.
            var strings = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Assets", "Strings.xml"));
            return strings.Root.Elements("string").Single(x => (string)x.Attribute("name") == key).Value;
        }

        public static async Task Until(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            // Polls every 10 ms for up to 10 s.
            while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                await Task.Delay(10);
            }

            // Checking once more after the loop lets a last-moment success pass, and turns a
            // timeout into a failure with this message.
            Assert.True(condition(), "The app did not get there within 10 s.");
        }
    }
}
