/*
 * Builds the pages of the help tutorial: Load fills Pages with five entries, each pairing an image
 * name with a localized text looked up by key.
 */
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.ViewModels.Common;
using System.Collections.ObjectModel;

namespace RalriBex.Vr.ViewModels
{
    public class HelpViewModel : BaseViewModel
    {
        private readonly ILocalizationProvider localizationProvider;
        private ObservableCollection<TutorialPageViewModel> pages;

        /// <summary>
        /// Gets or set the view model's pages
        /// </summary>
        public ObservableCollection<TutorialPageViewModel> Pages
        {
            get { return this.pages; }
            set
            {
                this.pages = value;
                this.OnPropertyChanged("Pages");
            }
        }

        /// <summary>
        /// Gets or sets the number of pages
        /// </summary>
        public int NumberOfPages
        {
            // Read live from Pages on each access; replacing or filling Pages raises no change
            // event for this property.
            get
            {
                return this.Pages.Count;
            }
        }

        public HelpViewModel(ILocalizationProvider localizationProvider, INavigationService navigationService, ILoggerService loggerService)
            : base(navigationService, loggerService)
        {
            this.localizationProvider = localizationProvider;
            Pages = new ObservableCollection<TutorialPageViewModel>();
        }

        /// <summary>
        /// Loads the data in the viewmodel
        /// </summary>
        public void Load()
        {
            // Each call appends five pages without clearing. For i = 3, ToString("00") gives "03",
            // so the image is tutorial03 and the text key is tutorial-text-03.
            for (int i = 1; i <= 5; i++)
            {
                string number = i.ToString("00");
                this.Pages.Add(new TutorialPageViewModel
                {
                    ImageName = $"tutorial{number}",
                    Text = this.localizationProvider.GetString($"tutorial-text-{number}")
                });
            }
        }
    }
}
