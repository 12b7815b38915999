/*
 * Shows a dashboard card with a headline figure, its difference value and a point chart for the
 * NativeDashboardViewModel's current period. The figures are steps, or calories or distance
 * derived from the step counts. The public Reload stores the view model and mode flags, fills the
 * labels and buttons, then calls ReloadStepsChart. ReloadStepsChart fetches the period's chart
 * data and lays it onto a fixed set of zero-valued slots. The previous and next buttons move the
 * view model's period and rerun Reload with the stored flags, so Reload must have run once before
 * any click. With no chart data, AddEmptyChart shows either a flat chart or a no-data message.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Microcharts;
using Microcharts.Droid;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;
using SkiaSharp;

namespace ValneRio.AndroidNative.UI.Views
{
    public class StepsCardView : LinearLayout
    {
        #region Members

        /// <summary>
        /// Set only by Reload. Every click handler and ReloadStepsChart dereference it, so it is
        /// null until the first Reload.
        /// </summary>
        NativeDashboardViewModel _ViewModel;

        CardView _StepsCardView;
        TextView _StepsTitleTextView;
        TextView _StepsValueTextView;
        TextView _StepsValueDifferenceTextView;
        ChartView _StepsChartView;
        TextView _NoDataChartTextView;
        LinearLayout _ChangeDateLinearLayout;
        FixedMaterialButton _PreviousButton;
        FixedMaterialButton _NextButton;
        TextView _CurrentPeriodTextView;
        FixedMaterialButton _AddStepsButton;
        FrameLayout _FrameChartView;
        LinearLayout _ViewStepsCardLayout;

        /// <summary>
        /// Remembered from the last Reload so the parameterless Reload can repeat it after a period
        /// change.
        /// </summary>
        bool _AllowChangeDate;
        bool _AllowAddSteps;

        /// <summary>
        /// Mode flags. When both are true, calories wins for the title, the value text, the add
        /// action and the chart scaling, while the add button's text checks distance first.
        /// </summary>
        bool _Calories;
        bool _Distance;

        #endregion

        #region Constructors

        public StepsCardView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public StepsCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public StepsCardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        #endregion

        #region Properties

        public FrameLayout FrameChartView => _FrameChartView;

        #endregion

        #region Custom

        void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            View view = Inflate(Context, Resource.Layout.StepsCardView, this);

            _ViewStepsCardLayout = FindViewById<LinearLayout>(Resource.Id.viewStepsCardLayout);
            _FrameChartView = FindViewById<FrameLayout>(Resource.Id.frameChartView);

            _NoDataChartTextView = FindViewById<TextView>(Resource.Id.noDataChartTextView);
            Style.StyleLabel(_NoDataChartTextView);
            _NoDataChartTextView.Text = Loc.GetString("steps_card_no_data");

            _StepsChartView = FindViewById<ChartView>(Resource.Id.stepsChartView);
            _StepsCardView = FindViewById<CardView>(Resource.Id.stepsCardView);
            _StepsCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
            _StepsTitleTextView = FindViewById<TextView>(Resource.Id.stepsTitleTextView);
            Style.StyleLabel_CardTitle(_StepsTitleTextView);
            // Any " >" in the localized title is removed before display; Reload does the same for
            // the calories and distance titles.
            _StepsTitleTextView.Text = Loc.GetString("steps_card_title").Replace(" >", "");
            _StepsValueTextView = FindViewById<TextView>(Resource.Id.stepsValueTextView);
            Style.StyleLabel_Heavy(_StepsValueTextView);
            _StepsValueDifferenceTextView = FindViewById<TextView>(Resource.Id.stepsValueDifferenceTextView);
            Style.StyleLabel_CardValueDifference(_StepsValueDifferenceTextView);

            _ChangeDateLinearLayout = FindViewById<LinearLayout>(Resource.Id.changeDateStepsCardLinearLayout);
            _CurrentPeriodTextView = FindViewById<TextView>(Resource.Id.currentPeriodStepsCardTextView);
            Style.StyleLabel(_CurrentPeriodTextView);

            _PreviousButton = FindViewById<FixedMaterialButton>(Resource.Id.previousStepsCardButton);
            Style.StyleButton_Invert(_PreviousButton, 0, 14);

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextStepsCardButton);
            Style.StyleButton_Invert(_NextButton, 0, 14);
            _PreviousButton.MultiTapDelay = 200;
            _NextButton.MultiTapDelay = 200;

            _AddStepsButton = FindViewById<FixedMaterialButton>(Resource.Id.addStepsButton);
            // Posted so the style runs once the button is laid out and its Height is real; half
            // that height is passed along.
            _AddStepsButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_AddStepsButton, _AddStepsButton.Height / 2);
            });
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Subscribing here and removing the same handlers on detach keeps one subscription per
            // button for each attach.
            _NextButton.Click += _NextButton_Click;
            _PreviousButton.Click += _PreviousButton_Click;
            _AddStepsButton.Click += _AddStepsButton_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _NextButton.Click -= _NextButton_Click;
            _PreviousButton.Click -= _PreviousButton_Click;
            _AddStepsButton.Click -= _AddStepsButton_Click;
        }

        /// <summary>
        /// Opens the add screen that matches the mode, starting from the current period's start
        /// date; calories is checked before distance.
        /// </summary>
        void _AddStepsButton_Click(object sender, EventArgs e)
        {
            if (_Calories)
            {
                NavigationService.Instance.ShowAddCalories(_ViewModel.CurrentPeriodDateFrom);
            }
            else if (_Distance)
            {
                NavigationService.Instance.ShowAddDistance(_ViewModel.CurrentPeriodDateFrom);
            }
            else
            {
                NavigationService.Instance.ShowAddSteps(_ViewModel.CurrentPeriodDateFrom);
            }
        }

        void _PreviousButton_Click(object sender, EventArgs e)
        {
            // The view model changes period first, then the full Reload repaints the navigation
            // labels, value texts and chart for the new period.
            _ViewModel.SetPeriodDate(_ViewModel.GetPreviousPeriodDate());

            Reload();
        }

        void _NextButton_Click(object sender, EventArgs e)
        {
            _ViewModel.SetPeriodDate(_ViewModel.GetNextPeriodDate());

            Reload();
        }

        void Reload()
        {
            // Replays the last public Reload call with the stored view model and flags.
            Reload(_ViewModel, _AllowChangeDate, _AllowAddSteps, _Calories, _Distance);
        }

        public void Reload(NativeDashboardViewModel viewModel,
                           bool allowChangeDate = false,
                           bool allowAddSteps = false,
                           bool calories = false,
                           bool distance = false)
        {
            // The fields are stored before any view is touched, because the chart code and the
            // click handlers read the fields, not these parameters. Date navigation and the add
            // button are hidden unless their flags are passed as true.
            _Calories = calories;
            _Distance = distance;

            _ViewModel = viewModel;
            _AllowChangeDate = allowChangeDate;
            _AllowAddSteps = allowAddSteps;

            if (allowChangeDate)
            {
                _ChangeDateLinearLayout.Visibility = ViewStates.Visible;

                var nextPeriodDate = _ViewModel.GetNextPeriodDate();
                // When the view model's next date equals the current start, there is no step
                // forward, and the button shows "--" instead of a date.
                if (nextPeriodDate == _ViewModel.CurrentPeriodDateFrom)
                {
                    _NextButton.Text = "--";
                }
                else if (nextPeriodDate == DateTime.Today && _ViewModel.CurrentPeriodDataType == PeriodDataType.Daily)
                {
                    // "Today" and "yesterday" replace the date only in daily mode. Weekly, monthly
                    // and yearly periods always print the date with PeriodDateFormat, even when it
                    // falls on today.
                    _NextButton.Text = Loc.GetString("misc_today");
                }
                else if (nextPeriodDate == DateTime.Today.AddDays(-1) && _ViewModel.CurrentPeriodDataType == PeriodDataType.Daily)
                {
                    _NextButton.Text = Loc.GetString("misc_yesterday");
                }
                else 
                {
                    _NextButton.Text = nextPeriodDate.ToString(_ViewModel.PeriodDateFormat);
                }

                // The previous button follows the same today/yesterday rule but has no "--" case.
                var previousPeriodDate = _ViewModel.GetPreviousPeriodDate();
                if (previousPeriodDate == DateTime.Today && _ViewModel.CurrentPeriodDataType == PeriodDataType.Daily)
                {
                    _PreviousButton.Text = Loc.GetString("misc_today");
                }
                else if (previousPeriodDate == DateTime.Today.AddDays(-1) && _ViewModel.CurrentPeriodDataType == PeriodDataType.Daily)
                {
                    _PreviousButton.Text = Loc.GetString("misc_yesterday");
                }
                else
                {
                    _PreviousButton.Text = previousPeriodDate.ToString(_ViewModel.PeriodDateFormat);
                }

                // The label between the buttons names the start of the current period by the same
                // rule.
                var currentPeriodDateFrom = _ViewModel.CurrentPeriodDateFrom;
                if (currentPeriodDateFrom == DateTime.Today && _ViewModel.CurrentPeriodDataType == PeriodDataType.Daily)
                {
                    _CurrentPeriodTextView.Text = Loc.GetString("misc_today");
                }
                else if (currentPeriodDateFrom == DateTime.Today.AddDays(-1) && _ViewModel.CurrentPeriodDataType == PeriodDataType.Daily)
                {
                    _CurrentPeriodTextView.Text = Loc.GetString("misc_yesterday");
                }
                else
                {
                    _CurrentPeriodTextView.Text = currentPeriodDateFrom.ToString(_ViewModel.PeriodDateFormat);
                }
            }
            else
            {
                _ChangeDateLinearLayout.Visibility = ViewStates.Gone;
            }

            if (allowAddSteps)
            {
                _AddStepsButton.Visibility = ViewStates.Visible;
                // With the add button shown, the chart's bottom margin becomes -20dp; without it,
                // 5dp. The parameters are reassigned so the new margin is applied.
                var layoutParams = (FrameLayout.LayoutParams)_StepsChartView.LayoutParameters;
                layoutParams.BottomMargin = -20.dpToPx();
                _StepsChartView.LayoutParameters = layoutParams;

                // The button text checks distance before calories.
                if (_Distance)
                {
                    _AddStepsButton.Text = Loc.GetString("distance_detail_add_distance_button");
                }
                else if (_Calories)
                {
                    _AddStepsButton.Text = Loc.GetString("calories_detail_add_calories_button");
                }
                else
                {
                    _AddStepsButton.Text = Loc.GetString("steps_detail_add_steps_button");
                }
            }
            else
            {
                _AddStepsButton.Visibility = ViewStates.Gone;
                var layoutParams = (FrameLayout.LayoutParams)_StepsChartView.LayoutParameters;
                layoutParams.BottomMargin = 5.dpToPx();
                _StepsChartView.LayoutParameters = layoutParams;

            }

            // A zero or positive difference uses the positive colour; only a negative one switches
            // it.
            var color = Style.COLOR_TEXT_POSITIVE;
            if (_ViewModel.DashboardPeriodData.StepsDifference < 0)
            {
                color = Style.COLOR_TEXT_NEGATIVE;
            }
            _StepsValueDifferenceTextView.SetTextColor(color);

            if (_Calories)
            {
                _StepsTitleTextView.Text = Loc.GetString("calories_title").Replace(" >", "");
                // Calories are steps times ENERGY_MULTIPLIER, printed with "0.#", so 12.0 shows as
                // "12" and 12.34 as "12.3". The difference gets the same conversion after the view
                // model's sign mark.
                _StepsValueTextView.Text = ((float)_ViewModel.DashboardPeriodData.CurrentPeriodData.Steps * HealthDataService.ENERGY_MULTIPLIER).ToString("0.#");
                _StepsValueDifferenceTextView.Text = _ViewModel.DashboardPeriodData.StepsDifferenceMark + ((float)_ViewModel.DashboardPeriodData.StepsDifference * HealthDataService.ENERGY_MULTIPLIER).ToString("0.#");
            }
            else if (_Distance)
            {
                _StepsTitleTextView.Text = Loc.GetString("distance_title").Replace(" >", "");
                // Distance is steps times STRIDE_FACTOR divided by 1000, printed with two
                // decimals. A ".00" is then dropped, so 3.00 shows as "3" while 3.50 stays "3.50".
                _StepsValueTextView.Text = String.Format("{0:0.00}", ((float)_ViewModel.DashboardPeriodData.CurrentPeriodData.Steps * HealthDataService.STRIDE_FACTOR / 1000)).Replace(".00", "");
                _StepsValueDifferenceTextView.Text = _ViewModel.DashboardPeriodData.StepsDifferenceMark + String.Format("{0:0.00}", ((float)_ViewModel.DashboardPeriodData.StepsDifference * HealthDataService.STRIDE_FACTOR / 1000)).Replace(".00", "");
            }
            else
            {
                // Plain steps use "n0": grouped thousands and no decimals, so 12345 shows as
                // "12,345" in an English culture.
                _StepsValueTextView.Text = string.Format("{0:n0}", _ViewModel.DashboardPeriodData.CurrentPeriodData.Steps);
                _StepsValueDifferenceTextView.Text = _ViewModel.DashboardPeriodData.StepsDifferenceMark + string.Format("{0:n0}", _ViewModel.DashboardPeriodData.StepsDifference);
            }

            // Passing null makes ReloadStepsChart fetch the current period's data itself.
            ReloadStepsChart(null);
        }

        void AddEmptyChart()
        {
            // Reached when there is no chart data. With date navigation on, a single zero entry is
            // drawn so the axis and slots still appear. Otherwise the chart is hidden and a
            // message is shown instead.
            if (_AllowChangeDate)
            {
                // force true bypasses the emptiness check in ReloadStepsChart, which would
                // otherwise send control straight back here.
                ReloadStepsChart(new ChartData[] 
                {
                    new ChartData() 
                    {
                        ChartDataType = ChartDataType.Steps,
                        StartDate = DateTime.MinValue,
                        Value = 0
                    }
                }, true);
            }
            else
            {
                _StepsChartView.Visibility = ViewStates.Gone;
                _NoDataChartTextView.Visibility = ViewStates.Visible;
                _NoDataChartTextView.Text = Loc.GetString("steps_card_no_data");

                // The sync check runs on a pool thread, so each change to the text view goes back
                // through the device service's main-thread invoke.
                System.Threading.Tasks.Task.Run(async () => 
                {
                    var dt1 = DateTime.Today;
                    var dt2 = await _ViewModel.GetLastSyncDateAsync();
                    // Both sides are midnight values, so the gap exceeds one day only when the
                    // last sync is two or more days back; a sync yesterday falls to the else
                    // branch.
                    if (dt1 - dt2.Date > TimeSpan.FromDays(1.0))
                    {
                        DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => 
                        {
                            _NoDataChartTextView.Text = Loc.GetString("steps_card_no_data_no_sync");
                        });
                    }
                    else
                    {
                        // With a recent sync, the text changes only when today's step sum from
                        // midnight to now is above zero; otherwise the generic no-data text stays.
                        var todaySynced = NativeRootViewModel.Instance.DashboardViewModel.GetDailyStepsSum(DateTime.Now.Date, DateTime.Now);
                        if (todaySynced > 0)
                        {
                            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => 
                            {
                                _NoDataChartTextView.Text = Loc.GetString("steps_card_no_data_no_sync_yet_current");
                            });
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Builds a new PointChart on each call. Slots are first filled with zero-valued
        /// placeholder entries for the period type. Each data item then replaces the slot its local
        /// start time maps to, and items whose index falls outside the slots are ignored. Empty
        /// data without force goes to AddEmptyChart.
        /// </summary>
        public void ReloadStepsChart(System.Collections.Generic.IEnumerable<ChartData> collection = null, bool force = false)
        {
            if (collection == null)
            {
                collection = _ViewModel.GetStepsChartData(_ViewModel.CurrentPeriodDateFrom, _ViewModel.CurrentPeriodDateTo);
            }

            if (collection.Any() || force)
            {
                _StepsChartView.Visibility = ViewStates.Visible;
                _NoDataChartTextView.Visibility = ViewStates.Gone;
                var entries = new System.Collections.Generic.List<Entry>();

                var first = collection.First();

                if (_ViewModel.CurrentPeriodDataType == PeriodDataType.Daily)
                {
                    // 25 hourly slots, 0 through 24; only even hours carry a placeholder label: 0,
                    // 2, … 24.
                    for (int i = 0; i < 25; i++)
                    {
                        entries.Add(new Entry(0)
                        {
                            Label = i % 2 == 0 ? i.ToString() : "",
                            Color = SKColor.Parse("#00bc98"),
                            TextColor = SKColor.Parse("#d9daea")
                        });
                    }
                }
                else if (_ViewModel.CurrentPeriodDataType == PeriodDataType.Weekly)
                {
                    string[] days = { 
                        Loc.GetString("misc_mon"),
                        Loc.GetString("misc_tue"),
                        Loc.GetString("misc_wed"),
                        Loc.GetString("misc_thu"),
                        Loc.GetString("misc_fri"),
                        Loc.GetString("misc_sat"),
                        Loc.GetString("misc_sun") };
                    // Monday-first order, matching the weekday index computed for data items
                    // below.
                    for (int i = 0; i < 7; i++)
                    {
                        entries.Add(new Entry(0)
                        {
                            Label = days[i],
                            Color = SKColor.Parse("#00bc98"),
                            TextColor = SKColor.Parse("#d9daea")
                        });
                    }
                }
                else if(_ViewModel.CurrentPeriodDataType == PeriodDataType.Monthly)
                {
                    // The month length comes from the month being shown.
                    var periodStart = _ViewModel.CurrentPeriodDateFrom;
                    var daysInMonth = DateTime.DaysInMonth(periodStart.Year, periodStart.Month);

                    // Slots for days 1 to daysInMonth; placeholders label odd days only: 1, 3, 5
                    // and so on.
                    for (int i = 1; i < daysInMonth + 1; i++)
                    {
                        entries.Add(new Entry(0)
                        {
                            Label = i % 2 == 0 ? "" : i.ToString(),
                            Color = SKColor.Parse("#00bc98"),
                            TextColor = SKColor.Parse("#d9daea")
                        });
                    }
                }
                else if (_ViewModel.CurrentPeriodDataType == PeriodDataType.Yearly)
                {
                    string[] months = {
                        Loc.GetString("misc_jan"),
                        Loc.GetString("misc_feb"),
                        Loc.GetString("misc_mar"),
                        Loc.GetString("misc_apr"),
                        Loc.GetString("misc_may"),
                        Loc.GetString("misc_jun"),
                        Loc.GetString("misc_jul"),
                        Loc.GetString("misc_aug"),
                        Loc.GetString("misc_sep"),
                        Loc.GetString("misc_oct"),
                        Loc.GetString("misc_nov"),
                        Loc.GetString("misc_dec") };
                    for (int i = 0; i < months.Count(); i++)
                    {
                        entries.Add(new Entry(0)
                        {
                            Label = months[i],
                            Color = SKColor.Parse("#00bc98"),
                            TextColor = SKColor.Parse("#d9daea")
                        });
                    }
                }

                foreach (var item in collection)
                {
                    var value = (float)item.Value;
                    if (_Calories)
                    {
                        value *= HealthDataService.ENERGY_MULTIPLIER;
                    }
                    else if (_Distance)
                    {
                        value = value * HealthDataService.STRIDE_FACTOR / 1000;
                    }

                    var entry = new Entry(value)
                    {
                        ValueLabel = "",
                        Color = SKColor.Parse("#00bc98"),
                        TextColor = SKColor.Parse("#d9daea")
                    };
                    // Start dates are treated as UTC and converted to device local time, so the
                    // slot a value lands in depends on the device's time zone.
                    var date = DateTime.SpecifyKind(item.StartDate, DateTimeKind.Utc);

                    switch (_ViewModel.CurrentPeriodDataType)
                    {
                        case PeriodDataType.Daily:
                            var hour = date.ToLocalTime().Hour;
                            // Even hours get a label from "HH" with leading zeros trimmed; for
                            // midnight, "00" trims to an empty label.
                            if (hour % 2 == 0)
                            {
                                entry.Label = date.ToLocalTime().ToString("HH").TrimStart(new char[] { '0' });
                            }
                            if (hour < entries.Count && hour >= 0)
                            {
                                entries[hour] = entry;
                            }
                            break;
                        case PeriodDataType.Weekly:
                            // DayOfWeek numbers Sunday as 0, so subtracting 1 gives Monday 0
                            // through Saturday 5 and Sunday -1, which is moved to 6.
                            var day = (int)date.ToLocalTime().DayOfWeek - 1;
                            // The data entry's label is the culture's abbreviated day name in
                            // upper case, replacing the placeholder label.
                            entry.Label = date.ToLocalTime().ToString("ddd").ToUpper();
                            if (day < 0)
                            {
                                day = 6;
                            }
                            if (day < entries.Count && day >= 0)
                            {
                                entries[day] = entry;
                            }
                            break;
                        case PeriodDataType.Monthly:
                            // The day of month becomes a zero-based index, and only odd days are
                            // labelled, matching the placeholder pattern.
                            var day2 = date.ToLocalTime().Day - 1;
                            if (date.ToLocalTime().Day % 2 != 0)
                            {
                                entry.Label = date.ToLocalTime().ToString("dd").TrimStart(new char[] { '0' });
                            }
                            if (day2 < entries.Count && day2 >= 0)
                            {
                                entries[day2] = entry;
                            }
                            break;
                        case PeriodDataType.Yearly:
                            // Only yearly entries show their value as a label, truncated to an
                            // integer.
                            entry.ValueLabel = ((int)value).ToString();
                            entry.Label = date.ToLocalTime().ToString("MMM").ToUpper();
                            var month = date.ToLocalTime().Month - 1;
                            if (month < entries.Count && month >= 0)
                            {
                                entries[month] = entry;
                            }
                            break;
                    }
                }

                // maxValue is the highest slot plus 100. topValue is a reference: 2000 for a day,
                // the registered steps goal for a week or month, and 30 times the goal for a year.
                // Both are in steps here and converted below, so the 100 margin is scaled too.
                float maxValue = 0;
                float topValue = 0;

                switch (_ViewModel.CurrentPeriodDataType)
                {
                    case PeriodDataType.Daily:
                        maxValue = entries.Max(x => x.Value) + 100;
                        topValue = 2000;
                        break;
                    case PeriodDataType.Weekly:
                        maxValue = entries.Max(x => x.Value) + 100;
                        topValue = ContextService.Instance.Registration.StepsGoal;
                        break;
                    case PeriodDataType.Monthly:
                        maxValue = entries.Max(x => x.Value) + 100;
                        topValue = ContextService.Instance.Registration.StepsGoal;
                        break;
                    case PeriodDataType.Yearly:
                        maxValue = entries.Max(x => x.Value) + 100;
                        topValue = ContextService.Instance.Registration.StepsGoal * 30;
                        break;
                }

                if (_Calories)
                {
                    topValue *= HealthDataService.ENERGY_MULTIPLIER;
                    maxValue *= HealthDataService.ENERGY_MULTIPLIER;
                }
                else if (_Distance)
                {
                    topValue = topValue * HealthDataService.STRIDE_FACTOR / 1000;
                    maxValue = maxValue * HealthDataService.STRIDE_FACTOR / 1000;
                }

                // When the data stays below the reference, topValue is pulled down to 2% above
                // maxValue. Daily example: a highest slot of 1000 gives maxValue 1100, which is
                // below 2000, so topValue = 1100 + 22 = 1122, and the rounding below gives 1130 -
                // 20 = 1110.
                if (maxValue < topValue)
                {
                    topValue = maxValue + (maxValue / 50);
                }

                // Outside distance mode this rounds up to a multiple of 10 and then subtracts 20;
                // 1020 becomes 1000. Distance values in km are kept as they are.
                topValue = _Distance ? topValue : (int)(Math.Ceiling(topValue / 10.0) * 10.0) - 20;

                // Label text size, point size and margin are given in dp and converted to pixels.
                var chart = new PointChart()
                {
                    Entries = entries,
                    LabelTextSize = 8.dpToPx(),
                    PointMode = PointMode.Circle,
                    PointSize = 4.dpToPx(),
                    Margin = 12.dpToPx(),
                    BackgroundColor = SKColor.Empty,
                    TopValue = topValue,
                    MaxValue = maxValue,
                };

                _StepsChartView.Chart = chart;
            }
            else
            {
                AddEmptyChart();
            }
        }

        #endregion
    }
}
