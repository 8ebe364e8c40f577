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

            for (int i = 0; i < main.Items.ChildCount; i++)
            {
                Console.WriteLine(((ResourceItemView)main.Items.GetChildAt(i)).Title.Text);
            }
        }
    }
}
