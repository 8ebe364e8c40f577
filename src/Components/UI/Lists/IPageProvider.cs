/*
 * Contract for paged lists: a settable page index, whether neighbouring pages exist, and the
 * current page's entities.
 */
using WaveEngine.Framework;

namespace RalriBex.Vr.Components.UI.Lists
{
    public interface IPageProvider
    {
        int CurrentPage { get; set; }

        bool HasNextPage { get; }

        bool HasPreviousPage { get; }

        Entity[] GetPageItems();
    }
}
