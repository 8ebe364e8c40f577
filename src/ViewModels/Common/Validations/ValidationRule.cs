/*
 * The base of a rule: Check tests a value, and ValidationMessage is the text shown when the check
 * fails.
 */
namespace RalriBex.Vr.ViewModels.Common.Validations
{
    public abstract class ValidationRule
    {
        public string ValidationMessage { get; set; }

        public abstract bool Check(object value);
    }
}
