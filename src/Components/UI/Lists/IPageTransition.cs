/*
 * Declares a page transition that can be switched on or off and gives game actions for entering
 * and leaving a page.
 */
using WaveEngine.Framework.Services;

namespace RalriBex.Vr.Components.UI.Lists
{
    public interface IPageTransition
    {
        bool IsActive { get; set; }

        IGameAction EnterPageAction();

        IGameAction ExitPageAction();
    }
}
