/*
 * Builds the tutorial screen from HelpViewModel. Load is called, then one page layout is added for
 * each entry in Pages, in order. Each picture is read from the asset Tutorial/<ImageName>.png. A
 * missing asset makes Assets.Open throw, and the screen fails to create.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using RalriBex.Vr.ViewModels;

namespace RalriBex.Vr.Android
{
    /// <summary>
    /// The tutorial: each page's picture (Tutorial/ in the assets) above its text.
    /// </summary>
    [Activity]
    public class TutorialActivity : Activity
    {
        public HelpViewModel ViewModel { get; private set; }

        /// <summary>
        /// One vertical layout a page, holding its ImageView and TextView.
        /// </summary>
        public LinearLayout Pages { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ViewModel = Locator.Instance.Resolve<HelpViewModel>();
            // Pages is read right after this call returns.
            this.ViewModel.Load();

            this.Pages = new LinearLayout(this) { Orientation = Orientation.Vertical };
            foreach (var page in this.ViewModel.Pages)
            {
                // The image name also serves as the picture's accessibility description.
                var image = new ImageView(this) { ContentDescription = page.ImageName };
                // The stream is disposed once the bitmap has been decoded from it.
                using (var stream = this.Assets.Open($"Tutorial/{page.ImageName}.png", Access.Streaming))
                {
                    image.SetImageBitmap(BitmapFactory.DecodeStream(stream));
                }

                var pageLayout = new LinearLayout(this) { Orientation = Orientation.Vertical };
                pageLayout.AddView(image);
                pageLayout.AddView(new TextView(this) { Text = page.Text });
                this.Pages.AddView(pageLayout);
            }

            this.SetContentView(this.Pages);
        }
    }
}
