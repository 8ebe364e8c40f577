/*
 * Passes only for non-null values, rejecting empty or whitespace strings, by delegating each check
 * to a new RequiredAttribute.
 */
using RalriBex.Vr.ViewModels.Common.Validations;
using System.ComponentModel.DataAnnotations;

namespace RalriBex.Vr.ViewModels.Validations.Rules
{
    public class RequiredValidationRule : ValidationRule
    {
        public override bool Check(object value)
        {
            var attribute = new RequiredAttribute();
            return attribute.IsValid(value);
        }
    }
}
