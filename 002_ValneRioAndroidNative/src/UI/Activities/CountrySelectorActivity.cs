/*
 * Shows a searchable list of country names and returns the one the user taps to the activity that
 * started it. The list is rebuilt from the platform's ISO country codes on every resume, on every
 * change to the search text, on submit and when the close button is pressed. Event handlers are
 * attached in OnResume and detached in OnPause, so they are live only while the screen is in
 * front.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using ValneRio.Core.NetStandard.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Linq;
using ValneRio.AndroidNative.Adapters;
using ValneRio.Core.NetStandard.Models;
using ValneRio.AndroidNative.UI.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;

namespace ValneRio.AndroidNative.UI.Activities {
	[Activity(WindowSoftInputMode = SoftInput.StateHidden)]
	public class CountrySelectorActivity : BaseActivity {
		#region Private vars

		private RecyclerView _RecyclerView;
		private LinearLayoutManager _LinearLayoutManager;
		private CountrySelectorAdapter _ListAdapter;
		private SearchView _SearchView;
		private ImageView _SearchViewCloseButton;

		#endregion

		#region Public vars

		/// <summary>
		/// Request code passed to StartActivityForResult; the calling activity matches it when it
		/// reads the result.
		/// </summary>
		public const int CountrySelectorResultKey = 3467;

		#endregion

		#region Init
		/// <summary>
		/// start activity
		/// </summary>
		public static void StartActivityForResult() {
			var intent = new Intent(Android.App.Application.Context, typeof(CountrySelectorActivity));
			// Starts from whichever activity is current, so that activity receives the result.
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivityForResult(intent, CountrySelectorResultKey);
		}

		protected override ActivitySettings Initialize() {
			return new ActivitySettings {
				ThemeId = Resource.Style.AppTheme_ColoredStatusBar,
				ContentViewId = Resource.Layout.activity_country_selector,
				ActivityTitle = "",
				HideActionBar = false,
				HideBackButton = false,
				ShowModalDialogBackButton = true,
			};
		}

		protected override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);

			// init view
			_RecyclerView = FindViewById<RecyclerView>(Resource.Id.countries_list);
			_LinearLayoutManager = new LinearLayoutManager(this);
			_RecyclerView.SetLayoutManager(_LinearLayoutManager);
			_RecyclerView.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);

			_ListAdapter = new CountrySelectorAdapter();
			_RecyclerView.SetAdapter(_ListAdapter);

			_SearchView = FindViewById<SearchView>(Resource.Id.searchview);
			Style.StyleSearchView(_SearchView, 0);

			_SearchViewCloseButton = _SearchView.FindViewById<ImageView>(Resource.Id.search_close_btn);
			// Tints the search field's built-in close icon to the normal text colour.
			_SearchViewCloseButton.ImageTintList = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_TEXT_NORMAL);
		}

		protected override void OnDestroy() {
			base.OnDestroy();
		}

		protected override void OnResume() {
			base.OnResume();

			// Each subscription here has a matching removal in OnPause, so handlers never stack up
			// across pause and resume cycles.
			_ListAdapter.ItemSelected += _ListAdapter_ItemSelected;
			_SearchView.QueryTextChange += _SearchView_QueryTextChange;
			_SearchView.QueryTextSubmit += _SearchView_QueryTextSubmit;
			_SearchViewCloseButton.Click += _SearchViewCloseButton_Click;

			ReloadList();
		}

		protected override void OnPause() {
			_ListAdapter.ItemSelected -= _ListAdapter_ItemSelected;
			_SearchView.QueryTextChange -= _SearchView_QueryTextChange;
			_SearchView.QueryTextSubmit -= _SearchView_QueryTextSubmit;
			_SearchViewCloseButton.Click -= _SearchViewCloseButton_Click;

			base.OnPause();
		}

		public override void OnBackPressed() {
			base.OnBackPressed();
			HideKeyboard();
		}

		#endregion

		#region Events

		/// <summary>
		/// Every keystroke rebuilds the whole list from the full country set.
		/// </summary>
		private void _SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e) {
			ReloadList();
		}

		private void _SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e) {
			HideKeyboard();
			ReloadList();
		}

		private void _SearchViewCloseButton_Click(object sender, EventArgs e) {
			// Clears the query without submitting it; the rebuild that follows lists every country
			// again.
			_SearchView.SetQuery("", false);
			ReloadList();
		}

		private void _ListAdapter_ItemSelected(Country item, object parentItem) {
			var resultIntent = new Intent();
			// The result extra "Country" holds the English display name, not the ISO code.
			resultIntent.PutExtra("Country", item.Name);
			SetResult(Result.Ok, resultIntent);
			HideKeyboard();
			Finish();
		}

		#endregion

		#region Private

		/// <summary>
		/// Filters countries by a case-insensitive substring match against the English names. For
		/// example, "ger" keeps Germany, Algeria, Niger and Nigeria. An empty query keeps every
		/// country.
		/// </summary>
		private void ReloadList() {
			// ConcurrentBag accepts adds from the parallel workers at the same time, but it keeps
			// no insertion order.
			var list = new ConcurrentBag<Country>();

			var searchText = _SearchView.Query.ToLower();
			var countries = Java.Util.Locale.GetISOCountries();

			Parallel.ForEach(countries, code => {
				// A locale with an empty language and only a country code, so the display call
				// names just the country.
				var localeCountry = new Java.Util.Locale("", code);
				var country = localeCountry.GetDisplayCountry(new Java.Util.Locale("En"));

				if (String.IsNullOrEmpty(searchText)) {
					var countryItem = new Country(country);
					list.Add(countryItem);
				}
				else {
					if (country.ToLower().Contains(searchText)) {
						var countryItem = new Country(country);
						list.Add(countryItem);
					}
				}
			});

			// Replaces the adapter's items, and the notify call then redraws every row.
			_ListAdapter.SetItems(list.ToList());
			_ListAdapter.NotifyDataSetChanged();
		}

		#endregion

	}
}
