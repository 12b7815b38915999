/*
 * Shows a card for the most recent sport session with a fixed localized title, a value line and a
 * date line. Initialize inflates the layout and styles each child once. After that, either Reload
 * sets a preformatted value and its date, or SetDistance formats a distance itself. Both draw
 * every character of the value except the last two at 24 dip, so a two-letter unit such as "km"
 * keeps the label's normal size.
 */
using System;

using Android.Content;
using Android.Views;
using ValneRio.AndroidNative.Utils;

using Loc = ValneRio.AndroidNative.Utils.Loc;
using ValneRio.Core.NetStandard.Services;
using Android.Util;
using Android.Widget;
using Android.Text.Style;
using Android.Text;
using Android.Content.Res;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.AndroidNative.UI.Views
{
    public class LastSportSessionCardView : LinearLayout
    {
        private TextView _TitleTextView;
        private TextView _ValueTextView;
        private TextView _DateTextView;
        private AndroidX.CardView.Widget.CardView _CardView;

        public LastSportSessionCardView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public LastSportSessionCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public LastSportSessionCardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        /// <summary>
        /// Every constructor calls this method. The children are looked up by id after inflation,
        /// so the inflated layout has to contain TitleTextView, ValueTextView, DateTextView and
        /// CardView.
        /// </summary>
        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            var rootView = Inflate(Context, Resource.Layout.LastSportSessionCardView, this);
            var ta = Context.ObtainStyledAttributes(attributeSet, Resource.Styleable.HeaderView, defStyle, 0);
            ta.Recycle();

            _TitleTextView = FindViewById<TextView>(Resource.Id.TitleTextView);
            Style.StyleLabel_CardTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("last_sport_session_card_title");

            _ValueTextView = FindViewById<TextView>(Resource.Id.ValueTextView);
            Style.StyleLabel_CardValue(_ValueTextView);

            _DateTextView = FindViewById<TextView>(Resource.Id.DateTextView);
            Style.StyleLabel_CardValueDifference(_DateTextView);
            _DateTextView.SetTextColor(Style.COLOR_GRAY_LIGHT);

            _CardView = rootView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.CardView);
            _CardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        public void Reload(string value, string date)
        {
            var spannable = new SpannableString(value);
            // The span runs from 0 to value.Length - 2, so value needs at least two characters.
            // With "5.2 km", the "5.2 " part is drawn at 24 dip and "km" at the label's own size.
            spannable.SetSpan(new AbsoluteSizeSpan(24, true), 0, value.Length - 2, SpanTypes.ExclusiveExclusive);
            _ValueTextView.SetText(spannable, TextView.BufferType.Spannable);

            _DateTextView.Text = date;
        }

        public void SetDistance(double distance)
        {
            // Formats kilometres with two decimals and then drops an exact ".00". For example, 5
            // gives "5 km", while 5.5 stays "5.50 km".
            var value = $"{distance:0.00}".Replace(".00", "") + " km";

            var dUnits = ContextService.Instance.Registration.DistanceUnits;
            if (dUnits == DistanceUnits.IMPERIAL)
            {
                // For imperial units the kilometres are converted to miles. For example, 10 km
                // becomes 10000 / 1609.34 ≈ 6.21, shown as "6.21 mi".
                value = $"{distance * 1000 / 1609.3399658203125:0.00}".Replace(".00", "") + " mi";
            }

            var spannable = new SpannableString(value);
            // As in Reload, the last two characters, here "km" or "mi", stay at the default size.
            spannable.SetSpan(new AbsoluteSizeSpan(24, true), 0, value.Length - 2, SpanTypes.ExclusiveExclusive);
            _ValueTextView.SetText(spannable, TextView.BufferType.Spannable);
        }
    }
}
