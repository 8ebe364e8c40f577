/*
 * Subclasses call RegisterValidationRules once their ValidableProperty members are assigned;
 * Validate then runs the bound delegates and publishes the combined result through IsValid.
 * IsLoading and IsValid raise PropertyChanged on every set, even when the value does not change.
 */
using System;
using System.ComponentModel;
using System.Linq;
using RalriBex.Vr.Services.Interfaces;
using RalriBex.Vr.ViewModels.Common.Validations;

namespace RalriBex.Vr.ViewModels.Common
{
    /// <summary>
    /// Change notification, the navigation and logger services, and validation over the view
    /// model's ValidableProperty members taken in by RegisterValidationRules.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private bool isLoading;
        /// <summary>
        /// Starts as true, so bindings see the model as valid before the first Validate call.
        /// </summary>
        private bool isValid = true;
        /// <summary>
        /// Empty until rules are registered, and Validate then returns true, because All over no
        /// results is true.
        /// </summary>
        private Func<bool>[] validations = new Func<bool>[0];

        public event PropertyChangedEventHandler PropertyChanged;

        public INavigationService NavigationService { get; }

        public ILoggerService LoggerService { get; }

        public bool IsLoading
        {
            get { return this.isLoading; }
            set
            {
                this.isLoading = value;
                this.OnPropertyChanged("IsLoading");
            }
        }

        public bool IsValid
        {
            get { return this.isValid; }
            private set
            {
                this.isValid = value;
                this.OnPropertyChanged("IsValid");
            }
        }

        protected BaseViewModel()
        {
        }

        protected BaseViewModel(INavigationService navigationService, ILoggerService loggerService)
        {
            this.NavigationService = navigationService;
            this.LoggerService = loggerService;
        }

        public virtual void RegisterValidationRules()
        {
            // Matches only properties whose type is exactly ValidableProperty<T>, not a subclass
            // of it. Properties holding null are skipped, and a property reassigned later is still
            // validated through its old instance until this runs again.
            this.validations = this.GetType()
                                   .GetProperties()
                                   .Where(x => x.PropertyType.IsGenericType && x.PropertyType.GetGenericTypeDefinition() == typeof(ValidableProperty<>))
                                   .Select(x => x.GetValue(this))
                                   .Where(x => x != null)
                                   .Select(x => (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), x, "Validate"))
                                   .ToArray();
        }

        /// <summary>
        /// Runs every rule of every property, so each one's errors are up to date.
        /// </summary>
        public bool Validate()
        {
            // ToArray makes every delegate run before All. With three properties where the first
            // fails, All on the lazy Select would stop at that one and leave the other two with
            // stale errors.
            var results = this.validations.Select(x => x()).ToArray();
            this.IsValid = results.All(x => x);
            return this.IsValid;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
