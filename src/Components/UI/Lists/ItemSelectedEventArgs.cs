/*
 * Carries the value of a selected list item, untyped, to selection event handlers.
 */
namespace RalriBex.Vr.Components.UI.Lists
{
    using System;

    public class ItemSelectedEventArgs : EventArgs
    {
        public object ItemValue { get; private set; }

        public ItemSelectedEventArgs(object itemValue)
        {
            this.ItemValue = itemValue;
        }
    }
}
