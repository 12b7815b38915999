/*
 * Lists sport sessions under month headers and reports taps on a cell's touchable area.
 * GetDataItems walks Items in their stored order. OnBindView fills each cell and stamps the item's
 * Id on the touchable view, and a click reads that Id back to find the item and raise ItemDeleted.
 * Binding also starts a background load of GPS entries that can replace the distance shown in the
 * cell.
 */
namespace ValneRio.AndroidNative.Adapters
{
	using Android.Views;
	using ValneRio.AndroidNative.UI.Views;
	using ValneRio.AndroidNative.Utils;
	using ValneRio.Core.NetStandard.Models;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	public class SportModeListAdapter : BaseRecyclerViewAdapter<SportModeListItem>
	{
		public SportModeListAdapter()
		{

		}

		protected SportModeListAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public event EventHandler<SportModeListItem> ItemDeleted;

		protected override string GetEmptyCellText()
		{
			return Loc.GetString("sport_mode_list_no_data");
		}

		protected override int GetItemAxmlResourceId(int viewType)
		{
			return Resource.Layout.cell_sport_mode;
		}

		protected override List<object> GetDataItems()
		{
			var result = new List<object>();
			// Starts empty so the first item always gets a header. Later headers appear only where
			// the month key changes between neighbours, so Items must be date-ordered: sessions in
			// January, February, January of one year give three headers.
			string sectionHeaderTitle = "";

			foreach (var item in this.Items)
			{
				// Month name uses invariant culture, so headers are English regardless of device
				// locale; the header shows the month alone, and the year is part of the key, so
				// January of two different years gets two headers.
				var localStart = item.StartDate.ToLocalTime();
				var month = localStart.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture);
				var monthKey = localStart.ToString("yyyy MMMM", System.Globalization.CultureInfo.InvariantCulture);
				if (sectionHeaderTitle != monthKey)
				{
					result.Add(new SectionHeader(month, HeaderViewStyle.Large));
				}
				sectionHeaderTitle = monthKey;

				result.Add(item);
			}

			return result;
		}

		protected override void OnBindView(SportModeListItem item, View rootView, int position)
		{
			try
			{
				rootView.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);
				var sportModeView = rootView.FindViewById<SportModeView>(Resource.Id.sportModeView);

				sportModeView.Reload(item);

				// Not awaited, so binding returns at once. The GPS total is computed off the UI
				// thread and only posted back when it differs from the step-based distance.
				Task.Run(async () =>
				{
					var entries = await item.GetLocationEntriesAsync();

					if (entries == null || entries.Count == 0)
					{
						return;
					}

					double distanceAccumulator = entries.Distance();
					if (distanceAccumulator != item.TotalDistanceValue)
					{
						Console.WriteLine($"Sport mode item GPS distance: {distanceAccumulator}, steps distance: {item.TotalDistanceValue}");
						(rootView.Context as global::Android.App.Activity).RunOnUiThread(() =>
						{
							// The cell may have been recycled for another session before the task
							// ends. The tag set below in this same bind then no longer matches
							// this item's Id, and the stale distance is dropped.
							var boundTag = rootView.FindViewById<global::Android.Views.View>(Resource.Id.touchableShareView)?.Tag;
							if (boundTag == null || boundTag.ToString() != item.Id.ToString())
							{
								return;
							}
							sportModeView.SetDistance(distanceAccumulator);
						});
					}
				});

				var shareButton = rootView.FindViewById<FixedMaterialButton>(Resource.Id.shareButton);
				Style.StyleActionButton_Red(shareButton);

				var touchableShareView = rootView.FindViewById<global::Android.Views.View>(Resource.Id.touchableShareView);
				// Removing before adding keeps exactly one handler on the view however many times
				// it is rebound.
				touchableShareView.Click -= _DeleteButton_Click;
				touchableShareView.Click += _DeleteButton_Click;
				touchableShareView.Tag = item.Id.ToString();
				this.DisposableViews.Add(touchableShareView);
			}
			catch (Exception)
			{

			}
		}

		private void _DeleteButton_Click(object sender, EventArgs e)
		{
			var btn = sender as global::Android.Views.View;
			string strId = btn.Tag.ToString();
			// The tag holds item.Id.ToString() written in OnBindView, so parsing gives back that
			// Guid.
			var id = Guid.Parse(strId);

			// Passes null as the item when no session in Items has that Id.
			this.ItemDeleted?.Invoke(sender, this.Items.FirstOrDefault(d => d.Id == id));
		}
	}
}
