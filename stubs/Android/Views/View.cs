// Stand-in for Mono.Android (the phone's OS): Android.Views.View and ViewGroup. A caller taps a
// view with PerformClick.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
        }

        public event EventHandler Click;

        public string ContentDescription { get; set; }

        public virtual bool PerformClick()
        {
            var handler = this.Click;
            if (handler == null)
            {
                return false;
            }

            handler(this, EventArgs.Empty);
            return true;
        }
    }

    public abstract class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        protected ViewGroup(Context context)
            : base(context)
        {
        }

        public int ChildCount
        {
            get { lock (this.children) { return this.children.Count; } }
        }

        public View GetChildAt(int index)
        {
            lock (this.children)
            {
                // A negative index throws here, where Android returns null.
                return index < this.children.Count ? this.children[index] : null;
            }
        }

        public void AddView(View child)
        {
            lock (this.children)
            {
                // Null children and ones that already have a parent are added here; Android throws
                // for both.
                this.children.Add(child);
            }
        }

        public void RemoveAllViews()
        {
            lock (this.children)
            {
                this.children.Clear();
            }
        }
    }
}
