using System;
using System.IO;
using Android;
using Android.Content;
using Android.Runtime;
using RalriBex.Vr.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalriBex.Vr.Tests
{
    /// <summary>
    /// Starts the app as Android does (App, then OnCreate), with its data under a fresh temporary
    /// folder and no screen or dialog left open by an earlier test.
    /// </summary>
    public static class TestApp
    {
        public static App Start()
        {
            foreach (var activity in Device.Activities)
            {
                activity.Finish();
            }

            foreach (var dialog in Device.Dialogs)
            {
                dialog.GetButton((int)DialogButtonType.Positive).PerformClick();
            }

            var data = Path.Combine(Path.GetTempPath(), "ralribex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", data);

            var app = new App(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            return app;
        }
    }
}
