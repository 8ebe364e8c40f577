/*
 * Returns the zero-based page of the first item matching the predicate, or -1 when none matches;
 * index 7 with page size 5 gives page 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalriBex.Vr.Helpers
{
    public static class CollectionHelper
    {
        public static int GetPageFor<T>(IEnumerable<T> items, int pageSize, Predicate<T> match)
        {
            var pageForItem = -1;

            var index = items.ToList().FindIndex(match);
            if (index >= 0)
            {
                pageForItem = index / pageSize;
            }

            return pageForItem;
        }
    }
}
