// Stand-in for Android.App.AlertDialog and its Builder: title, message and up to three buttons.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class AlertDialog : Dialog
    {
        readonly TextView _Title;
        readonly TextView _Message;
        readonly Button _Positive;
        readonly Button _Negative;
        readonly Button _Neutral;

        protected internal AlertDialog(Context context)
            : base(context)
        {
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            _Title = Add(root, new TextView(context), "alertTitle");
            _Message = Add(root, new TextView(context), "message");
            var buttons = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            root.AddView(buttons);
            _Neutral = AddButton(buttons, "button3", (int)DialogButtonType.Neutral);
            _Negative = AddButton(buttons, "button2", (int)DialogButtonType.Negative);
            _Positive = AddButton(buttons, "button1", (int)DialogButtonType.Positive);
            SetContentView(root);
        }

        static T Add<T>(ViewGroup parent, T view, string name) where T : View
        {
            Host.ViewNames.Set(view, "android:" + name);
            view.Visibility = ViewStates.Gone;
            parent.AddView(view);
            return view;
        }

        Button AddButton(ViewGroup parent, string name, int which)
        {
            var button = Add(parent, new Button(Context), name);
            button.Click += (s, e) =>
            {
                // Here the button's handler runs and the dialog is dismissed at once, inside the
                // click. Android's alert dialog instead posts both the button's message and the
                // dismissal to its handler, so they run after the click returns.
                Handlers[-which - 1]?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            };
            return button;
        }

        internal readonly EventHandler<DialogClickEventArgs>[] Handlers = new EventHandler<DialogClickEventArgs>[3];

        public void SetTitle(string title)
        {
            _Title.Text = title;
            _Title.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void SetMessage(string message)
        {
            _Message.Text = message;
            _Message.Visibility = string.IsNullOrEmpty(message) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = GetButton(whichButton);
            button.Text = text;
            button.Visibility = ViewStates.Visible;
            Handlers[-whichButton - 1] = handler;
        }

        /// <summary>As on Android, each of the three buttons exists (hidden when it has no text).</summary>
        public Button GetButton(int whichButton)
        {
            switch (whichButton)
            {
                case (int)DialogButtonType.Positive: return _Positive;
                case (int)DialogButtonType.Negative: return _Negative;
                case (int)DialogButtonType.Neutral: return _Neutral;
                default: return null;
            }
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly Context _Context;
            string _Title;
            string _Message;
            readonly (string Text, EventHandler<DialogClickEventArgs> Handler)?[] _Buttons = new (string, EventHandler<DialogClickEventArgs>)?[3];

            public Builder(Context context)
            {
                _Context = context;
            }

            public Builder SetTitle(string title)
            {
                _Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _Message = message;
                return this;
            }

            Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _Buttons[-(int)which - 1] = (text, handler);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_Context);
                if (_Title != null)
                {
                    dialog.SetTitle(_Title);
                }
                if (_Message != null)
                {
                    dialog.SetMessage(_Message);
                }
                for (int i = 0; i < 3; i++)
                {
                    if (_Buttons[i] is (string, EventHandler<DialogClickEventArgs>) b)
                    {
                        dialog.SetButton(-i - 1, b.Text, b.Handler);
                    }
                }
                return dialog;
            }
        }
    }
}
