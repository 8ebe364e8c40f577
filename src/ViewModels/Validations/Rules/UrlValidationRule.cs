/*
 * Delegates each check to a new UrlAttribute, which accepts null, leaving missing values to the
 * required rule.
 */
using RalriBex.Vr.ViewModels.Common.Validations;
using System.ComponentModel.DataAnnotations;

namespace RalriBex.Vr.ViewModels.Validations.Rules
{
    public class UrlValidationRule : ValidationRule
    {
        public override bool Check(object value)
        {
            var attribute = new UrlAttribute();
            return attribute.IsValid(value);
        }
    }
}
