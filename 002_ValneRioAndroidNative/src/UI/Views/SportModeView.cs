/*
 * Shows one row of a fitness list on a card, either a single workout or a weekly total, and lets
 * the distance be rewritten later in the user's unit. Initialize inflates the row layout and
 * styles its labels once, then one of the Reload overloads fills them. SetDistance only works
 * after Reload has stored a workout item, because it takes its unit label from that item and reads
 * the unit setting from the shared registration.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using WLib.WLibAndroid;

namespace ValneRio.AndroidNative.UI.Views
{
    public class SportModeView : LinearLayout
    {
        TextView _TitleTextView;
        TextView _TitleTimeTextView;
        TextView _DistanceTextView;
        TextView _CaloriesTextView;
        TextView _DurationTextView;
        TextView _StartTextView;
        TextView _AddressTextView;

        SportModeListItem _Item = null;
        CardView _CardView = null;

        /// <summary>
        /// Every constructor runs Initialize, so the row has its labels whether it is built in code
        /// or inflated from XML.
        /// </summary>
        public SportModeView(Context context) : base(context)
        {
            Initialize();
        }

        public SportModeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SportModeView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Inflating with this as the root adds the layout's children to this view, so the
        /// FindViewById lookups below find them; this must run before any Reload.
        /// </summary>
        private void Initialize()
        {
            Inflate(Context, Resource.Layout.row_sport_mode, this);

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            _TitleTextView.Typeface = Style.HeavyFont;
            _TitleTextView.SetTextColor(Style.COLOR_CARD_TEXT_TITLE);
            _TitleTextView.SetTextSize(ComplexUnitType.Sp, 12f);

            _TitleTimeTextView = FindViewById<TextView>(Resource.Id.titleTimeTextView);
            _TitleTimeTextView.SetTextColor(Style.COLOR_CARD_TEXT_TITLE);
            _TitleTimeTextView.SetTextSize(ComplexUnitType.Sp, 12f);

            _AddressTextView = FindViewById<TextView>(Resource.Id.addressTextView);
            _AddressTextView.SetTextColor(Style.COLOR_GRAY_LIGHT);
            _AddressTextView.SetTextSize(ComplexUnitType.Sp, 12f);

            _DistanceTextView = FindViewById<TextView>(Resource.Id.distanceTextView);
            Style.StyleLabel(_DistanceTextView);
            _DistanceTextView.SetTextColor(Style.COLOR_CHART_PRIMARY);
            _DistanceTextView.SetTextSize(ComplexUnitType.Sp, 22f);
            _DistanceTextView.Typeface = Style.HeavyFont;

            _CaloriesTextView = FindViewById<TextView>(Resource.Id.caloriesTextView);
            Style.StyleLabel(_CaloriesTextView);
            _CaloriesTextView.SetTextSize(ComplexUnitType.Sp, 22f);
            _CaloriesTextView.SetTextColor(Color.Rgb(145, 161, 177));

            _DurationTextView = FindViewById<TextView>(Resource.Id.durationTextView);
            Style.StyleLabel(_DurationTextView);
            _DurationTextView.SetTextSize(ComplexUnitType.Sp, 22f);
            _DurationTextView.SetTextColor(Color.Rgb(145, 161, 177));

            _StartTextView = FindViewById<TextView>(Resource.Id.startTextView);
            Style.StyleLabel(_StartTextView);
            _StartTextView.SetTextSize(ComplexUnitType.Sp, 22f);
            _StartTextView.SetTextColor(Color.Rgb(145, 161, 177));

            _CardView = FindViewById<CardView>(Resource.Id.cardView);

            _CardView.CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Hands out the inflated card so callers can work with it directly.
        /// </summary>
        public CardView GetCardView()
        {
            return _CardView;
        }

        /// <summary>
        /// A null item is ignored and the row keeps its earlier text.
        /// </summary>
        public void Reload(SportModeListItem item)
        {
            if (item == null) return;

            // The stored item is what SetDistance later needs for its unit label.
            _Item = item;

            // Invariant culture gives English month names whatever the device language, and the
            // local date supplies the day, so a start on 12 March with title Run reads "12 March
            // Run >".
            string month = item.StartDate.ToLocalTime().ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture);

            if (item.Title == null)
            {
                _TitleTextView.Text = string.Format("{0} {1} {2}", item.StartDate.ToLocalTime().Day, month, ">");
            }
            else
            {
                _TitleTextView.Text = string.Format("{0} {1} {2} {3}", item.StartDate.ToLocalTime().Day, month, item.Title, ">");
            }

            // The h specifier is a 12-hour clock with no AM or PM, so 14:05 local shows as "2:05".
            _TitleTimeTextView.Text = string.Format("{0:h\\:mm}", item.StartDate.ToLocalTime());

            _DistanceTextView.Text = string.Format("{0} {1}", item.TotalDistance, item.DistanceTitle.ToLower());

            // Calories are 0.045 per step, so 1234 steps give 55.53, shown as "55.5", and 2000
            // steps show as "90".
            _CaloriesTextView.Text = (item.TotalSteps * HealthDataService.ENERGY_MULTIPLIER).ToString("0.#") + " cal";

            // A workout of 1 hour 5 minutes 3 seconds shows as "1:05:03".
            _DurationTextView.Text = string.Format("{0:h\\:mm\\:ss}", item.EndDate - item.StartDate);

            _StartTextView.Text = string.Format("{0:HH:mm}", item.StartDate.ToLocalTime());
            // The start time and address are filled in but always hidden in this row.
            _StartTextView.Visibility = ViewStates.Gone;

            _AddressTextView.Text = item.Address;
            _AddressTextView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Any exception, including from a null item, is swallowed and leaves the row partly
        /// filled. This overload does not store an item, so SetDistance keeps using whatever
        /// workout item was loaded before.
        /// </summary>
        public void Reload(SportModeWeekItem item)
        {
            try
            {
                _TitleTextView.Text = "This week total workout achieved";

                _DistanceTextView.Text = string.Format("{0} {1}", item.TotalDistance, item.DistanceTitle.ToLower());
                _CaloriesTextView.Text = string.Format("{0:0.#} cal", (item.TotalSteps * HealthDataService.ENERGY_MULTIPLIER));
                _DurationTextView.Text = string.Format("{0:h\\:mm\\:ss}", item.Duration);

                _StartTextView.Visibility = ViewStates.Gone;
                _AddressTextView.Visibility = ViewStates.Gone;
            }
            catch { }
        }

        /// <summary>
        /// Returns at once until Reload has stored a workout item. Any exception is swallowed and
        /// leaves the old distance text.
        /// </summary>
        public void SetDistance(double distanceKm)
        {
            if (_Item == null) return;
            try
            {
                string distValue = "";

                if (ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles)
                {
                    // Kilometres become metres and are divided by the length of a mile in metres,
                    // so 5 km gives "3.11".
                    distValue = string.Format("{0:0.00}", ((distanceKm * 1000.0) / 1609.3399658203125)).Replace(".00", "");
                }
                else
                {
                    // Removing ".00" drops whole-number decimals, so 3.00 shows as "3" while 3.10
                    // stays "3.10".
                    distValue = string.Format("{0:0.00}", distanceKm).Replace(".00", "");
                }

                _DistanceTextView.Text = string.Format("{0} {1}", distValue, _Item.DistanceTitle.ToLower());
            }
            catch { }
        }
    }
}
