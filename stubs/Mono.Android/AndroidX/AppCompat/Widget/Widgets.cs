// Stand-in for AndroidX.AppCompat.Widget (AppCompat buttons and text fields, SwitchCompat, Toolbar, SearchView): they keep their state and raise their events on the host's input.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace AndroidX.AppCompat.Widget
{
    using View = Android.Views.View;

    public partial class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context)
        {
        }

        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context)
        {
        }

        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Both drawables start as empty GradientDrawables, not the theme's thumb and track as in
        /// AndroidX.
        /// </summary>
        public Drawable ThumbDrawable { get; set; } = new GradientDrawable();

        public Drawable TrackDrawable { get; set; } = new GradientDrawable();
    }

    public partial class Toolbar : ViewGroup
    {
        readonly TextView _TitleView;
        ImageView _NavigationButton;
        View.IOnClickListener _NavigationListener;

        public Toolbar(Context context) : this(context, null)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _TitleView = new TextView(context);
            AddView(_TitleView);
        }

        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Title
        {
            get => _TitleView.Text;
            set => _TitleView.Text = value;
        }

        // The navigation button is built on the first icon, as on Android; the host names it android:home (the id its menu item has).
        public void SetNavigationIcon(int resId)
        {
            if (_NavigationButton == null)
            {
                _NavigationButton = new ImageView(Context);
                Host.ViewNames.Set(_NavigationButton, "android:home");
                _NavigationButton.Click += (sender, e) => _NavigationListener?.OnClick((View)sender);
                AddView(_NavigationButton, 0);
            }
            _NavigationButton.SetImageResource(resId);
        }

        /// <summary>
        /// The listener is only stored; AndroidX also builds the navigation button here, but in
        /// this stub a listener set before any icon has no button to click until SetNavigationIcon
        /// runs.
        /// </summary>
        public void SetNavigationOnClickListener(View.IOnClickListener listener) => _NavigationListener = listener;
    }

    public partial class SearchView : LinearLayout
    {
        public partial class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }

            public string NewText { get; }
        }

        public partial class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }

            public string Query { get; }
        }

        readonly EditText _SearchText;
        string _OldQuery = "";

        public SearchView(Context context) : this(context, null)
        {
        }

        // The inner views carry the app's ids of AppCompat's search view layout (read by name from the app's Resource class).
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var magIcon = new ImageView(context) { Id = InnerId("search_mag_icon") };
            var plate = new LinearLayout(context) { Id = InnerId("search_plate") };
            _SearchText = new EditText(context) { Id = InnerId("search_src_text"), ImeOptions = ImeAction.Search };
            var closeButton = new ImageView(context) { Id = InnerId("search_close_btn") };
            // The close button only clears the text, which raises QueryTextChange when the text
            // was not already empty; AndroidX also collapses an empty view that is iconified by
            // default and calls its close listener.
            closeButton.Click += (sender, e) => SetQuery("", false);
            _SearchText.TextChanged += (sender, e) => OnQueryChanged();
            _SearchText.EditorAction += (sender, e) => Submit();
            plate.AddView(_SearchText);
            plate.AddView(closeButton);
            AddView(magIcon);
            AddView(plate);
        }

        protected SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        static int InnerId(string name) => Host.AppHost.Table?.GetOrAddId("@+id/" + name) ?? NoId;

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public string Query => _SearchText.Text;

        public string QueryHint
        {
            get => _SearchText.Hint;
            set => _SearchText.Hint = value;
        }

        public int MaxWidth { get; set; }

        public bool IconifiedByDefault { get; private set; } = true;

        public void SetIconifiedByDefault(bool iconified) => IconifiedByDefault = iconified;

        public void SetQuery(string query, bool submit)
        {
            _SearchText.Text = query;
            if (submit)
            {
                Submit();
            }
        }

        void OnQueryChanged()
        {
            var text = _SearchText.Text ?? "";
            if (text != _OldQuery)
            {
                _OldQuery = text;
                QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, text));
            }
        }

        void Submit()
        {
            var query = _SearchText.Text ?? "";
            if (query.Trim().Length > 0)
            {
                // Handled starts true and is never read back, so the submit handling AndroidX does
                // itself when a listener leaves Handled false never happens here.
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, query));
            }
        }
    }
}
