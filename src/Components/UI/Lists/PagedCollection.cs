/*
 * Splits a sequence into fixed-size pages and tracks the current page. The source is stored as
 * given and enumerated again by Count, Skip and Take on each access to TotalItems, PageItems or
 * NumberOfPages, so changes to it show up in later results. PageSize starts at 10.
 */
namespace RalriBex.Vr.Components.UI.Lists
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class PagedCollection<T> : IPagedCollection<T>
    {
        private IEnumerable<T> items;
        private int currentPage;
        private int pageSize;

        public int CurrentPage
        {
            get
            {
                return this.currentPage;
            }

            set
            {
                if (value < 0 || value > this.NumberOfPages)
                {
                    throw new ArgumentOutOfRangeException(nameof(this.CurrentPage));
                }

                this.currentPage = value;
            }
        }

        /// <summary>
        /// With 25 items and PageSize 10, NumberOfPages is ceil(2.5) = 3, so HasNextPage holds on
        /// pages 0 and 1.
        /// </summary>
        public bool HasNextPage => this.CurrentPage < this.NumberOfPages - 1;

        public bool HasPreviousPage => this.CurrentPage > 0;

        public IEnumerable<T> Items
        {
            get
            {
                return this.items;
            }
        }

        public int PageSize
        {
            get
            {
                return this.pageSize;
            }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(this.PageSize));
                }

                this.pageSize = value;
            }
        }

        public int TotalItems => this.items.Count();

        /// <summary>
        /// In that example, page 2 skips 20 items and takes up to 10, yielding the last 5.
        /// </summary>
        public IEnumerable<T> PageItems => this.items.Skip(this.CurrentPage * this.PageSize).Take(this.PageSize);

        public int NumberOfPages => (int)Math.Ceiling(this.TotalItems / (float)this.PageSize);

        public PagedCollection(IEnumerable<T> items)
        {
            this.items = items;
            this.PageSize = 10;
        }
    }
}
