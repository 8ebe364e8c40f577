/*
 * Declares asynchronous dialogs: an error for an invalid resource, a true/false confirmation, and
 * a warning.
 */
using System;
using System.Threading.Tasks;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface IDialogService
    {
        Task ShowInvalidResource(Exception exception);

        Task<bool> ConfirmResourceConfirmation();

        Task WarnCardboardNotAvailable();
    }
}
