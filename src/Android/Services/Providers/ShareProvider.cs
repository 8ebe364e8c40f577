/*
 * Shares a link through Android's chooser, started from the app's top activity.
 */
using System.Threading.Tasks;
using Android.Content;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Android.Services.Providers
{
    public class ShareProvider : IShareProvider
    {
        private readonly App app;

        public ShareProvider(App app)
        {
            this.app = app;
        }

        /// <summary>
        /// Opens the share sheet for a plain text message carrying the link.
        /// </summary>
        public Task ShareUrl(string title, string url)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraSubject, title);
            intent.PutExtra(Intent.ExtraText, url);

            // The chooser shows the title as its heading and makes the user pick a target each
            // time. The returned task is already complete and does not wait for the share.
            this.app.TopActivity.StartActivity(Intent.CreateChooser(intent, title));
            return Task.FromResult(true);
        }
    }
}
