// Stand-in for Mono.Android (the phone's OS): Android.Content.Intent and the dialog click types.
using System;
using System.Collections.Generic;
using Android.OS;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public class Intent : IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(string action)
        {
            this.Action = action;
        }

        public Intent(string action, Uri uri)
            : this(action)
        {
            this.Data = uri;
        }

        /// <summary>
        /// The context is ignored here, while Android uses it with the type to set the target
        /// component.
        /// </summary>
        public Intent(Context packageContext, System.Type type)
        {
            this.ActivityType = type;
        }

        public string Action { get; }

        public Uri Data { get; private set; }

        public string Type { get; private set; }

        internal System.Type ActivityType { get; }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        public Intent SetData(Uri data)
        {
            this.Data = data;
            return this;
        }

        /// <summary>
        /// Android's SetType clears any data set before, and its SetData clears the type, but this
        /// stub keeps both.
        /// </summary>
        public Intent SetType(string type)
        {
            this.Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            this.extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            this.extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            object value;
            return this.extras.TryGetValue(name, out value) ? value as string : null;
        }

        public IParcelable GetParcelableExtra(string name)
        {
            object value;
            return this.extras.TryGetValue(name, out value) ? value as IParcelable : null;
        }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}
