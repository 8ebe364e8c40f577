using System;
using System.Threading.Tasks;
using Android;
using Android.Runtime;
using RalriBex.Vr.Android;

namespace Start
{
    /// <summary>
    /// Does Android's part to start the app: creates App and calls its OnCreate, then starts its
    /// launcher screen (with the first argument, a share link, as the intent's data) and prints
    /// the titles that the main screen shows.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var app = new App(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();

            var main = (MainActivity)Device.Launch(app, args.Length > 0 ? args[0] : null);
            await main.Loaded;

            if (args.Length > 0)
            {
                // The link's item is added without waiting (AddResource is async void). Here the
                // viewer can't show it, so the app ends with the invalid-item dialog shown.
                for (int i = 0; i < 100 && Device.Dialogs.Length == 0; i++)
                {
                    await Task.Delay(100);
                }
            }

            for (int i = 0; i < main.Items.ChildCount; i++)
            {
                Console.WriteLine(((ResourceItemView)main.Items.GetChildAt(i)).Title.Text);
            }

            foreach (var dialog in Device.Dialogs)
            {
                Console.WriteLine($"{dialog.Title}: {dialog.Message}");
            }
        }
    }
}
