/*
 * Shows a dashboard card for one sleep session: a localized title, a duration text and a
 * horizontal chart of the sleep phases. Reload receives a SleepModeListItem and writes its short
 * duration text. It then passes the item to ReloadSleepChart, which turns each phase into a chart
 * entry, scales it to the session length and colours it by phase. Finally it hands the entries and
 * three hour labels to SleepModeChartView. When there are no entries, the chart is hidden and a
 * "no data" label is shown. The three phase colours are fixed fields of this class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AndroidX.CardView.Widget;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Newtonsoft.Json;
using static Android.Views.ViewGroup;
using Android.Views;
using ValneRio.AndroidNative.Utils;
using Microcharts;
using SkiaSharp;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Core.NetStandard.Models;
using static ValneRio.AndroidNative.Utils.Extensions;
using AndroidX.CoordinatorLayout.Widget;

namespace ValneRio.AndroidNative.UI.Views
{
    public class SleepCardView : LinearLayout
    {
        #region Properties

        private TextView _TitleTextView;
        private TextView _ValueTextView;
        private SleepModeChartView _SleepModeChartView;
        private CardView _CardView;
        private TextView _NoDataChartTextView;
        private NativeDashboardViewModel _ViewModel;

        /// <summary>
        /// Awake and GetUp share this colour. The three colours are converted to hex strings and
        /// parsed into SkiaSharp colours for the chart.
        /// </summary>
        private Color AwakeColor = Color.Rgb(26, 41, 54);
        private Color LightSleepColor = Color.Rgb(1, 91, 74);
        private Color DeepSleepColor = Color.Rgb(2, 192, 149);

        #endregion

        #region Constructors

        public SleepCardView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public SleepCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public SleepCardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }


        #endregion

        #region NonPublicMethods

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            _ViewModel = NativeRootViewModel.Instance.DashboardViewModel;

            var rootView = View.Inflate(Context, Resource.Layout.view_sleep_card, this);

            // The styled attributes are obtained and recycled at once, and no value is read from
            // them.
            TypedArray arr = Context.ObtainStyledAttributes(attributeSet, Resource.Styleable.HeaderView, defStyle, 0);
            arr.Recycle();

            _TitleTextView = FindViewById<TextView>(Resource.Id.viewSleepCard_titleTextView);
            Style.StyleLabel_CardTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("sleep_card_title");

            _ValueTextView = FindViewById<TextView>(Resource.Id.viewSleepCard_valueTextView);
            Style.StyleLabel_CardValue(_ValueTextView);

            _SleepModeChartView = FindViewById<SleepModeChartView>(Resource.Id.viewSleepCard_chartView);

            _CardView = rootView.FindViewById<CardView>(Resource.Id.viewSleepCard_cardView);
            _CardView.CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

            _NoDataChartTextView = FindViewById<TextView>(Resource.Id.viewSleepCard_noDataChartTextView);
            Style.StyleLabel(_NoDataChartTextView);
            _NoDataChartTextView.Text = Loc.GetString("sleep_card_no_data");
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        #endregion

        #region PublicMethods

        #endregion

        /// <summary>
        /// If the item is null, only the value text is reset. The chart and the no-data label keep
        /// their previous state.
        /// </summary>
        public void Reload(SleepModeListItem sleepModeListItem)
        {
            try
            {
                if (sleepModeListItem != null)
                {
                    _ValueTextView.Text = sleepModeListItem.DurationInMinutesShortDisplayText;
                    ReloadSleepChart(sleepModeListItem);
                }
                else
                {
                    _ValueTextView.Text = "--:--";
                }
            }
            catch
            {
                _ValueTextView.Text = "--:--";
            }
        }

        private void AddEmptyChart()
        {
            _SleepModeChartView.Visibility = ViewStates.Gone;
            _NoDataChartTextView.Visibility = ViewStates.Visible;
        }


        private void ReloadSleepChart(SleepModeListItem item)
        {
            if (item == null)
            {
                AddEmptyChart();
                return;
            }

            var sleepItems = new List<Microcharts.ExtendedLineChartEntry>();

            foreach (var entry in item.SleepModeSessionData.SleepModeDataList)
            {
                // Each entry is built with a value of 0 and an empty label. Its width comes from
                // ColumnSizeRatio, set just below.
                var chartItem = new Microcharts.ExtendedLineChartEntry(0)
                {
                    ValueLabel = "",
                };

                // The ratio is the phase length as a fraction of the session. For example, 90
                // minutes in a 480-minute session gives 0.1875. Both values are cast to double, so
                // a zero session length yields infinity or NaN instead of an exception.
                chartItem.ColumnSizeRatio = (double)entry.DurationInMinutes / (double)item.SessionDurationInMinutes;

                // States not listed here leave the entry's colour at its default.
                switch (entry.SleepModeState)
                {
                    case Core.NetStandard.Models.SleepModeState.Awake:
                    case Core.NetStandard.Models.SleepModeState.GetUp:
                        {
                            chartItem.Color = SKColor.Parse(Extensions.ToHexFromColor(AwakeColor));
                            break;
                        }
                    case Core.NetStandard.Models.SleepModeState.LightSleep:
                        {
                            chartItem.Color = SKColor.Parse(Extensions.ToHexFromColor(LightSleepColor));
                            break;
                        }
                    case Core.NetStandard.Models.SleepModeState.DeepSleep:
                        {
                            chartItem.Color = SKColor.Parse(Extensions.ToHexFromColor(DeepSleepColor));
                            break;
                        }
                }

                sleepItems.Add(chartItem);
            }

            if (sleepItems.Any())
            {
                // This is the midpoint of the session, used for the middle axis label. For
                // example, 23:00 to 07:00 spans 480 minutes, so the midpoint is 03:00 and the
                // label is "3".
                var center = item.StartDate.AddMinutes((item.EndDate - item.StartDate).TotalMinutes / 2);
                var fromHour = center.Hour;

                // A midpoint in the midnight hour is labelled "24" instead of "0". For example,
                // 22:00 to 02:00 has its midpoint at 00:00, so the label is "24".
                if (fromHour == 0)
                {
                    fromHour = 24;
                }

                // The labels are bare hour numbers for the start, the midpoint and the end of the
                // session. Minutes are dropped.
                _SleepModeChartView.Reload(sleepItems, item.StartDate.Hour.ToString(), fromHour.ToString(), item.EndDate.Hour.ToString());
                _SleepModeChartView.Visibility = ViewStates.Visible;
                _NoDataChartTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                AddEmptyChart();
            }
        }
    }
}
