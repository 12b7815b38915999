/*
 * Shows a calories detail screen: a circular goal-progress view, a chart card, and a card
 * comparing calories for this week and this month against the week and month before. StartActivity
 * opens the screen with a shared-element transition from the dashboard card and its title.
 * OnCreate binds and styles the views and scales the progress view on tall screens. OnResume
 * subscribes the handlers and calls Reload, and OnPause removes them. Changing tabs sets the view
 * model's period, and the view model's PeriodChanged event leads back to Reload, which refreshes
 * every section from the same _ViewModel.
 */
using System;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Transitions;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Util;
using AndroidX.CardView.Widget;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Activities;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.UI.Views.Charts;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;

namespace ValneRio.AndroidNative.UI.Activities {
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class CaloriesDetailActivity : BaseActivity {
        /// <summary>
        /// Created in OnCreate and used as the single data source for every section; all period
        /// switching and sums go through it.
        /// </summary>
        private NativeDashboardViewModel _ViewModel;
        private Google.Android.Material.Tabs.TabLayout _TabLayout;
        private StepsProgressView _ProgressView;
        private StepsCardView _CaloriesCardView;
        private CardView _CardViewAverageInfo;
        private TextView _CaloriesAverageTextView;
        private TextView _CaloriesAverageValueTextView;
        private TextView _CaloriesAverageLastValueTextView;
        private TextView _CaloriesMonthAverageTextView;
        private TextView _CaloriesLastMonthAverageValueTextView;
        private TextView _CaloriesMonthAverageLastValueTextView;
        private LinearLayout _WeekAverageInfoLinearLayout;
        private LinearLayout _MonthAverageInfoLinearLayout;
        private View _AverageInfoSeparatorView;
        /// <summary>
        /// The month pair of bars shares one Max so their lengths compare the two months, and the
        /// week pair below does the same for weeks.
        /// </summary>
        private ProgressBar _ProgressMonthCalories;
        private ProgressBar _ProgressLastMonthCalories;
        private ProgressBar _ProgressCalories;
        private ProgressBar _ProgressLastCalories;

        /// <summary>
        /// The names "cardView" and "titleTextView" act as shared-element transition names, so they
        /// must match the transition names set on the matching views in the detail layout, or those
        /// views will not animate across screens.
        /// </summary>
        public static void StartActivity(CardView cardView, TextView titleTextView) {
            var activityIntent = new Intent(Application.Context, typeof(CaloriesDetailActivity));

            var cardViewPair  = new Pair(cardView, "cardView");
            var titlePair     = new Pair(titleTextView, "titleTextView");

            var options = ActivityOptionsCompat.MakeSceneTransitionAnimation(
                CrossCurrentActivity.Current.Activity, 
                cardViewPair, titlePair);

            CrossCurrentActivity.Current.Activity.StartActivity(activityIntent, options.ToBundle());
        }

        protected override global::ValneRio.AndroidNative.UI.Activities.ActivitySettings Initialize() => new ActivitySettings() {
            ThemeId = Resource.Style.AppTheme,
            ContentViewId = Resource.Layout.CaloriesDetailActivity,
            ActivityTitle = "",
            HideActionBar = false,
            HideBackButton = false,
            ShowCloseBackButton = true,
        };

        protected override void OnCreate(Bundle savedInstanceState) {
            _ViewModel = new NativeDashboardViewModel();

            // The fade is set up only when a current activity is known, because the excluded
            // layout is looked up in that activity's window. SharedElementsUseOverlay is set
            // either way, and all window settings here are applied before base.OnCreate runs.
            if (CrossCurrentActivity.Current.Activity != null) {
                var fade = new Fade();

                // Avoid issue with keyboard
                fade.ExcludeTarget(
                    CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById(Resource.Id.layout_main_constraint_layout),
                    true);
                fade.ExcludeTarget(global::Android.Resource.Id.StatusBarBackground, true);
                fade.ExcludeTarget(global::Android.Resource.Id.NavigationBarBackground, true);

                Window.EnterTransition = fade;
                Window.ExitTransition = fade;
            }
            Window.SharedElementsUseOverlay = true;

            base.OnCreate(savedInstanceState);

            _TabLayout = FindViewById<Google.Android.Material.Tabs.TabLayout>(Resource.Id.tabLayout);

            // The tab indexes 0 to 3 must match the positions handled in _TabLayout_TabSelected:
            // day, week, month, year.
            var tabDayCalories = _TabLayout.GetTabAt(0);
            tabDayCalories.SetText(Loc.GetString("misc_day_capital"));

            var tabWeekCalories = _TabLayout.GetTabAt(1);
            tabWeekCalories.SetText(Loc.GetString("misc_week_capital"));
            
            var tabMonthCalories = _TabLayout.GetTabAt(2);
            tabMonthCalories.SetText(Loc.GetString("misc_month_capital"));

            var tabYearCalories = _TabLayout.GetTabAt(3);
            tabYearCalories.SetText(Loc.GetString("misc_year_capital"));

            _ProgressView = FindViewById<StepsProgressView>(Resource.Id.progressView);
            _CaloriesCardView = FindViewById<StepsCardView>(Resource.Id.stepsCardView);

            // Screen height in dp is pixels divided by density. Above 800 dp the progress view is
            // resized to a square scaled from 180 dp, so for example a 960 dp screen gives 960 /
            // 800 * 180 = 216 dp per side. At 800 dp or below the layout's own size is kept.
            var height = (double)Resources.DisplayMetrics.HeightPixels / (double)Resources.DisplayMetrics.Density;
            if (height > 800) {

                var newHeight = (int)(height / 800 * 180);
                var progressParams = new LinearLayout.LayoutParams(newHeight.dpToPx(), newHeight.dpToPx()) 
                {
                    Gravity = GravityFlags.CenterHorizontal,
                    TopMargin = 0
                };
                _ProgressView.LayoutParameters = progressParams;
            }
            
            _CardViewAverageInfo = FindViewById<CardView>(Resource.Id.cardViewAverageInfo);
            _CardViewAverageInfo.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

            _CaloriesAverageTextView = FindViewById<TextView>(Resource.Id.caloriesAverageTextView);
            Style.StyleLabel_PageTitleSmall2(_CaloriesAverageTextView);

            _CaloriesAverageValueTextView = FindViewById<TextView>(Resource.Id.caloriesAverageValueTextView);
            Style.StyleLabel_CardValue(_CaloriesAverageValueTextView);

            _CaloriesAverageLastValueTextView = FindViewById<TextView>(Resource.Id.caloriesAverageLastValueTextView);
            Style.StyleLabel_Caption(_CaloriesAverageLastValueTextView);
            _CaloriesAverageLastValueTextView.Typeface = Style.DefaultFont;

            _CaloriesMonthAverageTextView = FindViewById<TextView>(Resource.Id.caloriesMonthAverageTextView);
            Style.StyleLabel_PageTitleSmall2(_CaloriesMonthAverageTextView);

            _CaloriesLastMonthAverageValueTextView = FindViewById<TextView>(Resource.Id.caloriesLasMonthtAverageValueTextView);
            Style.StyleLabel_CardValue(_CaloriesLastMonthAverageValueTextView);

            _CaloriesMonthAverageLastValueTextView = FindViewById<TextView>(Resource.Id.caloriesMonthAverageLastValueTextView);
            Style.StyleLabel_Caption(_CaloriesMonthAverageLastValueTextView);
            _CaloriesMonthAverageLastValueTextView.Typeface = Style.DefaultFont;

            _WeekAverageInfoLinearLayout = FindViewById<LinearLayout>(Resource.Id.weekAverageInfoLinearLayout);
            _MonthAverageInfoLinearLayout = FindViewById<LinearLayout>(Resource.Id.monthAverageInfoLinearLayout);
            
            _AverageInfoSeparatorView = FindViewById<View>(Resource.Id.averageInfoSeparatorView);
            
            _ProgressCalories = FindViewById<ProgressBar>(Resource.Id.progressCaloriesProgressBar);
            _ProgressLastCalories = FindViewById<ProgressBar>(Resource.Id.progressLastCaloriesProgressBar);
            _ProgressMonthCalories = FindViewById<ProgressBar>(Resource.Id.progressMonthCaloriesProgressBar);
            _ProgressLastMonthCalories = FindViewById<ProgressBar>(Resource.Id.progressLastMonthCaloriesProgressBar);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        protected override void OnResume() {
            base.OnResume();

            // Each subscription here is matched by an unsubscription in OnPause, so repeated
            // resume and pause cycles never stack duplicate handlers. LayoutChange is attached
            // again on every resume, which lets the card's slide-in play after each resume.
            _CardViewAverageInfo.LayoutChange += _CardViewAverageInfo_LayoutChange;

            _TabLayout.TabSelected += _TabLayout_TabSelected;
            _ViewModel.PeriodChanged += _ViewModel_CurrentPeriodChanged;

            // Reload runs on every resume, so the data is fresh whenever the screen comes back
            // into view.
            Reload();

            HideKeyboard();
        }

        protected override void OnPause() {
            base.OnPause();

            _CardViewAverageInfo.LayoutChange -= _CardViewAverageInfo_LayoutChange;

            _TabLayout.TabSelected -= _TabLayout_TabSelected;
            _ViewModel.PeriodChanged -= _ViewModel_CurrentPeriodChanged;
        }

        public override void OnBackPressed() {
            // The shared-element return transition starts first. The card then slides its top
            // margin from its current value down to 250 dp and fades from full to 0.2 opacity over
            // 400 ms while the screen closes.
            SupportFinishAfterTransition();

            var layoutParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;

            var valueAnimator = ValueAnimator.OfInt(layoutParams.TopMargin, 250.dpToPx());
            valueAnimator.SetInterpolator(new LinearInterpolator());
            valueAnimator.RepeatCount = 0;
            valueAnimator.SetDuration(400);
            // Each animation frame reassigns LayoutParameters with the new top margin so the card
            // is laid out again at that offset.
            valueAnimator.Update += (sender, e) => {
                var val = (int)e.Animation.AnimatedValue;
                RunOnUiThread(() => {
                    var cardParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;
                    cardParams.TopMargin = val;
                    _CardViewAverageInfo.LayoutParameters = cardParams;
                });
            };
            valueAnimator.Start();

            var outAnimation = new AlphaAnimation(1f, 0.2f);
            outAnimation.Duration = 400;
            // FillAfter keeps the card at 0.2 opacity once the fade ends, instead of snapping back
            // to full.
            outAnimation.FillAfter = true;
            _CardViewAverageInfo.StartAnimation(outAnimation);

            base.OnBackPressed();
        }

        private void _CardViewAverageInfo_LayoutChange(object sender, View.LayoutChangeEventArgs e) {
            // The handler detaches itself on its first call, so later layout passes, including
            // those caused by its own margin changes, do not restart the animation.
            _CardViewAverageInfo.LayoutChange -= _CardViewAverageInfo_LayoutChange;
            var layoutParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;

            // The card slides from the top margin its layout gives it up to 5 dp over 600 ms while
            // fading in from 0.2 to full opacity; this mirrors the exit animation in
            // OnBackPressed.
            var valueAnimator = ValueAnimator.OfInt(layoutParams.TopMargin, 5.dpToPx());
            valueAnimator.SetInterpolator(new LinearInterpolator());
            valueAnimator.RepeatCount = 0;
            valueAnimator.SetDuration(600);
            valueAnimator.Update += (animationSender, args) => {
                var val = (int)args.Animation.AnimatedValue;
                RunOnUiThread(() => {
                    var cardParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;
                    cardParams.TopMargin = val;
                    _CardViewAverageInfo.LayoutParameters = cardParams;
                });
            };
            valueAnimator.Start();

            var inAnimation = new AlphaAnimation(0.2f, 1f);
            inAnimation.Duration = 600;
            inAnimation.FillAfter = true;
            _CardViewAverageInfo.StartAnimation(inAnimation);
        }

        private class LAnimation : Animation {
            public View View;

            protected override void ApplyTransformation(float interpolatedTime, Transformation t) {
                var layoutParams = (LinearLayout.LayoutParams)View.LayoutParameters;
                layoutParams.TopMargin = 205.dpToPx() - (int)(205.dpToPx() * interpolatedTime);
                View.LayoutParameters = layoutParams;
            }
        }

        /// <summary>
        /// Refreshes every section whenever the view model reports a new period, which is how a tab
        /// change ends up reloading the screen.
        /// </summary>
        private void _ViewModel_CurrentPeriodChanged() {
            Reload();
        }

        /// <summary>
        /// The handler only changes the view model's period. It does not call Reload itself.
        /// Positions outside 0 to 3 leave the period unchanged.
        /// </summary>
        private void _TabLayout_TabSelected(object sender, Google.Android.Material.Tabs.TabLayout.TabSelectedEventArgs e) {
            switch (e.Tab.Position) {
                case 0:
                    _ViewModel.CurrentPeriodDataType = PeriodDataType.Day;
                    break;
                case 1:
                    _ViewModel.CurrentPeriodDataType = PeriodDataType.Week;
                    break;
                case 2:
                    _ViewModel.CurrentPeriodDataType = PeriodDataType.Month;
                    break;
                case 3:
                    _ViewModel.CurrentPeriodDataType = PeriodDataType.Year;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The view model must reload before anything reads from it. The progress view shows
        /// TotalGoalProgress both as the "N%" label and as the value on a fixed 0 to 100 range.
        /// </summary>
        public void Reload() {
            _ViewModel.Reload();

            _ProgressView.Reload($"{_ViewModel.TotalGoalProgress}%", "", 0, 100, _ViewModel.TotalGoalProgress);

            _CaloriesCardView.Reload(_ViewModel, true, false, true, false);

            ReloadWeekReport();
            ReloadMonthReport();

            // This check must come after both report methods, because each one sets its own
            // section's visibility. The separator shows only when both the week and month sections
            // are visible.
            if (_MonthAverageInfoLinearLayout.Visibility == ViewStates.Visible && _WeekAverageInfoLinearLayout.Visibility == ViewStates.Visible) {
                _AverageInfoSeparatorView.Visibility = ViewStates.Visible;
            } else {
                _AverageInfoSeparatorView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The current range runs from the first to the last date that UpTo returns for now. The
        /// comparison range is that same span shifted back 7 days. Sums come from GetStepsSum and
        /// are turned into calories by ENERGY_MULTIPLIER.
        /// </summary>
        private void ReloadWeekReport() {
            var enumerable = _ViewModel.UpTo(DateTime.Now);

            var date1 = enumerable.First();
            var date2 = enumerable.Last();

            var date1m = date1.AddDays(-7);
            var date2m = date2.AddDays(-7);

            var value = _ViewModel.GetStepsSum(date1, date2) * HealthDataService.ENERGY_MULTIPLIER;
            var valueLast = _ViewModel.GetStepsSum(date1m, date2m) * HealthDataService.ENERGY_MULTIPLIER;

            // With no calories in either week the whole week section is hidden and nothing else is
            // updated, so its labels and bars keep whatever they showed before.
            if (value == 0 && valueLast == 0) {
                _WeekAverageInfoLinearLayout.Visibility = ViewStates.Gone;
                return;
            } else {
                _WeekAverageInfoLinearLayout.Visibility = ViewStates.Visible;
            }

            // Both bars use the larger of the two totals as Max, so the larger week fills its bar.
            // For example, 2000 this week against 1000 last week gives a full bar and a half bar.
            _ProgressCalories.Max = (int)Math.Max(value, valueLast);
            _ProgressLastCalories.Max = (int)Math.Max(value, valueLast);

            _ProgressCalories.Progress = (int)value;
            _ProgressLastCalories.Progress = (int)valueLast;

            // When only one week has data, no percentage can be worked out, so the no-data text is
            // shown, but the bars and raw values are still filled in. The zero check also comes
            // before any division by valueLast.
            if (value == 0 || valueLast == 0) {
                _CaloriesAverageTextView.Text = Loc.GetString("calories_detail_no_data");
            } else if (value > valueLast) {
                // The increase is the ratio as a percentage minus 100. For example, 2000 against
                // 1000 gives 2000 / 1000 * 100 - 100 = 100, shown as "100" by the "0.#" format.
                // Differences under 0.1 count as almost the same.
                var diff = value / valueLast * 100 - 100;
                if (diff >= 0.1) {
                    _CaloriesAverageTextView.Text = String.Format(Loc.GetString("calories_detail_week_average_more"), diff.ToString("0.#"));
                } else {
                    _CaloriesAverageTextView.Text = Loc.GetString("calories_detail_week_average_almost_the_same");
                }
            } else if (value < valueLast) {
                // The decrease is 100 minus this week's total as a percentage of last week's,
                // formatted and thresholded the same way as the increase.
                var diff = 100 - value / valueLast * 100;
                if (diff >= 0.1) {
                    _CaloriesAverageTextView.Text = String.Format(Loc.GetString("calories_detail_week_average_less"), diff.ToString("0.#"));
                } else {
                    _CaloriesAverageTextView.Text = Loc.GetString("calories_detail_week_average_almost_the_same");
                }
            } else {
                _CaloriesAverageTextView.Text = Loc.GetString("calories_detail_week_average_equal");
            }
            // The raw totals are cast to int for display, which drops any fractional part.
            _CaloriesAverageValueTextView.Text = ((int)value).ToString();
            _CaloriesAverageLastValueTextView.Text = ((int)valueLast).ToString();
        }

        /// <summary>
        /// The current range runs from the first of this month to the first of next month, and the
        /// comparison range is shifted back one month. For example, on March 15 this compares March
        /// 1 to April 1 against February 1 to March 1. The rules for visibility, bars and
        /// percentages are the same as in ReloadWeekReport.
        /// </summary>
        private void ReloadMonthReport() {
            var enumerable = _ViewModel.UpTo(DateTime.Now);

            var date1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var date2 = date1.AddMonths(1);

            var date1m = date1.AddMonths(-1);
            var date2m = date2.AddMonths(-1);

            var value = _ViewModel.GetStepsSum(date1, date2) * HealthDataService.ENERGY_MULTIPLIER;
            var valueLast = _ViewModel.GetStepsSum(date1m, date2m) * HealthDataService.ENERGY_MULTIPLIER;

            // With no calories in either month the month section is hidden, and this also takes
            // the separator away in Reload.
            if (value == 0 && valueLast == 0) {
                _MonthAverageInfoLinearLayout.Visibility = ViewStates.Gone;
                return;
            } else {
                _MonthAverageInfoLinearLayout.Visibility = ViewStates.Visible;
            }

            _ProgressMonthCalories.Max = (int)Math.Max(value, valueLast);
            _ProgressLastMonthCalories.Max = (int)Math.Max(value, valueLast);

            _ProgressMonthCalories.Progress = (int)value;
            _ProgressLastMonthCalories.Progress = (int)valueLast;

            // As with weeks, when either month is zero the no-data text is shown and no division
            // is made; the more, less and equal cases follow below.
            if (value == 0 || valueLast == 0) {
                _CaloriesMonthAverageTextView.Text = Loc.GetString("calories_detail_no_data");
            } else if (value > valueLast) {
                var diff = value / valueLast * 100 - 100;
                if (diff >= 0.1) {
                    _CaloriesMonthAverageTextView.Text = String.Format(Loc.GetString("calories_detail_month_average_more"), diff.ToString("0.#"));
                } else {
                    _CaloriesMonthAverageTextView.Text = Loc.GetString("calories_detail_month_average_almost_the_same");
                }
            } else if (value < valueLast) {
                var diff = 100 - value / valueLast * 100;
                if (diff >= 0.1) {
                    _CaloriesMonthAverageTextView.Text = String.Format(Loc.GetString("calories_detail_month_average_less"), diff.ToString("0.#"));
                } else {
                    _CaloriesMonthAverageTextView.Text = Loc.GetString("calories_detail_month_average_almost_the_same");
                }
            } else {
                _CaloriesMonthAverageTextView.Text = Loc.GetString("calories_detail_month_average_equal");
            }
            // The current month's total goes into the field named for the last month and the
            // previous month's into the "last value" caption, following the view names as they
            // are.
            _CaloriesLastMonthAverageValueTextView.Text = ((int)value).ToString();
            _CaloriesMonthAverageLastValueTextView.Text = ((int)valueLast).ToString();
        }
    }
}
