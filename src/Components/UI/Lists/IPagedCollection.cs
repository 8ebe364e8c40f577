/*
 * Declares a collection split into pages of PageSize items, exposing the current page's items, the
 * page count and whether neighbouring pages exist.
 */
using System.Collections.Generic;

namespace RalriBex.Vr.Components.UI.Lists
{
    public interface IPagedCollection<T>
    {
        int CurrentPage { get; set; }

        bool HasNextPage { get; }

        bool HasPreviousPage { get; }

        IEnumerable<T> Items { get; }

        int PageSize { get; set; }

        int TotalItems { get; }

        IEnumerable<T> PageItems { get; }

        int NumberOfPages { get; }
    }
}
