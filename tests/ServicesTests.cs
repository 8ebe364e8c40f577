/*
 * Checks the Locator's required call order (Initialize, then Build, then Resolve) on a fresh
 * instance, the lifetimes it gives view models, and how the screen service fits a 1920×1080
 * viewport to the display's pixel size.
 */
using System;
using RalriBex.Vr.Services;
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.ViewModels;
using Xunit;

namespace RalriBex.Vr.Tests
{
    /// <summary>
    /// The container's order and sharing, and the viewport fit to the display.
    /// </summary>
    public class ServicesTests
    {
        [Fact]
        public void LocatorWorksOnlyInItsOrder()
        {
            TestApp.Start();
            // Passing true allows a non-public constructor, so this is a separate Locator and the
            // shared Locator.Instance is left untouched.
            var locator = (Locator)Activator.CreateInstance(typeof(Locator), true);
            // Autofac's RegisterType turns the missing builder into ArgumentNullException (the
            // Locator's comment says NullReferenceException); Build alone meets the null builder.
            Assert.Equal("builder", Assert.Throws<ArgumentNullException>(() => locator.Register<ILoggerService, DebugLoggerService>()).ParamName);
            Assert.Throws<NullReferenceException>(() => locator.Build());
            // Before Build, Resolve returns null instead of throwing.
            Assert.Null(locator.Resolve<IResourcesService>());

            locator.Initialize();
            // Initialize alone is not enough; nothing resolves until Build.
            Assert.Null(locator.Resolve<IResourcesService>());
            locator.Build();
            // Getting the same object twice shows the resources service is registered as a single
            // instance.
            Assert.Same(locator.Resolve<IResourcesService>(), locator.Resolve<IResourcesService>());

            // ResourcesViewModel is shared across calls, while HelpViewModel is made anew on each
            // Resolve.
            Assert.Same(Locator.Instance.Resolve<ResourcesViewModel>(), Locator.Instance.Resolve<ResourcesViewModel>());
            Assert.NotSame(Locator.Instance.Resolve<HelpViewModel>(), Locator.Instance.Resolve<HelpViewModel>());
        }

        [Fact]
        public void ViewportFitsTheDisplayAspectRatio()
        {
            var app = TestApp.Start();
            var screen = Locator.Instance.Resolve<IDeviceScreenService>();
            var display = app.Resources.DisplayMetrics;
            // DisplayMetrics belongs to the app, so its size is saved here and put back in
            // finally.
            var (oldWidth, oldHeight) = (display.WidthPixels, display.HeightPixels);
            float width, height;
            try
            {
                (display.WidthPixels, display.HeightPixels) = (2160, 1080);
                screen.CalculateViewportSize(1920, 1080, out width, out height);
                // A 2:1 display is wider than 16:9, so the height stays 1080 and the width grows
                // to 1080 × 2160 / 1080 = 2160.
                Assert.Equal((2160f, 1080f), (width, height));

                (display.WidthPixels, display.HeightPixels) = (1440, 1080);
                screen.CalculateViewportSize(1920, 1080, out width, out height);
                // A 4:3 display is narrower than 16:9, so the width stays 1920 and the height
                // becomes 1920 × 1080 / 1440 = 1440, compared to 2 decimal places.
                Assert.Equal(1920f, width);
                Assert.Equal(1440f, height, 2);
            }
            finally
            {
                (display.WidthPixels, display.HeightPixels) = (oldWidth, oldHeight);
            }
        }
    }
}
