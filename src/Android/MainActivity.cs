/*
 * The launcher screen, which is also opened by http links to share.example under /Share. OnCreate
 * builds the buttons and an empty list, then starts Load and exposes its task as Loaded. Load
 * waits for the view model to finish loading, then rebuilds the list whenever Resources changes.
 * If the intent carried a link, Load passes the link's title, url and type query parameters to
 * AddResource.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using RalriBex.Vr.ViewModels;

namespace RalriBex.Vr.Android
{
    /// <summary>
    /// The main screen: the saved items (ResourceItemView), the add button and the tutorial
    /// button. A share link in its starting intent adds the item the link carries.
    /// </summary>
    [Activity(MainLauncher = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "http", DataHost = "share.example", DataPathPrefix = "/Share")]
    public class MainActivity : Activity
    {
        public ResourcesViewModel ViewModel { get; private set; }

        public LinearLayout Items { get; private set; }

        public Button AddButton { get; private set; }

        public Button TutorialButton { get; private set; }

        /// <summary>
        /// Completes once the loaded items are on the screen.
        /// </summary>
        public Task Loaded { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ViewModel = Locator.Instance.Resolve<ResourcesViewModel>();

            this.AddButton = new Button(this) { Text = "Add" };
            this.AddButton.Click += (s, e) => this.ViewModel.OpenAddNewResourceCommand.Execute(null);
            this.TutorialButton = new Button(this) { Text = "Tutorial" };
            this.TutorialButton.Click += (s, e) => this.StartActivity(typeof(TutorialActivity));
            this.Items = new LinearLayout(this) { Orientation = Orientation.Vertical };

            var layout = new LinearLayout(this) { Orientation = Orientation.Vertical };
            layout.AddView(this.AddButton);
            layout.AddView(this.TutorialButton);
            layout.AddView(this.Items);
            this.SetContentView(layout);

            // This is not awaited: OnCreate returns while loading goes on, and callers wait on
            // Loaded instead.
            this.Loaded = this.Load();
        }

        private async Task Load()
        {
            await this.ViewModel.Load();
            ((INotifyCollectionChanged)this.ViewModel.Resources).CollectionChanged += (s, e) => this.ShowItems();
            this.ShowItems();

            var data = this.Intent.Data;
            if (data != null)
            {
                // A query parameter missing from the link arrives as null. Loaded completes as
                // soon as this call returns.
                this.ViewModel.AddResource(data.GetQueryParameter("title"), data.GetQueryParameter("url"), data.GetQueryParameter("type"));
            }
        }

        private void ShowItems()
        {
            // Each rebuild clears every row and creates a new ResourceItemView for each resource.
            this.Items.RemoveAllViews();
            foreach (var resource in this.ViewModel.Resources)
            {
                this.Items.AddView(new ResourceItemView(this, resource, this.ViewModel));
            }
        }
    }
}
