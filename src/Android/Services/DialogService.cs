/*
 * Builds the app's dialogs as AlertDialogs on App.TopActivity, looking up every text by key in the
 * localization provider. The three public methods differ only in their keys; ShowInvalidResource
 * also formats the exception's message into its text. Show turns the button clicks into a
 * Task<bool> through a TaskCompletionSource.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Android.Services
{
    /// <summary>
    /// Each dialog is shown over the top screen and its task completes when the user clicks one
    /// of its buttons: true for the positive one.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly App app;
        private readonly ILocalizationProvider localizationProvider;

        public DialogService(App app, ILocalizationProvider localizationProvider)
        {
            this.app = app;
            this.localizationProvider = localizationProvider;
        }

        public Task ShowInvalidResource(Exception exception)
        {
            // The exception's message is passed as the first format argument of the localized
            // message.
            var message = string.Format(this.localizationProvider.GetString("invalid-resource-message"), exception.Message);
            // With no negative key there is only the OK button; the Task<bool> is returned as a
            // plain Task.
            return this.Show("invalid-resource-title", message, "dialog-ok", null);
        }

        public Task<bool> ConfirmResourceConfirmation()
        {
            var message = this.localizationProvider.GetString("delete-resource-message");
            // The result is true for Delete and false for Cancel.
            return this.Show("delete-resource-title", message, "dialog-delete", "dialog-cancel");
        }

        public Task WarnCardboardNotAvailable()
        {
            var message = this.localizationProvider.GetString("cardboard-not-available-message");
            return this.Show("cardboard-not-available-title", message, "dialog-ok", null);
        }

        private Task<bool> Show(string titleKey, string message, string positiveKey, string negativeKey)
        {
            // Completed from the button click callbacks, so awaiting callers resume only after the
            // user answers.
            var result = new TaskCompletionSource<bool>();
            // The builder needs an activity context, so some screen must be open when a dialog is
            // shown.
            var builder = new AlertDialog.Builder(this.app.TopActivity)
                .SetTitle(this.localizationProvider.GetString(titleKey))
                .SetMessage(message)
                .SetPositiveButton(this.localizationProvider.GetString(positiveKey), (s, e) => result.TrySetResult(true));

            if (negativeKey != null)
            {
                builder.SetNegativeButton(this.localizationProvider.GetString(negativeKey), (s, e) => result.TrySetResult(false));
            }

            builder.Show();
            return result.Task;
        }
    }
}
