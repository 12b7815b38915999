/*
 * Builds one tab of a segmented tab bar by inflating a layout that holds a caption-styled title
 * and a badge view. Callers change the title text, its colour and the badge's visibility through
 * setters after construction.
 */
using ValneRio.AndroidNative.Utils;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidSwipeLayout;
using FFImageLoading;
using FFImageLoading.Transformations;
using Java.Lang;
using static Android.Widget.RelativeLayout;

namespace ValneRio.AndroidNative.UI.Views
{
	public class SegmentedTabLayoutTabView : LinearLayout
	{
		private TextView _TextView;
		private View _BadgeView;
		public SegmentedTabLayoutTabView(Context context) :
		base(context)
		{
			Initialize();
		}

		public SegmentedTabLayoutTabView(Context context, IAttributeSet attrs) :
		base(context, attrs)
		{
			Initialize();
		}

		public SegmentedTabLayoutTabView(Context context, IAttributeSet attrs, int defStyle) :
		base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// All three constructors route here, so both view fields are set before any setter can
		/// run.
		/// </summary>
		private void Initialize()
		{
			Inflate(Context, Resource.Layout.segmented_tab_layout_tab_view, this);

			_TextView = FindViewById<TextView>(Resource.Id.TextView);
			Style.StyleLabel_Caption(_TextView);
			_BadgeView = FindViewById<View>(Resource.Id.BadgeView);
			// The badge starts as Gone rather than Invisible, so it takes no layout space until
			// ShowBadge is called.
			_BadgeView.Visibility = ViewStates.Gone;
			Style.StyleBadge(_BadgeView);
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
		}

		public void SetTitle(string title)
		{
			_TextView.Text = title;
			// Letter spacing is reset to zero each time a title is set.
			_TextView.LetterSpacing = 0;
		}

		public void SetTitleColor(Color color)
		{
			_TextView.SetTextColor(color);
		}

		public void ShowBadge()
		{
			_BadgeView.Visibility = ViewStates.Visible;
		}

		public void HideBadge()
		{
			_BadgeView.Visibility = ViewStates.Gone;
		}
	}
}
