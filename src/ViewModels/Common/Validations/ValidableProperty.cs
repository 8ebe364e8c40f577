/*
 * Setting Value raises a change for Value only and does not revalidate, so Errors and IsValid stay
 * as of the last Validate call. Validate replaces the Errors list and raises changes for both
 * Errors and IsValid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RalriBex.Vr.ViewModels.Common.Validations
{
    /// <summary>
    /// A value with its rules. Validate runs them all and keeps the messages of those that fail.
    /// </summary>
    public class ValidableProperty<T> : INotifyPropertyChanged
    {
        private readonly List<ValidationRule> validations = new List<ValidationRule>();
        /// <summary>
        /// Empty at first, so IsValid is true until the first Validate call.
        /// </summary>
        private List<string> errors = new List<string>();
        private T value;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                this.OnPropertyChanged("Value");
            }
        }

        public List<string> Errors
        {
            get { return this.errors; }
            private set
            {
                this.errors = value;
                this.OnPropertyChanged("Errors");
                this.OnPropertyChanged("IsValid");
            }
        }

        public bool IsValid => !this.errors.Any();

        public void AddValidation(ValidationRule rule)
        {
            this.validations.Add(rule);
        }

        public bool Validate()
        {
            // Rules run in the order they were added, and each gets Value as an object. Every
            // failing rule adds its message, so two failing rules give two entries.
            this.Errors = this.validations.Where(x => !x.Check(this.Value)).Select(x => x.ValidationMessage).ToList();
            return this.IsValid;
        }

        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
