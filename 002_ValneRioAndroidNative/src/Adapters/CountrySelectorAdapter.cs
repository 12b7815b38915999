/*
 * Shows countries in a recycler list under one-character section headers. SetItems sorts the input
 * by name, groups it by the first character of Name into Groups, and stores an unsorted copy in
 * Items. GetDataItems then flattens Groups into each header followed by its countries, so SetItems
 * has to run before the list is built. OnBindView fills one country cell.
 */
namespace ValneRio.AndroidNative.Adapters
{
	using Android.Util;
	using Android.Views;
	using AndroidSwipeLayout;
	using AndroidX.CardView.Widget;
	using ValneRio.AndroidNative.UI.Views;
	using ValneRio.Core.NetStandard.Models;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class CountrySelectorAdapter : BaseRecyclerViewAdapter<Country>
	{
		#region Properties

		/// <summary>
		/// Replaced as a whole by each SetItems call; GetDataItems reads this, not Items.
		/// </summary>
		public List<GroupedItems> Groups = new List<GroupedItems>();

		public class GroupedItems
		{
			public GroupedItems()
			{
				this.Items = new List<Country>();
			}

			public DateTime StartDate { get; set; }
			public string GroupTitle { get; set; }
			public List<Country> Items { get; set; }
		}

		#endregion

		#region Constructors

		public CountrySelectorAdapter()
		{

		}

		protected CountrySelectorAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		#endregion

		#region Methods

		public void SetItems(List<Country> items)
		{
			var sortedList = items.OrderBy(x => x.Name);
			// Every Name must be non-empty, because the key is its first char. Keys compare by
			// exact char, so "albania" and "Austria" land in separate "a" and "A" groups.
			this.Groups = sortedList.GroupBy(x => x.Name[0], (alphabet, subList) => new GroupedItems()
			{
				GroupTitle = alphabet.ToString(),
				Items = subList.OrderBy(x => x.Name).ToList()
			}).OrderBy(x => x.GroupTitle).ToList();

			var list = new List<Country>();
			list.AddRange(items);
			this.Items = list; // keep the original list here

		}

		protected override string GetEmptyCellText()
        {
			return "No country was found.";
        }

		protected override int GetItemAxmlResourceId(int viewType)
		{
			return Resource.Layout.cell_country;
		}

		protected override List<object> GetDataItems()
		{
			var items = new List<object>();

			foreach (var group in this.Groups)
			{
				items.Add(new SectionHeader(group.GroupTitle, HeaderViewStyle.SmallBold));

				foreach (var item in group.Items)
				{
					items.Add(item);
				}
			}

			return items;
		}

		public override void StyleSectionHeader(HeaderView headerView)
		{
			base.StyleSectionHeader(headerView);
			headerView.HeaderStyle = HeaderViewStyle.Large;
			Style.StyleLabel_PageTitle(headerView.TitleTextView);
			headerView.TitleTextView.SetTextSize(ComplexUnitType.Dip, 18);
		}

		protected override void OnBindView(Country item, View rootView, int position)
		{
			try
			{
				var card = rootView.FindViewById<CountryView>(Resource.Id.countryView);
				card.Reload(item);

				var swipeLayout = rootView.FindViewById<SwipeLayout>(Resource.Id.swipeLayout);
				// Cells in this list cannot be swiped.
				swipeLayout.SwipeEnabled = false;
				swipeLayout.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);

			}
			catch (Exception)
			{

			}
		}
		#endregion
	}
}
