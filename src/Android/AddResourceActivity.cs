/*
 * Builds the add screen in code and wires each control to the AddResourceViewModel that the
 * locator supplies. The switches push their state to the view model as they change, while name and
 * URL are copied only when Add is clicked, just before AddResourceCommand runs. Bind works the
 * other way: when a validable property raises PropertyChanged, its value is written back into its
 * EditText and its errors are joined, one per line, into the TextView below it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using RalriBex.Vr.ViewModels;
using RalriBex.Vr.ViewModels.Common.Validations;
using Uri = Android.Net.Uri;

namespace RalriBex.Vr.Android
{
    /// <summary>
    /// The add screen: name and URL with their errors, the photo and 2D switches, add, scan and
    /// the more-info link. The typed texts go to the view model when add is clicked.
    /// </summary>
    [Activity]
    public class AddResourceActivity : Activity
    {
        public AddResourceViewModel ViewModel { get; private set; }

        public EditText NameText { get; private set; }

        public TextView NameErrors { get; private set; }

        public EditText UrlText { get; private set; }

        public TextView UrlErrors { get; private set; }

        public Switch PhotoSwitch { get; private set; }

        public Switch Is2dSwitch { get; private set; }

        public Button AddButton { get; private set; }

        public Button ScanButton { get; private set; }

        public TextView MoreInfoLink { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The locator must already have this view model registered; App.OnCreate runs
            // Dependencies.Setup before any screen is created.
            this.ViewModel = Locator.Instance.Resolve<AddResourceViewModel>();

            this.NameText = new EditText(this) { Hint = "Name" };
            this.NameErrors = new TextView(this);
            this.Bind(this.ViewModel.ResourceName, this.NameText, this.NameErrors);

            this.UrlText = new EditText(this) { Hint = "URL" };
            this.UrlErrors = new TextView(this);
            this.Bind(this.ViewModel.ResourceUrl, this.UrlText, this.UrlErrors);

            // Each switch starts from the view model's current flag and writes every later change
            // back; changes the view model makes itself are not pushed to the switch.
            this.PhotoSwitch = new Switch(this) { Text = "Photo", Checked = this.ViewModel.IsPhotoResource };
            this.PhotoSwitch.CheckedChange += (s, e) => this.ViewModel.IsPhotoResource = e.IsChecked;
            this.Is2dSwitch = new Switch(this) { Text = "2D", Checked = this.ViewModel.Is2dResource };
            this.Is2dSwitch.CheckedChange += (s, e) => this.ViewModel.Is2dResource = e.IsChecked;

            this.AddButton = new Button(this) { Text = "Add" };
            this.AddButton.Click += (s, e) =>
            {
                // Typing does not update the view model, so both values are copied here before the
                // command runs and sees the current text.
                this.ViewModel.ResourceName.Value = this.NameText.Text;
                this.ViewModel.ResourceUrl.Value = this.UrlText.Text;
                this.ViewModel.AddResourceCommand.Execute(null);
            };
            this.ScanButton = new Button(this) { Text = "Scan" };
            this.ScanButton.Click += (s, e) => this.ViewModel.ScanCommand.Execute(null);
            this.MoreInfoLink = new TextView(this) { Text = this.ViewModel.MoreInfoUrl };
            // Hands the URL to whatever app handles the view action.
            this.MoreInfoLink.Click += (s, e) => this.StartActivity(new Intent(Intent.ActionView, Uri.Parse(this.ViewModel.MoreInfoUrl)));

            // The order of the AddView calls below is the on-screen order, from top to bottom.
            var layout = new LinearLayout(this) { Orientation = Orientation.Vertical };
            layout.AddView(this.NameText);
            layout.AddView(this.NameErrors);
            layout.AddView(this.UrlText);
            layout.AddView(this.UrlErrors);
            layout.AddView(this.PhotoSwitch);
            layout.AddView(this.Is2dSwitch);
            layout.AddView(this.AddButton);
            layout.AddView(this.ScanButton);
            layout.AddView(this.MoreInfoLink);
            this.SetContentView(layout);
        }

        /// <summary>
        /// When Errors is empty, the error text is cleared, because string.Join of no items gives
        /// an empty string.
        /// </summary>
        private void Bind(ValidableProperty<string> property, EditText text, TextView errors)
        {
            property.PropertyChanged += (s, e) =>
            {
                text.Text = property.Value;
                errors.Text = string.Join(Environment.NewLine, property.Errors);
            };
        }
    }
}
