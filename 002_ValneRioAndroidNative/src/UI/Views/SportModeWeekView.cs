/*
 * Shows one week of sport data: an inflated layout holds a nested SportModeView, steps and speed
 * labels, a content card and a StepsProgressView circle. Initialize finds and styles these once
 * and enlarges the circle on tall screens. Reload then pushes a SportModeWeekItem into each of
 * them, and it can be called again for a new item.
 */
using System.Text;
using ValneRio.AndroidNative.Utils;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidSwipeLayout;
using FFImageLoading;
using FFImageLoading.Transformations;
using Java.Lang;
using static Android.Widget.RelativeLayout;
using Android.Icu.Text;
using Android.Icu.Util;
using Java.Util;
using AndroidX.CardView.Widget;
using Android.Animation;
using Android.Views.Animations;
using System.Globalization;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.AndroidNative.UI.Views
{
	public class SportModeWeekView : LinearLayout
	{
		private SportModeView _SportModeView;
		private SportModeWeekItem _SportModeWeekItem;
		private TextView _SpeedTextView;
		private TextView _StepsTextView;
		private CardView _ContentCardView;
		private StepsProgressView _ProgressView;

		public SportModeWeekView(Context context) : base(context)
		{
			Initialize();
		}

		public SportModeWeekView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public SportModeWeekView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			Inflate(Context, Resource.Layout.sport_mode_week_view, this);

			_ProgressView = FindViewById<StepsProgressView>(Resource.Id.ProgressView);

			// Pixel height is divided by density to get dp, so the 800 threshold ignores pixel
			// density; for example, 1920 px at density 2 gives 960 dp.
			var screenHeight = (double)Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;

			// Aumentar el tamaÃ±o del circlo en device 5.5
			if (screenHeight > 800)
			{
				// The circle grows linearly from a 120 dp base: 960 dp gives 960/800*120 = 144 dp,
				// and the int cast truncates any fraction. At 800 dp or less, the layout's own
				// size is kept.
				var size = (int)((screenHeight / 800) * 120);

				var layoutParams1 = new LinearLayout.LayoutParams(size.dpToPx(), size.dpToPx())
				{
					Gravity = GravityFlags.CenterHorizontal,
					TopMargin = 0
				};

				_ProgressView.LayoutParameters = layoutParams1;
			}

			_SportModeView = FindViewById<SportModeView>(Resource.Id.SportModeView);
			// The nested view's card is flattened, with no shadow, square corners and no compat
			// padding.
			_SportModeView.GetCardView().CardElevation = 0;
			_SportModeView.GetCardView().Radius = 0;
			_SportModeView.GetCardView().UseCompatPadding = false;
			_SportModeView.GetCardView().PreventCornerOverlap = false;

			_SpeedTextView = FindViewById<TextView>(Resource.Id.SpeedTextView);
			Style.StyleLabel(_SpeedTextView);
			_SpeedTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
			_SpeedTextView.SetTextColor(Color.Rgb(145, 161, 177));

			_StepsTextView = FindViewById<TextView>(Resource.Id.StepsTextView);
			Style.StyleLabel(_StepsTextView);
			_StepsTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
			_StepsTextView.SetTextColor(Color.Rgb(145, 161, 177));

			_ContentCardView = FindViewById<CardView>(Resource.Id.ContentCardView);
			_ContentCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
		}

		public void Reload(SportModeWeekItem item)
		{
			_SportModeWeekItem = item;
			// The nested view gets the item even when it is null. The labels and circle are only
			// updated for a non-null item, so a null leaves them showing their previous values.
			_SportModeView.Reload(item);
			if (_SportModeWeekItem != null)
			{
				_StepsTextView.Text = $"{_SportModeWeekItem.TotalSteps} {Loc.GetString("misc_steps")}";
				// N2 in the current culture gives two decimals with local separators, so 3.5 shows
				// as 3.50 or 3,50.
				_SpeedTextView.Text = $"{_SportModeWeekItem.SpeedValue.ToString("N2", CultureInfo.CurrentCulture)} {_SportModeWeekItem.SpeedUnitsDisplayText}";

				// The same percentage drives both the label, such as 75%, and the value passed
				// with the 0 and 100 arguments.
				_ProgressView.Reload($"{_SportModeWeekItem.WeekGoalProgressPercentage}%", "", 0, 100, _SportModeWeekItem.WeekGoalProgressPercentage);
			}
		}
	}
}
