using RalriBex.Vr.ViewModels.Common;

namespace RalriBex.Vr.ViewModels
{
    /// <summary>
    /// One tutorial page, filled by HelpViewModel.Load. Setters raise change notification so bound
    /// views update.
    /// </summary>
    public class TutorialPageViewModel : BaseViewModel
    {
        private string imageName;
        private string text;

        /// <summary>
        /// Gets or sets the tutorial image name
        /// </summary>
        public string ImageName
        {
            get { return this.imageName; }
            set
            {
                this.imageName = value;
                this.OnPropertyChanged("ImageName");
            }
        }

        /// <summary>
        /// Gets or sets the tutorial text
        /// </summary>
        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value;
                this.OnPropertyChanged("Text");
            }
        }
    }
}
