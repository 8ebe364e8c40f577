/*
 * Declares moves between the app's screens: opening a resource in the viewer, opening the add
 * screen, and going back.
 */
using System.Threading.Tasks;
using RalriBex.Vr.Models;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface INavigationService
    {
        Task NavigateToViewer(Resource resource, bool throwExceptions);

        void NavigateToAdd();

        Task GoBack();

        Task GoBackFromViewer();

        void LeftBackOnlyMain();
    }
}
