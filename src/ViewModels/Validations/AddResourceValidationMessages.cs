/*
 * Supplies the add form's validation messages, resolving the localization provider through Locator
 * on every read, so the container must be built with that provider registered first.
 */
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.ViewModels.Validations
{
    internal class AddResourceValidationMessages
    {
        internal static string ResourceNameRequired => GetString("add-resource-name-required-message");

        internal static string ResourceUrlInvalid => GetString("add-resource-url-invalid-message");

        internal static string ResourceUrlRequired => GetString("add-resource-url-required-message");

        private static string GetString(string key)
        {
            return Locator.Instance.Resolve<ILocalizationProvider>().GetString(key);
        }

    }
}
