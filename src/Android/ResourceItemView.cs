/*
 * One horizontal row for each Resource: thumbnail, title, Delete and Share. Tapping the row,
 * Delete or Share runs the matching ResourcesViewModel command with this row's resource. The
 * thumbnail is decoded from ThumbnailPath at construction and again whenever the resource reports
 * a ThumbnailPath change; the title is set once.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using RalriBex.Vr.Models;
using RalriBex.Vr.ViewModels;

namespace RalriBex.Vr.Android
{
    /// <summary>
    /// One item of the main screen: its thumbnail and title, opened by a tap, with its delete and
    /// share buttons.
    /// </summary>
    public class ResourceItemView : LinearLayout
    {
        public ResourceItemView(Context context, Resource resource, ResourcesViewModel viewModel)
            : base(context)
        {
            this.Resource = resource;
            this.Orientation = Orientation.Horizontal;

            this.Thumbnail = new ImageView(context);
            this.Title = new TextView(context) { Text = resource.Title };
            this.DeleteButton = new Button(context) { Text = "Delete" };
            this.ShareButton = new Button(context) { Text = "Share" };

            this.Click += (s, e) => viewModel.OpenResourceCommand.Execute(resource);
            this.DeleteButton.Click += (s, e) => viewModel.DeleteResourceCommand.Execute(resource);
            this.ShareButton.Click += (s, e) => viewModel.ShareResourceCommand.Execute(resource);

            this.AddView(this.Thumbnail);
            this.AddView(this.Title);
            this.AddView(this.DeleteButton);
            this.AddView(this.ShareButton);

            // Shows the image for the current path before any change arrives.
            this.ShowThumbnail();
            resource.PropertyChanged += (s, e) =>
            {
                // Only ThumbnailPath changes reload the image; a changed title is not reflected on
                // this row.
                if (e.PropertyName == "ThumbnailPath")
                {
                    this.ShowThumbnail();
                }
            };
        }

        public Resource Resource { get; }

        public ImageView Thumbnail { get; }

        public TextView Title { get; }

        public Button DeleteButton { get; }

        public Button ShareButton { get; }

        private void ShowThumbnail()
        {
            // DecodeFile returns null for a missing or undecodable file, and passing that null
            // clears the image.
            this.Thumbnail.SetImageBitmap(BitmapFactory.DecodeFile(this.Resource.ThumbnailPath));
        }
    }
}
