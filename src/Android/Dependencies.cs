/*
 * Sets up the shared locator for the Android app: Setup initializes it, registers the app instance
 * twice, adds the platform services, then calls Build. Every registration in this class happens
 * after Initialize and before Build.
 */
using RalriBex.Vr.Android.Services;
using RalriBex.Vr.Android.Services.Providers;
using RalriBex.Vr.Services;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Android
{
    public static class Dependencies
    {
        public static void Setup(App app)
        {
            var locator = Locator.Instance;
            locator.Initialize();

            locator.Register(app);
            // The same app object is also registered as the Android Context, so consumers that
            // request a Context receive the app.
            locator.Register<global::Android.Content.Context>(app);

            RegisterPlatformDependencies(locator);

            // Initialize bootstrap
            locator.Build();
        }

        private static void RegisterPlatformDependencies(Locator locator)
        {
            // Register platform services
            var loggers = new CompositeLoggerService(
                new DebugLoggerService(),
                new XamarinLoggerService(),
                new Services.XamarinAndroidLoggerService()
            );

            // One instance wrapping the three loggers is registered for every consumer.
            locator.Register<ILoggerService>(loggers);

            // Each line maps a shared interface to its Android implementation through
            // RegisterSingleton.
            locator.RegisterSingleton<INavigationService, NavigationService>();
            locator.RegisterSingleton<IDialogService, DialogService>();
            locator.RegisterSingleton<IDeviceScreenService, DeviceScreenService>();
            locator.RegisterSingleton<IImageSamplingService, ImageSamplingService>();
            locator.RegisterSingleton<IQrScannerService, QrScannerService>();
            locator.RegisterSingleton<ILocalizationProvider, LocalizationProvider>();
            locator.RegisterSingleton<IShareProvider, ShareProvider>();
        }
    }
}
