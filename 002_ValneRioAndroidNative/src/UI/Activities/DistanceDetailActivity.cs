/*
 * Shows distance details for a selectable period, worked out from step data held by a
 * NativeDashboardViewModel. StartActivity opens it with a shared-element transition from a card
 * view and a title on the calling screen. Each resume attaches the tab, period and layout handlers
 * and calls Reload, which refreshes the view model, the goal progress view and the distance card,
 * then fills the week and month comparison rows from step sums scaled by STRIDE_FACTOR. The
 * average-info card moves up and fades in on its first layout change after a resume, and moves
 * down and fades out when back is pressed.
 */
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Util;
using Google.Android.Material.Tabs;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustResize)]
    public class DistanceDetailActivity : BaseActivity
    {
        /// <summary>
        /// Created in OnCreate; every figure on this screen is read from it after its Reload.
        /// </summary>
        NativeDashboardViewModel _ViewModel;
        TabLayout _TabLayout;
        StepsProgressView _ProgressView;
        StepsCardView _DistanceCardView;
        AndroidX.CardView.Widget.CardView _CardViewAverageInfo;
        TextView _DistanceAverageTextView;
        TextView _DistanceAverageValueTextView;
        TextView _DistanceAverageLastValueTextView;
        TextView _DistanceMonthAverageTextView;
        TextView _DistanceLastMonthAverageValueTextView;
        TextView _DistanceMonthAverageLastValueTextView;
        LinearLayout _WeekAverageInfoLinearLayout;
        LinearLayout _MonthAverageInfoLinearLayout;
        View _AverageInfoSeparatorView;
        ProgressBar _ProgressMonthDistance;
        ProgressBar _ProgressLastMonthDistance;
        ProgressBar _ProgressDistance;
        ProgressBar _ProgressLastDistance;


        #region StartActivity
        public static void StartActivity(AndroidX.CardView.Widget.CardView cardView, TextView titleTextView) // cannot use name "Start" because of interface!!
        {
            Intent intent = new Intent(Application.Context, typeof(DistanceDetailActivity));
            // Each view is paired with a transition name. The started screen animates from these
            // views to its own views that carry the same names.
            Pair[] pairs = { new Pair(cardView, "cardView"), new Pair(titleTextView, "titleTextView") };
            ActivityOptionsCompat options = ActivityOptionsCompat
                .MakeSceneTransitionAnimation((Activity)CrossCurrentActivity.Current.Activity, pairs);
            CrossCurrentActivity.Current.Activity.StartActivity(intent, options.ToBundle());
        }
        #endregion StartActivity

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings()
            {
                ThemeId = Resource.Style.MyMaterialTheme,
                ContentViewId = Resource.Layout.layout_start_distance_detail,
                ActivityTitle = "",
                HideActionBar = false,
                HideBackButton = false,
                ShowCloseBackButton = true
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _ViewModel = new NativeDashboardViewModel();

            if (CrossCurrentActivity.Current.Activity != null)
            {
                var fade = new Fade();
                // The fade excludes the notification content view, the status bar background and
                // the navigation bar background, so these do not fade during the activity
                // transition.
                fade.ExcludeTarget(CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById(Resource.Id.status_bar_latest_event_content), true);
                fade.ExcludeTarget(Android.Resource.Id.StatusBarBackground, true);
                fade.ExcludeTarget(Android.Resource.Id.NavigationBarBackground, true);
                Window.EnterTransition = fade;
                Window.ExitTransition = fade;
            }

            // Shared elements are drawn in the window overlay while they move, so they stay
            // visible above the other content during the transition.
            Window.SharedElementsUseOverlay = true;
            base.OnCreate(savedInstanceState);

            _TabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);
            // GetTabAt returns null when the layout has fewer tabs, so the layout needs at least
            // four tabs in day, week, month, year order, the order _TabLayout_TabSelected relies
            // on.
            var tabDay = _TabLayout.GetTabAt(0);
            tabDay.SetText(Utils.Loc.GetString("misc_day_capital"));
            var tabWeek = _TabLayout.GetTabAt(1);
            tabWeek.SetText(Utils.Loc.GetString("misc_week_capital"));
            var tabMonth = _TabLayout.GetTabAt(2);
            tabMonth.SetText(Utils.Loc.GetString("misc_month_capital"));
            var tabYear = _TabLayout.GetTabAt(3);
            tabYear.SetText(Utils.Loc.GetString("misc_year_capital"));

            _ProgressView = FindViewById<StepsProgressView>(Resource.Id.progressView);
            _DistanceCardView = FindViewById<StepsCardView>(Resource.Id.distanceCardView);

            // Screen height is converted from pixels to dp. Above 800 dp, the progress view
            // becomes a square of height / 800 * 180 dp. For example, 960 dp gives 1.2 * 180 = 216
            // dp. At or below 800 dp, the size set in the layout is kept.
            double height = (double)Resources.DisplayMetrics.HeightPixels / (double)Resources.DisplayMetrics.Density;
            if (height > 800)
            {
                height /= 800;
                height *= 180;
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(((int)height).dpToPx(), ((int)height).dpToPx());
                layoutParams.Gravity = GravityFlags.CenterHorizontal;
                layoutParams.TopMargin = 0;
                _ProgressView.LayoutParameters = layoutParams;
            }

            _CardViewAverageInfo = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.cardViewAverageInfo);
            _CardViewAverageInfo.CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

            _DistanceAverageTextView = FindViewById<TextView>(Resource.Id.distanceAverageTextView);
            Style.StyleLabel_PageTitleSmall2(_DistanceAverageTextView);

            _DistanceAverageValueTextView = FindViewById<TextView>(Resource.Id.distanceAverageValueTextView);
            Style.StyleLabel_CardValue(_DistanceAverageValueTextView);

            _DistanceAverageLastValueTextView = FindViewById<TextView>(Resource.Id.distanceAverageLastValueTextView);
            Style.StyleLabel_Caption(_DistanceAverageLastValueTextView);
            _DistanceAverageLastValueTextView.Typeface = Style.DefaultFont;

            _DistanceMonthAverageTextView = FindViewById<TextView>(Resource.Id.distanceMonthAverageTextView);
            Style.StyleLabel_PageTitleSmall2(_DistanceMonthAverageTextView);

            _DistanceLastMonthAverageValueTextView = FindViewById<TextView>(Resource.Id.distanceLastMonthAverageValueTextView);
            Style.StyleLabel_CardValue(_DistanceLastMonthAverageValueTextView);

            _DistanceMonthAverageLastValueTextView = FindViewById<TextView>(Resource.Id.distanceMonthAverageLastValueTextView);
            Style.StyleLabel_Caption(_DistanceMonthAverageLastValueTextView);
            _DistanceMonthAverageLastValueTextView.Typeface = Style.DefaultFont;

            _WeekAverageInfoLinearLayout = FindViewById<LinearLayout>(Resource.Id.weekAverageInfoLinearLayout);
            _MonthAverageInfoLinearLayout = FindViewById<LinearLayout>(Resource.Id.monthAverageInfoLinearLayout);
            _AverageInfoSeparatorView = FindViewById<View>(Resource.Id.averageInfoSeparatorView);
            _ProgressDistance = FindViewById<ProgressBar>(Resource.Id.progressDistance);
            _ProgressLastDistance = FindViewById<ProgressBar>(Resource.Id.progressLastDistance);
            _ProgressMonthDistance = FindViewById<ProgressBar>(Resource.Id.progressMonthDistance);
            _ProgressLastMonthDistance = FindViewById<ProgressBar>(Resource.Id.progressLastMonthDistance);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // LayoutChange is attached on every resume, and its handler removes itself after the
            // first layout change, so the card's entry animation plays once after each resume.
            _CardViewAverageInfo.LayoutChange += _CardViewAverageInfo_LayoutChange;
            _TabLayout.TabSelected += _TabLayout_TabSelected;
            _ViewModel.PeriodChanged += _ViewModel_CurrentPeriodChanged;
            // Reloading on each resume refreshes the figures when the screen returns from another
            // activity.
            Reload();
            HideKeyboard();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _CardViewAverageInfo.LayoutChange -= _CardViewAverageInfo_LayoutChange;
            _TabLayout.TabSelected -= _TabLayout_TabSelected;
            _ViewModel.PeriodChanged -= _ViewModel_CurrentPeriodChanged;
        }

        public override void OnBackPressed()
        {
            // The exit animation moves the card's top margin from its current value to 250 dp and
            // fades it to 20% alpha over 400 ms, the reverse of the entry animation.
            this.SupportFinishAfterTransition();
            LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;
            var animator = ValueAnimator.OfInt(layoutParams.TopMargin, 250.dpToPx());
            animator.SetInterpolator(new Android.Views.Animations.LinearInterpolator());
            animator.RepeatCount = 0;
            animator.SetDuration(400);
            animator.Update += (sender, e) =>
            {
                // The animator runs from the raw TopMargin (in pixels) to 250 converted to pixels.
                // Each value is applied as is, because both ends are already in pixels.
                var animatorValue = (int)e.Animation.AnimatedValue;
                RunOnUiThread(() =>
                {
                    LinearLayout.LayoutParams layoutParams2 = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;
                    layoutParams2.TopMargin = animatorValue;
                    _CardViewAverageInfo.LayoutParameters = layoutParams2;
                });
            };
            animator.Start();

            Android.Views.Animations.AlphaAnimation alphaAnimation = new Android.Views.Animations.AlphaAnimation(1.0f, 0.2f);
            alphaAnimation.Duration = 400;
            alphaAnimation.FillAfter = true;
            _CardViewAverageInfo.StartAnimation(alphaAnimation);
            base.OnBackPressed();
        }



        private void _CardViewAverageInfo_LayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            // The handler removes itself at once because every margin change below causes another
            // layout pass. If it stayed attached, each animation frame would raise LayoutChange
            // again and restart the animation.
            _CardViewAverageInfo.LayoutChange -= _CardViewAverageInfo_LayoutChange;
            LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;
            // The top margin moves linearly from its laid-out value to 5 dp over 600 ms while the
            // card fades from 20% to full alpha, so the card moves up into place.
            var animator = ValueAnimator.OfInt(layoutParams.TopMargin, 5.dpToPx());
            animator.SetInterpolator(new Android.Views.Animations.LinearInterpolator());
            animator.RepeatCount = 0;
            animator.SetDuration(600);
            animator.Update += (_sender, _e) =>
            {
                var animatorValue = (int)_e.Animation.AnimatedValue;
                // Layout parameters are changed on the UI thread and assigned back to the card, so
                // each frame triggers a new layout with the new margin.
                RunOnUiThread(() =>
                {
                    LinearLayout.LayoutParams _layoutParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;
                    _layoutParams.TopMargin = animatorValue;
                    _CardViewAverageInfo.LayoutParameters = _layoutParams;
                });
            };
            animator.Start();

            Android.Views.Animations.AlphaAnimation alphaAnimation = new Android.Views.Animations.AlphaAnimation(0.2f, 1.0f);
            alphaAnimation.Duration = 600;
            alphaAnimation.FillAfter = true;
            _CardViewAverageInfo.StartAnimation(alphaAnimation);
        }


        /// <summary>
        /// Animates a view's top margin from 205 dp down to zero. The margin is 205dp - 205dp * t,
        /// so t = 0 gives 205 dp, t = 0.5 gives about 102 dp and t = 1 gives 0.
        /// </summary>
        private class LAnimation : Android.Views.Animations.Animation
        {
            public View View;
            protected override void ApplyTransformation(float interpolatedTime, Android.Views.Animations.Transformation t)
            {
                LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)View.LayoutParameters;
                layoutParams.TopMargin = 205.dpToPx() - (int)(205.dpToPx() * interpolatedTime);
                View.LayoutParameters = layoutParams;
            }
        }


        /// <summary>
        /// Raised by the view model when its period changes, so the screen is redrawn for the new
        /// period.
        /// </summary>
        private void _ViewModel_CurrentPeriodChanged()
        {
            Reload();
        }

        private void _TabLayout_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            // Tab positions 0 to 3 select the day, week, month and year periods; any other
            // position leaves the period unchanged.
            switch (e.Tab.Position)
            {
                case 0:
                    _ViewModel.CurrentPeriodDataType = PeriodDataType.PeriodDataDay;
                    break;
                case 1:
                    _ViewModel.CurrentPeriodDataType = PeriodDataType.PeriodDataWeek;
                    break;
                case 2:
                    _ViewModel.CurrentPeriodDataType = PeriodDataType.PeriodDataMonth;
                    break;
                case 3:
                    _ViewModel.CurrentPeriodDataType = PeriodDataType.PeriodDataYear;
                    break;
            }
        }

        public void Reload()
        {
            _ViewModel.Reload();
            // The text shows the goal progress as a percentage, and the progress view's range is
            // fixed at 0 to 100.
            _ProgressView.Reload($"{_ViewModel.TotalGoalProgress}%", "", 0, 100d, _ViewModel.TotalGoalProgress);

            _DistanceCardView.Reload(_ViewModel, true, true, false, true);

            ReloadWeekReport();
            ReloadMonthReport();
            // The separator shows only when both the week and the month rows are visible, so it
            // never appears at the edge of a single row.
            if (_MonthAverageInfoLinearLayout.Visibility == ViewStates.Visible && _WeekAverageInfoLinearLayout.Visibility == ViewStates.Visible)
            {
                _AverageInfoSeparatorView.Visibility = ViewStates.Visible;
            }
            else
            {
                _AverageInfoSeparatorView.Visibility = ViewStates.Gone;
            }
        }

        private void ReloadWeekReport()
        {
            // The current period runs from the first to the last date the view model returns up to
            // now. The comparison range is the same span moved seven days back.
            IEnumerable<DateTime> dates = _ViewModel.UpTo(DateTime.Now);
            DateTime from = dates.First();
            DateTime to = dates.Last();
            DateTime fromAverage = from.AddDays(-7);
            DateTime toAverage = to.AddDays(-7);
            // Step sums are multiplied by STRIDE_FACTOR to give distances, the inverse of the
            // conversion AddDistanceActivity uses when recording.
            float sum = _ViewModel.GetStepsSum(from, to) * HealthDataService.STRIDE_FACTOR;
            float sumAverage = _ViewModel.GetStepsSum(fromAverage, toAverage) * HealthDataService.STRIDE_FACTOR;

            // When both sums are zero there is nothing to compare, so the whole week row is
            // hidden.
            if (sum == 0 && sumAverage == 0)
            {
                _WeekAverageInfoLinearLayout.Visibility = ViewStates.Gone;
                return;
            }
            _WeekAverageInfoLinearLayout.Visibility = ViewStates.Visible;

            // Both bars share the larger sum as their maximum, so the bigger value fills its bar
            // and the other bar shows its size relative to it.
            _ProgressDistance.Max = (int)Math.Max(sum, sumAverage);
            _ProgressLastDistance.Max = (int)Math.Max(sum, sumAverage);
            _ProgressDistance.Progress = (int)sum;
            _ProgressLastDistance.Progress = (int)sumAverage;


            // When only one side is zero, no percentage can be given, so a no-data text is shown,
            // though both values below are still filled in.
            if (sum == 0 || sumAverage == 0)
            {
                _DistanceAverageTextView.Text = Utils.Loc.GetString("distance_detail_no_data");
            }
            else if (sum > sumAverage)
            {
                // Gives the increase over the earlier sum. For example, 120 against 100 gives 120
                // / 100 * 100 - 100 = 20, shown as "20". Differences under 0.1% count as almost
                // the same.
                float percents = sum / sumAverage * 100 - 100;
                if (percents >= 0.1f)
                {
                    _DistanceAverageTextView.Text = string.Format(Utils.Loc.GetString("distance_detail_week_average_more"), percents.ToString("0.#"));
                }
                else
                {
                    _DistanceAverageTextView.Text = Utils.Loc.GetString("distance_detail_week_average_almost_the_same");
                }
            }
            else if (sum < sumAverage)
            {
                // Gives the decrease from the earlier sum. For example, 80 against 100 gives 100 -
                // 80 / 100 * 100 = 20.
                float percents = (100 - sum / sumAverage * 100);
                if (percents >= 0.1f)
                {
                    _DistanceAverageTextView.Text = string.Format(Utils.Loc.GetString("distance_detail_week_average_less"), percents.ToString("0.#"));
                }
                else
                {
                    _DistanceAverageTextView.Text = Utils.Loc.GetString("distance_detail_week_average_almost_the_same");
                }
            }
            else
            {
                // Reached only when the two float sums are exactly equal.
                _DistanceAverageTextView.Text = Utils.Loc.GetString("distance_detail_week_average_equal");
            }

            // Both distances are shown truncated to whole numbers.
            _DistanceAverageValueTextView.Text = ((int)(sum)).ToString();
            _DistanceAverageLastValueTextView.Text = ((int)(sumAverage)).ToString();
        }

        private void ReloadMonthReport()
        {
            IEnumerable<DateTime> dates = _ViewModel.UpTo(DateTime.Now);
            // The current range runs from the first day of this month to the first day of next
            // month. The comparison range is the whole previous month, found by moving both ends
            // back one month.
            DateTime from = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            DateTime to = from.AddMonths(1);
            DateTime fromAverage = from.AddMonths(-1);
            DateTime toAverage = to.AddMonths(-1);
            float sum = _ViewModel.GetStepsSum(from, to) * HealthDataService.STRIDE_FACTOR;
            float sumAverage = _ViewModel.GetStepsSum(fromAverage, toAverage) * HealthDataService.STRIDE_FACTOR;

            // As in the week report, the month row is hidden when both sums are zero. The
            // percentages below use the same formulas and the same 0.1% threshold.
            if (sum == 0 && sumAverage == 0)
            {
                _MonthAverageInfoLinearLayout.Visibility = ViewStates.Gone;
                return;
            }
            _MonthAverageInfoLinearLayout.Visibility = ViewStates.Visible;

            _ProgressMonthDistance.Max = (int)Math.Max(sum, sumAverage);
            _ProgressLastMonthDistance.Max = (int)Math.Max(sum, sumAverage);
            _ProgressMonthDistance.Progress = (int)sum;
            _ProgressLastMonthDistance.Progress = (int)sumAverage;

            if (sum == 0 || sumAverage == 0)
            {
                _DistanceMonthAverageTextView.Text = Utils.Loc.GetString("distance_detail_no_data");
            }
            else if (sum > sumAverage)
            {
                float percents = (sum / sumAverage * 100 - 100);
                if (percents >= 0.1f)
                {
                    _DistanceMonthAverageTextView.Text = string.Format(Utils.Loc.GetString("distance_detail_month_average_more"), percents.ToString("0.#"));
                }
                else
                {
                    _DistanceMonthAverageTextView.Text = Utils.Loc.GetString("distance_detail_month_average_almost_the_same");
                }
            }
            else if (sum < sumAverage)
            {
                float percents = (100 - sum / sumAverage * 100);
                if (percents >= 0.1f)
                {
                    _DistanceMonthAverageTextView.Text = string.Format(Utils.Loc.GetString("distance_detail_month_average_less"), percents.ToString("0.#"));
                }
                else
                {
                    _DistanceMonthAverageTextView.Text = Utils.Loc.GetString("distance_detail_month_average_almost_the_same");
                }
            }
            else
            {
                _DistanceMonthAverageTextView.Text = Utils.Loc.GetString("distance_detail_month_average_equal");
            }

            _DistanceLastMonthAverageValueTextView.Text = ((int)(sum)).ToString();
            _DistanceMonthAverageLastValueTextView.Text = ((int)(sumAverage)).ToString();
        }
    }
}
