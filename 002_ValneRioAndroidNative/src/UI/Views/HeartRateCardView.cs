/*
 * Shows a dashboard card with heart-rate figures for the view model's current period and a chart
 * of its readings. Initialize inflates the card layout, looks up the child views and styles them
 * once. Button handlers are wired only while the view is attached to a window. A caller passes a
 * NativeDashboardViewModel to the public Reload, which stores it with two display flags, fills the
 * date-navigation bar and the average and min/max labels, then calls ReloadChart. ReloadChart
 * either pads the readings into fixed slots for the period type and hands them to the chart view,
 * or switches the card to its no-data state; the previous and next buttons move the view model's
 * period and rerun Reload with the stored flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using static Android.Views.View;

namespace ValneRio.AndroidNative.UI.Views
{
    /// <summary>
    /// The public Reload(viewModel, ...) must run before any button is clicked or the chart is
    /// reloaded, because the handlers, the private Reload and ReloadChart all read _ViewModel
    /// without checking it.
    /// </summary>
    public class HeartRateCardView : LinearLayout
    {
        /// <summary>
        /// Assigned only by the public Reload and null until then; every later redraw reads period
        /// dates, type and data from it.
        /// </summary>
        NativeDashboardViewModel _ViewModel;

        AndroidX.CardView.Widget.CardView     _CardView;
        TextView                              _HeartRateTitleTextView;
        TextView                              _AverageHeartRateValueTextView;
        TextView                              _AverageHeartRateUnitTextView;
        TextView                              _HeartRateMinMaxValueTextView;
        TextView                              _AverageHeartRateTitleTextView;
        TextView                              _NoGpsTextView;
        FixedMaterialButton                   _NoGpsButton;
        LinearLayout                          _ChangeDateLinearLayout;
        FixedMaterialButton                   _PreviousButton;
        FixedMaterialButton                   _NextButton;
        TextView                              _CurrentPeriodTextView;
        HeartRateChartView                    _HeartRateChartView;
        FixedMaterialButton                   _AddButton;
        AndroidX.CardView.Widget.CardView     _AddCardView;
        TextView                              _AddTextView;
        Android.Widget.FrameLayout            _FrameChartView;
        Android.Widget.LinearLayout           _ViewCardLayout;
        ImageView                             _NoDataRecorded;

        /// <summary>
        /// Both flags are remembered so the parameterless Reload can redraw after a period change
        /// with the same navigation bar and add card as the last explicit call.
        /// </summary>
        bool                                  _AllowChangeDate;
        bool                                  _AllowAddHeartRate;

        /// <summary>
        /// Invoked when the button in the no-data state is clicked; if nothing is assigned, the
        /// click has no effect.
        /// </summary>
        public Action                         NoHRButtonClicked;

        /// <summary>
        /// All three constructors end in Initialize, so the card is built the same way whether it
        /// is created in code or inflated from XML.
        /// </summary>
        public HeartRateCardView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public HeartRateCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public HeartRateCardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        /// <summary>
        /// Gives callers the frame that holds the chart, which Initialize looked up from the
        /// inflated layout.
        /// </summary>
        public Android.Widget.FrameLayout FrameChartView
        {
            get { return _FrameChartView; } 
        }

        void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            // Inflating with this view as the root attaches the layout's children to this
            // LinearLayout, so each FindViewById below searches that inflated tree and finds the
            // card's own views.
            Inflate(Context, Resource.Layout.CustomView_HeartRateCard, this);

            _ViewCardLayout                        = FindViewById<LinearLayout>(Resource.Id.LinearLayout_ViewCard);
            _FrameChartView                        = FindViewById<Android.Widget.FrameLayout>(Resource.Id.FrameLayout_ChartView);
            _NoGpsTextView                         = FindViewById<TextView>(Resource.Id.TextView_NoGps);
            Style.StyleLabel(_NoGpsTextView);
            _NoGpsTextView.Text                    = Loc.GetString("heart_rate_card_no_data");
            // The no-data message starts hidden; AddEmptyChart shows it and ReloadChart hides it
            // again when readings exist.
            _NoGpsTextView.Visibility              = ViewStates.Gone;
            _NoGpsTextView.SetTextSize(ComplexUnitType.Sp, 20);
            _NoGpsTextView.SetTextColor(Color.White);

            _NoGpsButton                           = FindViewById<FixedMaterialButton>(Resource.Id.Button_NoGps);
            _HeartRateChartView                    = FindViewById<HeartRateChartView>(Resource.Id.HRChartView);            
            _CardView                              = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.CardView_HeartRate);
            // This background is the normal one; AddEmptyChart replaces it with a fixed dark
            // colour and ReloadChart sets this value back, so both states must keep setting it
            // explicitly.
            _CardView.CardBackgroundColor          = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
            _HeartRateTitleTextView                = FindViewById<TextView>(Resource.Id.TextView_HeartRateTitle);
            Style.StyleLabel_CardTitle(_HeartRateTitleTextView);            
            _HeartRateTitleTextView.Text           = Loc.GetString("heart_rate_card_title");
            _AverageHeartRateValueTextView         = FindViewById<TextView>(Resource.Id.TextView_AverageHeartRateValue);
            Style.StyleLabel_CardValue(_AverageHeartRateValueTextView);
            _AverageHeartRateUnitTextView          = FindViewById<TextView>(Resource.Id.TextView_AverageHeartRateUnit);
            Style.StyleLabel_CardValueDifference(_AverageHeartRateUnitTextView);

            _HeartRateMinMaxValueTextView          = FindViewById<TextView>(Resource.Id.TextView_HeartRateMinMaxValue);
            Style.StyleLabel_CardValue(_HeartRateMinMaxValueTextView);
            // The min/max line and the average title share the value style but are made light and
            // small (10 sp) so they read as secondary text next to the average value.
            _HeartRateMinMaxValueTextView.SetTextColor(Style.COLOR_TEXT_LIGHT);
            _HeartRateMinMaxValueTextView.SetTextSize(ComplexUnitType.Sp, 10);

            _AverageHeartRateTitleTextView          = FindViewById<TextView>(Resource.Id.TextView_AverageHeartRateTitle);
            Style.StyleLabel_CardValue(_AverageHeartRateTitleTextView);
            _AverageHeartRateTitleTextView.SetTextColor(Style.COLOR_TEXT_LIGHT);
            _AverageHeartRateTitleTextView.SetTextSize(ComplexUnitType.Sp, 10);
            _AverageHeartRateTitleTextView.Text     = Loc.GetString("heart_rate_card_average");

            _NoDataRecorded                        = FindViewById<ImageView>(Resource.Id.ImageView_NoDataRecorded);

            _ChangeDateLinearLayout                = FindViewById<LinearLayout>(Resource.Id.LinearLayout_ChangeDate);

            _CurrentPeriodTextView                 = FindViewById<TextView>(Resource.Id.TextView_CurrentPeriod);
            Style.StyleLabel(_CurrentPeriodTextView);
            _PreviousButton                        = FindViewById<FixedMaterialButton>(Resource.Id.Button_Previous);
            Style.StyleButton_Invert(_PreviousButton);
            _NextButton                            = FindViewById<FixedMaterialButton>(Resource.Id.Button_Next);
            Style.StyleButton_Invert(_NextButton);
            // Both date-navigation buttons get the same MultiTapDelay of 200.
            _PreviousButton.MultiTapDelay          = 200;
            _NextButton.MultiTapDelay              = 200;

            _AddButton                             = FindViewById<FixedMaterialButton>(Resource.Id.Button_Add);
            // Posting defers the styling until the button has been laid out, so Height holds its
            // measured size rather than zero when half of it is passed to the gradient style.
            _AddButton.Post(new Action(() => 
            {
                Style.StyleButton_Gradient(_AddButton, _AddButton.Height / 2);
            }));
            
            _AddTextView                           = FindViewById<TextView>(Resource.Id.TextView_Add);
            Style.StyleLabel(_AddTextView);
            _AddTextView.SetTextColor(Color.White);
            _AddTextView.SetTextSize(ComplexUnitType.Sp, 18);
            _AddTextView.Typeface                  = Style.BoldFont;                       

            _AddCardView                           = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.CardView_Add);
            _AddCardView.CardBackgroundColor       = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_BUTTON_BACKGROUND);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Handlers are added here and removed in OnDetachedFromWindow, so repeated attach and
            // detach cycles do not stack subscriptions and a detached card holds no button
            // handlers.
            _NextButton.Click                      += _NextButton_Click;
            _PreviousButton.Click                  += _PreviousButton_Click;
            _AddButton.Click                       += _AddButton_Click;
            _NoGpsButton.Click                     += _NoGpsButton_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _NextButton.Click                      -= _NextButton_Click;
            _PreviousButton.Click                  -= _PreviousButton_Click;
            _AddButton.Click                       -= _AddButton_Click;
            _NoGpsButton.Click                     -= _NoGpsButton_Click;
        }

        private void _AddButton_Click(object sender, EventArgs e)
        {            
            // Opens the add-heart-rate screen for the start date of the period the card is
            // currently showing.
            NavigationService.Instance.ShowAddHeartRate(_ViewModel.CurrentPeriodDateFrom);            
        }

        private void _PreviousButton_Click(object sender, EventArgs e)
        {            
            // The view model is moved to the preceding period first; Reload then rebuilds the date
            // labels, statistics and chart from the new CurrentPeriodDateFrom.
            _ViewModel.SetPeriodDate(_ViewModel.GetPreviousPeriodDate());            
            Reload();
        }

        private void _NextButton_Click(object sender, EventArgs e)
        {            
            // Same order as the previous button: change the view model's period, then redraw with
            // the stored flags.
            _ViewModel.SetPeriodDate(_ViewModel.GetNextPeriodDate());            
            Reload();
        }

        private void _NoGpsButton_Click(object sender, EventArgs e)
        {
            NoHRButtonClicked?.Invoke();
        }

        public AndroidX.CardView.Widget.CardView GetCardView()
        {
            return _CardView;
        }

        /// <summary>
        /// Redraws from the stored view model and flags; used by the date buttons, which have no
        /// other way to know how the card was first configured.
        /// </summary>
        private void Reload()
        {
            Reload(_ViewModel,_AllowChangeDate,_AllowAddHeartRate);
        }

        /// <summary>
        /// Stores the view model and flags, resets the chart to visible and the no-data image to
        /// hidden, lays out the navigation bar and add card, writes the statistics, then fetches
        /// and draws the chart. ReloadChart may undo the visibility reset when the period has no
        /// readings.
        /// </summary>
        public void Reload(NativeDashboardViewModel viewModel, bool allowChangeDate = false, bool allowAddHeartRate = false)
        {
            _ViewModel                                                 = viewModel;

            _AllowChangeDate                                           = allowChangeDate;
            _AllowAddHeartRate                                         = allowAddHeartRate;

            _HeartRateChartView.Visibility                             = ViewStates.Visible;
            _NoDataRecorded.Visibility                                 = ViewStates.Gone;
            
            if (allowChangeDate)
            {
                _ChangeDateLinearLayout.Visibility                     = ViewStates.Visible;
                // Next, previous and current labels are computed independently; each asks the view
                // model for its date rather than deriving it from the others.
                var nextDate                                           = _ViewModel.GetNextPeriodDate();

                // When GetNextPeriodDate returns the current start date itself, the next button
                // shows "--" instead of repeating the current date.
                if (nextDate == _ViewModel.CurrentPeriodDateFrom)
                {
                    _NextButton.Text                                   = "--";
                }
                else
                {
                    // Relative names apply only to day periods: a date equal to today shows the
                    // localized today text, one day earlier the yesterday text, and any other date
                    // or period type is formatted with PeriodDateFormat. For example, on a day
                    // view of yesterday the next button reads as today.
                    if (nextDate == DateTime.Today && _ViewModel.CurrentPeriodDataType == PeriodDataType.Day)
                        _NextButton.Text                               = Loc.GetString("misc_today");
                    else if (nextDate == DateTime.Today.AddDays(-1) && _ViewModel.CurrentPeriodDataType == PeriodDataType.Day)
                        _NextButton.Text                               = Loc.GetString("misc_yesterday");
                    else
                        _NextButton.Text                               = nextDate.ToString(_ViewModel.PeriodDateFormat);
                }

                // The previous button has no "--" case; it always shows a relative name or a
                // formatted date.
                var previousDate                                       = _ViewModel.GetPreviousPeriodDate();

                if (previousDate == DateTime.Today && _ViewModel.CurrentPeriodDataType == PeriodDataType.Day)
                    _PreviousButton.Text                               = Loc.GetString("misc_today");
                else if (previousDate == DateTime.Today.AddDays(-1) && _ViewModel.CurrentPeriodDataType == PeriodDataType.Day)
                    _PreviousButton.Text                               = Loc.GetString("misc_yesterday");
                else
                    _PreviousButton.Text                               = previousDate.ToString(_ViewModel.PeriodDateFormat);

                // The centre label uses the same today/yesterday rule for the period start date.
                var currentDate = _ViewModel.CurrentPeriodDateFrom;

                if (currentDate == DateTime.Today && _ViewModel.CurrentPeriodDataType == PeriodDataType.Day)
                    _CurrentPeriodTextView.Text                        = Loc.GetString("misc_today");
                else if (currentDate == DateTime.Today.AddDays(-1) && _ViewModel.CurrentPeriodDataType == PeriodDataType.Day)
                    _CurrentPeriodTextView.Text                        = Loc.GetString("misc_yesterday");
                else
                    _CurrentPeriodTextView.Text                        = currentDate.ToString(_ViewModel.PeriodDateFormat);
            }
            else
            {
                _ChangeDateLinearLayout.Visibility                     = ViewStates.Gone;
            }

            if (allowAddHeartRate)
            {
                _AddCardView.Visibility                                = ViewStates.Visible;
                // The cast assumes the chart's parent gives it LinearLayout parameters. A negative
                // 20 dp bottom margin lets the following content move 20 dp up into the chart's
                // area; reassigning LayoutParameters makes the view apply the changed margin.
                var layoutParams                                       = (LinearLayout.LayoutParams)_HeartRateChartView.LayoutParameters;
                
                layoutParams.BottomMargin                              = -Extensions.dpToPx(20);
                _HeartRateChartView.LayoutParameters                   = layoutParams; 
            }
            else
            {
                _AddCardView.Visibility                                = ViewStates.Gone;
                var layoutParams                                       = (LinearLayout.LayoutParams)_HeartRateChartView.LayoutParameters;

                // Without the add card the chart gets a 5 dp gap below it. Both branches set the
                // margin, so switching the flag between calls restores the right spacing.
                layoutParams.BottomMargin                              = Extensions.dpToPx(5);
                _HeartRateChartView.LayoutParameters                   = layoutParams; 
            }
            _AverageHeartRateUnitTextView.SetTextColor(Style.COLOR_TEXT_NEGATIVE);

            // Average, minimum and maximum come from CurrentPeriodData, not from the chart
            // readings, so they are written even when the chart then switches to the no-data
            // state. With a minimum of 55 and a maximum of 140 the second line reads "<minimum
            // text>: 55 <maximum text>: 140".
            _AverageHeartRateValueTextView.Text                        = _ViewModel.DashboardPeriodData.CurrentPeriodData.AverateHeartRate.ToString();
            _HeartRateMinMaxValueTextView.Text                         = $"{Loc.GetString("misc_minimum")}: {_ViewModel.DashboardPeriodData.CurrentPeriodData.MinHeartRate} {Loc.GetString("misc_maximum")}: {_ViewModel.DashboardPeriodData.CurrentPeriodData.MaxHeartRate}";
           
            // Calling without a collection makes ReloadChart fetch readings for the current period
            // range from the view model.
            ReloadChart();
        }

        /// <summary>
        /// Redraws only the chart from readings the caller supplies; labels, flags and the
        /// navigation bar keep what the last Reload(viewModel) set. _ViewModel must already be set
        /// because ReloadChart reads its period type.
        /// </summary>
        public void Reload(IEnumerable<HeartRateChartData> collection)
        {
            ReloadChart(collection);
        }

        /// <summary>
        /// Statistics are made Invisible so they keep their space, while the chart is Gone. The
        /// card takes a fixed dark background and the no-data text and button appear; ReloadChart
        /// reverses each of these when readings exist.
        /// </summary>
        private void AddEmptyChart()
        {
            _NoDataRecorded.Visibility          = ViewStates.Visible;
            _HeartRateChartView.Visibility      = ViewStates.Gone;
            _AverageHeartRateTitleTextView.Visibility  = ViewStates.Invisible;
            _AverageHeartRateUnitTextView.Visibility  = ViewStates.Invisible;
            _AverageHeartRateValueTextView.Visibility  = ViewStates.Invisible;
            _HeartRateMinMaxValueTextView.Visibility   = ViewStates.Invisible;
            _CardView.CardBackgroundColor       = Android.Content.Res.ColorStateList.ValueOf(Color.Rgb(28, 41, 54));
            _NoGpsTextView.Visibility           = ViewStates.Visible;
            _NoGpsButton.Visibility             = ViewStates.Visible;
        }

        /// <summary>
        /// A null collection means "load from the view model" for the range CurrentPeriodDateFrom
        /// to CurrentPeriodDateTo; a non-null one is charted as given.
        /// </summary>
        private void ReloadChart(IEnumerable<HeartRateChartData> collection = null)
        {
            if (collection == null)
                collection = _ViewModel.GetHeartRateChartData(_ViewModel.CurrentPeriodDateFrom, _ViewModel.CurrentPeriodDateTo);

            // An empty collection goes straight to AddEmptyChart, so the Min and Max calls below
            // only ever run on a non-empty sequence.
            if (collection.Any())
            {
                _NoDataRecorded.Visibility              = ViewStates.Invisible;
                // Sorting by StartDate means FirstOrDefault in each slot picks the earliest
                // reading when several fall into the same hour, day or month. Later readings in
                // that slot are not charted.
                var ordered                             = collection.OrderBy(x => x.StartDate).ToArray();                
                _CardView.CardBackgroundColor           = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
                _HeartRateChartView.Visibility          = ViewStates.Visible;
                _AverageHeartRateTitleTextView.Visibility      = ViewStates.Visible;
                _AverageHeartRateUnitTextView.Visibility      = ViewStates.Visible;
                _AverageHeartRateValueTextView.Visibility      = ViewStates.Visible;
                _HeartRateMinMaxValueTextView.Visibility       = ViewStates.Visible;

                _NoGpsTextView.Visibility               = ViewStates.Gone;
                _NoGpsButton.Visibility                 = ViewStates.Gone;

                var entries             = new List<Microcharts.Entry>();
                // Each known period type builds a fixed set of slots: matching readings are used
                // as they are, and gaps get an empty HeartRateChartData, so the chart always
                // receives one entry per slot.
                switch (_ViewModel.CurrentPeriodDataType)
                {
                    case PeriodDataType.Day:
                        var return24Hours    = new List<HeartRateChartData>();
                        // Gap entries are dated at each hour of today, built from the current
                        // date's year, month and day at midnight.
                        var hourStart       = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0); 
                        // i runs from 0 through 24 inclusive, adding one entry per value of i.
                        for (var i = 0; i <= 24; i ++)
                        {
                            // Readings are matched on their local hour, so a UTC StartDate is
                            // bucketed by the device's time zone.
                            var item = ordered.Where(d => d.StartDate.ToLocalTime().Hour == i).FirstOrDefault();
                            if (item != null)
                            {
                                return24Hours.Add(item);
                            }
                            else
                            {
                                item                        = new HeartRateChartData();
                                item.StartDate              = hourStart;
                                return24Hours.Add(item);
                            }

                            // Only every third slot is labelled (0, 3, 6, ... 24) to keep the axis
                            // readable.
                            if (i % 3 == 0)
                            {
                                item.Label          = i.ToString();
                                item.ShowDateLabel  = true; 
                            }

                            hourStart = hourStart.AddHours(1);
                        }

                        // The axis is padded to whole tens. A lowest MinRate of 57 gives
                        // ceil(5.7)=6, so 60-10=50; a highest MaxRate of 143 gives ceil(14.3)=15,
                        // so 150+10=160. The same formula appears in every case.
                        _HeartRateChartView.Min = (int)((Math.Ceiling((double)ordered.Min(x=>(int)x.MinRate) / 10)) * 10 - 10);
                        _HeartRateChartView.Max = (int)((Math.Ceiling((double)ordered.Max(x=>(int)x.MaxRate) / 10)) * 10 + 10);

                        _HeartRateChartView.Reload(return24Hours.ToArray());                                                                
                        break;
                    case PeriodDataType.WorkWeek:
                        var returnWorkingWeek    = new List<HeartRateChartData>();
                        // ordered is non-empty here, so first is never null.
                        var first       = ordered.FirstOrDefault();
                        var firstDate   = first.StartDate.ToLocalTime();
                        
                        // The walk starts at the first date that UpTo returns for the earliest
                        // reading, converted to local time.
                        var dates        = _ViewModel.UpTo(firstDate);
                        var currentDateFrom = dates.First().ToLocalTime();
                        var currentDateTo   = dates.Last().ToLocalTime();
                        // Seven consecutive days are produced. Each reading is matched on day of
                        // month only, and every slot is labelled with the culture's abbreviated
                        // weekday name from the "ddd" format.
                        for (var i = 1; i <= 7; i ++)
                        {
                            var item = ordered.Where(d => d.StartDate.ToLocalTime().Day == currentDateFrom.Day).FirstOrDefault();
                            if (item != null)
                            {
                                returnWorkingWeek.Add(item);
                            }
                            else
                            {
                                item                        = new HeartRateChartData();
                                item.StartDate              = currentDateFrom;
                                returnWorkingWeek.Add(item);
                            }

                            item.Label          = currentDateFrom.ToString("ddd");
                            item.ShowDateLabel  = true;
                            
                            // The day advances whether or not a reading matched, so gap entries
                            // carry the date of their own slot.
                            currentDateFrom = currentDateFrom.AddDays(1);
                        }

                        _HeartRateChartView.Min = (int)((Math.Ceiling((double)ordered.Min(x=>(int)x.MinRate) / 10)) * 10 - 10);
                        _HeartRateChartView.Max = (int)((Math.Ceiling((double)ordered.Max(x=>(int)x.MaxRate) / 10)) * 10 + 10);
                        _HeartRateChartView.Reload(returnWorkingWeek.ToArray());                
                        break;                    
                    case PeriodDataType.Month:
                        var returnMonth    = new List<HeartRateChartData>();
                        
                        var yearStart       = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0);
                        var monthFirst      = ordered.FirstOrDefault();
                        var monthFirstDate  = monthFirst.StartDate.ToLocalTime();
                        // The slot count comes from the month of the earliest reading, so February
                        // 2024 yields 29 slots and July yields 31.
                        var monthCount      = DateTime.DaysInMonth(monthFirstDate.Year, monthFirstDate.Month);
                        var start           = yearStart;
                        for (var i = 1; i <= monthCount; i ++)
                        {
                            // Readings are matched on local day of month against the slot number
                            // i, which runs from 1.
                            var item = ordered.Where(d => d.StartDate.ToLocalTime().Day == i).FirstOrDefault();
                            if (item != null)
                            {
                                returnMonth.Add(item);
                            }
                            else
                            {
                                item                        = new HeartRateChartData();
                                item.StartDate              = start;
                                returnMonth.Add(item);
                            }

                            // Odd-numbered days are labelled (1, 3, 5, ...); even days are drawn
                            // without a label.
                            if (i % 2 != 0)
                            {
                                item.Label          = i.ToString();
                                item.ShowDateLabel  = true;
                            }

                            start = start.AddDays(1);
                        }

                        _HeartRateChartView.Min = (int)((Math.Ceiling((double)ordered.Min(x=>(int)x.MinRate) / 10)) * 10 - 10);
                        _HeartRateChartView.Max = (int)((Math.Ceiling((double)ordered.Max(x=>(int)x.MaxRate) / 10)) * 10 + 10);
                        _HeartRateChartView.Reload(returnMonth.ToArray());                
                        break;
                    case PeriodDataType.Year:
                        var returnYear    = new List<HeartRateChartData>();
                        // Gap entries are dated on the first of each month of the current year,
                        // starting in January and moving one month per slot.
                        var yearStart2       = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0, DateTimeKind.Local);
                        for (var i = 1; i <= 12; i ++)
                        {
                            // Twelve slots, one per calendar month, each matched on the reading's
                            // local month.
                            var item = ordered.Where(d => d.StartDate.ToLocalTime().Month == i).FirstOrDefault();
                            if (item != null)
                            {
                                returnYear.Add(item);
                            }
                            else
                            {
                                item                        = new HeartRateChartData();
                                item.StartDate              = yearStart2;
                                returnYear.Add(item);
                            }

                            // The label comes from the entry's own StartDate, so a real reading
                            // shows its month number and a gap shows the month of its slot.
                            item.Label          = item.StartDate.ToLocalTime().Month.ToString();
                            item.ShowDateLabel  = true;
                            
                            yearStart2 = yearStart2.AddMonths(1);
                        }

                        _HeartRateChartView.Min = (int)((Math.Ceiling((double)ordered.Min(x=>(int)x.MinRate) / 10)) * 10 - 10);
                        _HeartRateChartView.Max = (int)((Math.Ceiling((double)ordered.Max(x=>(int)x.MaxRate) / 10)) * 10 + 10);
                        _HeartRateChartView.Reload(returnYear.ToArray());                
                        break;
                    default:
                        // Any other period type charts the sorted readings as they are, with no
                        // padding, no gap entries and no labels set here, but with the same
                        // rounded axis range.
                        _HeartRateChartView.Min = (int)((Math.Ceiling((double)ordered.Min(x=>(int)x.MinRate) / 10)) * 10 - 10);
                        _HeartRateChartView.Max = (int)((Math.Ceiling((double)ordered.Max(x=>(int)x.MaxRate) / 10)) * 10 + 10);
                        _HeartRateChartView.Reload(ordered);  
                        break;
                }                                               
            }
            else
            {
                AddEmptyChart();
            }
        }
    }
}
