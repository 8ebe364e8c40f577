/*
 * Drives the list of saved resources: Load fetches them, and the commands open one in the viewer,
 * delete one after confirmation, share one, or go to the add form. Most work goes through
 * ExecuteWithLoading, which toggles IsLoading and logs rather than rethrows exceptions, so callers
 * of those paths never see failures. AddResource offers a second way in that takes raw strings,
 * checks them, then saves and opens the resource with a rollback on failure.
 */
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RalriBex.Vr.ViewModels
{
    public class ResourcesViewModel : BaseViewModel
    {
        private readonly IResourcesService resourcesService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;
        private readonly ILoggerService loggerService;
        private readonly IShareService shareService;

        private RelayCommand<Resource> openResourceCommand;
        private RelayCommand<Resource> deleteResourceCommand;
        private RelayCommand<Resource> shareResourceCommand;
        private RelayCommand openAddNewResourceCommand;

        private bool isLoaded;
        public bool IsLoaded
        {
            get { return this.isLoaded; }
            set
            {
                this.isLoaded = value;
                this.OnPropertyChanged("IsLoaded");
            }
        }

        private ReadOnlyObservableCollection<Resource> resources;

        public ReadOnlyObservableCollection<Resource> Resources
        {
            get { return this.resources; }
            set
            {
                this.resources = value;
                this.OnPropertyChanged("Resources");
            }
        }

        public Resource CurrentResource { get; private set; }

        public RelayCommand<Resource> OpenResourceCommand
        {
            get { return this.openResourceCommand; }
            set
            {
                this.openResourceCommand = value;
                this.OnPropertyChanged("OpenResourceCommand");
            }
        }

        public RelayCommand<Resource> DeleteResourceCommand
        {
            get { return this.deleteResourceCommand; }
            set
            {
                this.deleteResourceCommand = value;
                this.OnPropertyChanged("DeleteResourceCommand");
            }
        }

        public RelayCommand<Resource> ShareResourceCommand
        {
            get { return this.shareResourceCommand; }
            set
            {
                this.shareResourceCommand = value;
                this.OnPropertyChanged("ShareResourceCommand");
            }
        }

        public RelayCommand OpenAddNewResourceCommand
        {
            get { return this.openAddNewResourceCommand; }
            set
            {
                this.openAddNewResourceCommand = value;
                this.OnPropertyChanged("OpenAddNewResourceCommand");
            }
        }

        public ResourcesViewModel(IResourcesService resourcesService, INavigationService navigationService, ILoggerService loggerService, IDialogService dialogService, IShareService shareService)
            : base(navigationService, loggerService)
        {
            this.resourcesService = resourcesService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
            this.loggerService = loggerService;
            this.shareService = shareService;

            this.OpenResourceCommand = new RelayCommand<Resource>(p => this.OpenResource(p).FireAndForget());
            this.DeleteResourceCommand = new RelayCommand<Resource>(p => this.DeleteResource(p).FireAndForget());
            this.ShareResourceCommand = new RelayCommand<Resource>(p => this.ShareResource(p));
            // Uses the base class NavigationService property rather than the field, and does not
            // set the loading flag.
            this.OpenAddNewResourceCommand = new RelayCommand(() => this.NavigationService.NavigateToAdd());
        }

        public async Task Load()
        {
            try
            {
                await this.ExecuteWithLoading(async () =>
                {
                    // Replaces the whole collection; if FindAllAsync throws, Resources keeps its
                    // previous value and the exception is only logged.
                    this.Resources = await this.resourcesService.FindAllAsync();
                });
            }
            finally
            {
                // Runs even on failure, and ExecuteWithLoading already swallows errors, so
                // IsLoaded becomes true after every Load.
                this.IsLoaded = true;
            }
        }

        private async Task OpenResource(Resource resource)
        {
            // Set before navigation, so it still names this resource even if opening fails.
            this.CurrentResource = resource;
            await this.ExecuteWithLoading(() => this.navigationService.NavigateToViewer(resource, false));
        }

        private async Task DeleteResource(Resource resource)
        {
            // Nothing is removed unless the user confirms in the dialog; the Resources collection
            // itself is not edited here.
            bool deleteResource = await this.dialogService.ConfirmResourceConfirmation();
            if (deleteResource)
            {
                await this.ExecuteWithLoading(async () =>
                {
                    await this.resourcesService.RemoveAsync(resource.Id);
                });
            }
        }

        private void ShareResource(Resource resource)
        {
            // Sharing is started and not awaited, and does not go through ExecuteWithLoading, so
            // IsLoading stays unchanged and failures are not logged here.
            this.shareService.ShareResource(resource).FireAndForget();
        }

        /// <summary>
        /// Wraps an operation so IsLoading is true only while it runs; any exception is logged and
        /// not rethrown, and the finally clears IsLoading on both paths.
        /// </summary>
        protected async Task ExecuteWithLoading(Func<Task> action)
        {
            this.IsLoading = true;
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                this.loggerService.LogException(ex);
            }
            finally
            {
                this.IsLoading = false;
            }
        }

        /// <summary>
        /// Adds a resource directly
        /// </summary>
        public async void AddResource(string title, string url, string type)
        {
            Uri uri;
            ResourceType resourceType;

            // Bad input is ignored without notice: the title must have non-whitespace text, the
            // URL must parse as absolute, and the type must parse as a ResourceType name or
            // number, e.g. "EquirectangularTwoEyesVideo", matched case-sensitively.
            if (string.IsNullOrWhiteSpace(title) ||
                !Uri.TryCreate(url, UriKind.Absolute, out uri) ||
                !Enum.TryParse<ResourceType>(type, out resourceType))
            {
                return;
            }

            // Keeps the url string as given; the parsed Uri is used only for the check.
            var resource = new Resource
            {
                Title = title,
                Uri = url,
                Type = resourceType
            };

            // Unlike the add form, saving is inside the try, so a failed AddAsync also runs the
            // removal, and the rollback leaves with GoBack rather than GoBackFromViewer.
            try
            {
                await this.resourcesService.AddAsync(resource);
                await this.navigationService.NavigateToViewer(resource, true);
                this.navigationService.LeftBackOnlyMain();
            }
            catch (Exception e)
            {
                this.loggerService.LogException(e);
                await this.resourcesService.RemoveAsync(resource.Id);
                await this.navigationService.GoBack();
                await this.dialogService.ShowInvalidResource(e);
            }
        }
    }
}
