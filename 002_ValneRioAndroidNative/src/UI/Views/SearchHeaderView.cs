/*
 * Wraps an AppCompat SearchView and a separator line into one header that turns the search box's
 * own events into two string events: TextChanged on every edit and Searched on submit or clear.
 * Initialize inflates the layout and restyles the SearchView's inner pieces, looked up by their
 * AppCompat ids. Handlers are attached in OnAttachedToWindow and detached in OnDetachedFromWindow,
 * so no events reach subscribers while the view is off screen. Query, SetQuery and QueryHint pass
 * straight through to the SearchView.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;

using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace ValneRio.AndroidNative.UI.Views
{
    /// <summary>
    /// Every constructor runs Initialize, so the child fields are set before any event or property
    /// is used.
    /// </summary>
    public class SearchHeaderView : LinearLayout
    {
        private SearchView _SearchView;
        private ImageView _SearchViewCloseButton;
        private View _SeparatorView;

        public SearchHeaderView(Context context) : base(context)
        {
            this.Initialize(null, 0);
        }

        public SearchHeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize(attrs, 0);
        }

        public SearchHeaderView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Initialize(attrs, defStyle);
        }

        public event EventHandler<string> Searched;

        public event EventHandler<string> TextChanged;

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            // Init
            Inflate(Context, Resource.Layout.SearchHeader, this);

            // Find controls
            _SearchView = FindViewById<SearchView>(Resource.Id.searchView);


            // Keeping the box expanded avoids the collapsed magnifier-only state, and the
            // unbounded MaxWidth lets it fill the header's full width.
            _SearchView.SetIconifiedByDefault(false);
            _SearchView.QueryHint = "Search";
            _SearchView.MaxWidth = int.MaxValue;

            // These ids belong to the AppCompat SearchView's own layout; clearing the plate's
            // background removes the default underline.
            var searchEditText = _SearchView.FindViewById<EditText>(Resource.Id.search_src_text);
            searchEditText.SetTextColor(Style.COLOR_TEXT_NORMAL);
            searchEditText.SetHintTextColor(ColorStateList.ValueOf(Style.COLOR_TEXT_LIGHT));
            var searchEditMagImage = _SearchView.FindViewById<ImageView>(Resource.Id.search_mag_icon);
            searchEditMagImage.ImageTintList = ColorStateList.ValueOf(Style.COLOR_TEXT_NORMAL);
            var searchEditPlate = _SearchView.FindViewById<View>(Resource.Id.search_plate);
            searchEditPlate.SetBackgroundColor(Color.Transparent);

            _SearchViewCloseButton = _SearchView.FindViewById<ImageView>(Resource.Id.search_close_btn);
            _SearchViewCloseButton.ImageTintList = ColorStateList.ValueOf(Style.COLOR_TEXT_NORMAL);

            _SeparatorView = FindViewById<View>(Resource.Id.separatorView);
            _SeparatorView.SetBackgroundColor(Style.COLOR_TEXT_NORMAL);
        }

        protected override void OnAttachedToWindow()
        {
            // Subscribing here and unsubscribing in OnDetachedFromWindow means repeated
            // attach/detach cycles never stack duplicate handlers.
            base.OnAttachedToWindow();

            _SearchView.QueryTextSubmit += _SearchView_QueryTextSubmit;
            _SearchView.QueryTextChange += _SearchView_QueryTextChange;
            _SearchViewCloseButton.Click += _SearchViewCloseButton_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _SearchView.QueryTextSubmit -= _SearchView_QueryTextSubmit;
            _SearchView.QueryTextChange -= _SearchView_QueryTextChange;

            _SearchViewCloseButton.Click -= _SearchViewCloseButton_Click;
        }

        private void _SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            // Reads the current query from the SearchView rather than from the event args, so
            // subscribers get the full text after the edit.
            TextChanged?.Invoke(this, _SearchView.Query);
        }

        private void _SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            // The keyboard is hidden before Searched is raised, so subscribers run with the
            // keyboard already dismissed.
            MainApplication.Instance.HideKeyboard();
            Searched?.Invoke(this, _SearchView.Query);
        }

        private void _SearchViewCloseButton_Click(object sender, EventArgs e)
        {
            // Clearing with submit false avoids a second Searched from the submit handler; the one
            // Searched with an empty string below tells subscribers the search was reset.
            _SearchView.SetQuery("", false);
            Searched?.Invoke(this, "");
        }

        public string Query => _SearchView?.Query;

        public void SetQuery(string query, bool submit)
        {
            // The null checks here and in Query and QueryHint cover a SearchView that was never
            // found in the inflated layout.
            if(_SearchView == null) return;
            _SearchView.SetQuery(query, submit);
        }

        public string QueryHint
        {
            get
            {
                return _SearchView?.QueryHint;
            }
            set
            {
                if(_SearchView == null) return;
                _SearchView.QueryHint = value;
            }
        }
    }
}
