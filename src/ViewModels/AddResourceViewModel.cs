/*
 * Backs the form for adding a media resource by URL. The name and URL are validable properties,
 * two flags pick the resource type, and two commands start the add and QR-scan operations without
 * awaiting them. Adding validates first, saves the resource, then opens it in the viewer; if
 * opening fails, the saved resource is removed again, the viewer is left and an error dialog is
 * shown. Validation messages are localized strings read when the rules are registered.
 */
using RalriBex.Vr.Extensions;
using RalriBex.Vr.Models;
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.ViewModels.Common;
using RalriBex.Vr.ViewModels.Common.Validations;
using RalriBex.Vr.ViewModels.Validations.Rules;
using System;
using System.Threading.Tasks;

namespace RalriBex.Vr.ViewModels
{
    public sealed class AddResourceViewModel : BaseViewModel
    {
        private readonly IResourcesService resourcesService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;
        private readonly ILoggerService loggerService;
        private readonly IQrScannerService qrScannerService;

        private ValidableProperty<string> resourceUrl;
        private bool isPhotoResource;
        private bool is2dResource;
        private ValidableProperty<string> resourceName;
        private RelayCommand addResourceCommand;
        private RelayCommand scanCommand;

        public string MoreInfoUrl
        {
            get { return "http://help.example/Help"; }
        }

        public ValidableProperty<string> ResourceUrl
        {
            get
            {
                return this.resourceUrl;
            }

            set
            {
                this.resourceUrl = value;
                this.OnPropertyChanged("ResourceUrl");
            }
        }

        public bool IsPhotoResource
        {
            get
            {
                return isPhotoResource;
            }

            set
            {
                this.isPhotoResource = value;
                this.OnPropertyChanged("IsPhotoResource");
            }
        }

        public bool Is2dResource
        {
            get
            {
                return is2dResource;
            }

            set
            {
                this.is2dResource = value;
                this.OnPropertyChanged("Is2dResource");
            }
        }

        public ValidableProperty<string> ResourceName
        {
            get
            {
                return resourceName;
            }

            set
            {
                resourceName = value;
                this.OnPropertyChanged("ResourceName");
            }
        }

        public RelayCommand AddResourceCommand
        {
            get { return this.addResourceCommand; }
            set
            {
                this.addResourceCommand = value;
                this.OnPropertyChanged("AddResourceCommand");
            }
        }

        public RelayCommand ScanCommand
        {
            get { return this.scanCommand; }
            set
            {
                this.scanCommand = value;
                this.OnPropertyChanged("ScanCommand");
            }
        }

        /// <summary>
        /// Maps the two flags to one of four types: 2D means one eye and otherwise two eyes, photo
        /// means image and otherwise video. With the constructor defaults (both true) it yields
        /// EquirectangularOneEyeImage; Is2dResource true and IsPhotoResource false yields
        /// EquirectangularOneEyeVideo.
        /// </summary>
        public ResourceType ResourceType
        {
            get
            {
                if (Is2dResource)
                {
                    if (IsPhotoResource)
                    {
                        return ResourceType.EquirectangularOneEyeImage;
                    }
                    else
                    {
                        return ResourceType.EquirectangularOneEyeVideo;
                    }
                }
                else
                {
                    if (IsPhotoResource)
                    {
                        return ResourceType.EquirectangularTwoEyesImage;
                    }
                    else
                    {
                        return ResourceType.EquirectangularTwoEyesVideo;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the services, commands and both validable properties unset; only the constructor
        /// below prepares the form.
        /// </summary>
        public AddResourceViewModel()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AddResourceViewModel(IResourcesService resourcesService, INavigationService navigationService, ILoggerService loggerService, IDialogService dialogService, IQrScannerService qrScannerService)
            : base(navigationService, loggerService)
        {
            this.resourcesService = resourcesService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
            this.loggerService = loggerService;
            this.qrScannerService = qrScannerService;

            // The commands start the async work and return at once; they do not await the task.
            this.AddResourceCommand = new RelayCommand(() => this.AddResource().FireAndForget());
            this.ScanCommand = new RelayCommand(() => this.ScanUrl().FireAndForget());

            this.IsPhotoResource = true;
            this.Is2dResource = true;

            // Assigned to the fields directly, so no property-changed event fires; both must exist
            // before RegisterValidationRules adds rules to them.
            this.resourceUrl = new ValidableProperty<string>();

            this.resourceName = new ValidableProperty<string>();

            this.RegisterValidationRules();
        }

        /// <summary>
        /// Attaches rules in order: the URL needs a value and a valid URL, the name only a value;
        /// then the base registration runs.
        /// </summary>
        public override void RegisterValidationRules()
        {
            this.resourceUrl.AddValidation(new RequiredValidationRule() { ValidationMessage = Validations.AddResourceValidationMessages.ResourceUrlRequired });
            this.resourceUrl.AddValidation(new UrlValidationRule() { ValidationMessage = Validations.AddResourceValidationMessages.ResourceUrlInvalid });

            this.resourceName.AddValidation(new RequiredValidationRule() { ValidationMessage = Validations.AddResourceValidationMessages.ResourceNameRequired });

            base.RegisterValidationRules();
        }

        private async Task AddResource()
        {
            // Nothing is saved unless every rule passes after this validation.
            this.Validate();
            if (this.IsValid)
            {
                var resource = new Resource
                {
                    Title = this.ResourceName.Value,
                    Uri = this.ResourceUrl.Value,
                    Type = this.ResourceType
                };

                // Saved before navigation and outside the try, so a failure here skips the
                // rollback below.
                await this.resourcesService.AddAsync(resource);

                try
                {
                    // Any exception from opening the viewer or from LeftBackOnlyMain sends control
                    // to the rollback below.
                    await this.navigationService.NavigateToViewer(resource, true);
                    this.navigationService.LeftBackOnlyMain();
                }
                catch (Exception e)
                {
                    // Rollback order: the exception is logged, the saved resource is removed by
                    // its Id, the viewer is left, and only then the dialog shows the exception.
                    this.loggerService.LogException(e);
                    await this.resourcesService.RemoveAsync(resource.Id);
                    await this.navigationService.GoBackFromViewer();
                    await this.dialogService.ShowInvalidResource(e);
                }
            }
        }

        /// <summary>
        /// Overwrites the URL value with whatever the scanner returns; the name and type flags are
        /// untouched.
        /// </summary>
        private async Task ScanUrl()
        {
            this.ResourceUrl.Value = await this.qrScannerService.Scan();
        }
    }
}
