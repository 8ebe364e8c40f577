// Stand-in for Mono.Android (the phone's OS): Android.App.AlertDialog. A shown dialog stays in
// Device.Dialogs until one of its buttons is clicked (GetButton(...).PerformClick()), which
// dismisses it and runs that button's handler. Title and Message are what the dialog shows.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;

namespace Android.App
{
    public class AlertDialog
    {
        private readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();

        public string Title { get; private set; }

        public string Message { get; private set; }

        public Button GetButton(int whichButton)
        {
            Button button;
            return this.buttons.TryGetValue(whichButton, out button) ? button : null;
        }

        public void Dismiss()
        {
            Device.Shown(this, false);
        }

        private void AddButton(Context context, DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Button(context) { Text = text };
            button.Click += (s, e) =>
            {
                this.Dismiss();
                handler?.Invoke(this, new DialogClickEventArgs());
            };
            this.buttons[(int)which] = button;
        }

        public class Builder
        {
            private readonly Context context;
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetTitle(string title)
            {
                this.dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                this.dialog.AddButton(this.context, DialogButtonType.Positive, text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                this.dialog.AddButton(this.context, DialogButtonType.Negative, text, handler);
                return this;
            }

            /// <summary>
            /// Android's Builder.Show creates a new dialog on every call, but this one shows the
            /// single dialog it built, so calling it twice adds that dialog to Device.Dialogs
            /// twice.
            /// </summary>
            public AlertDialog Show()
            {
                Device.Shown(this.dialog, true);
                return this.dialog;
            }
        }
    }
}
