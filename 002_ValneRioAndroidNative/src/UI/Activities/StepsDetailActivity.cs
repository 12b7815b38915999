/*
 * Shows a detailed steps screen that another screen opens with a shared-element scene transition.
 * While the activity is resumed, choosing a tab sets the view model's period type, and the view
 * model's PeriodChanged event calls Reload. Reload refreshes the progress ring and the steps card,
 * then rebuilds two comparison sections: this week's range against the same range seven days
 * earlier, and this calendar month against the previous one. The average-info card slides up and
 * fades in on the first layout pass after each resume, and slides down and fades out on back.
 * Event handlers are attached in OnResume and detached in OnPause, so a resume cycle never stacks
 * a second copy.
 */
using System;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Transitions;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Util;
using Google.Android.Material.Tabs;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// AdjustPan pans the window instead of resizing it when the soft keyboard opens, so this
    /// layout keeps its measured size.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class StepsDetailActivity : BaseActivity
    {
        #region Variables

        /// <summary>
        /// Created in OnCreate and never replaced; every value shown on this screen is read from it
        /// during Reload.
        /// </summary>
        private NativeDashboardViewModel _ViewModel;
        private TabLayout _TabLayout;
        private StepsProgressView _ProgressView;
        private StepsCardView _StepsCardView;
        private AndroidX.CardView.Widget.CardView _CardViewAverageInfo;

        private TextView _StepsAverageTextView;
        private TextView _StepsAverageValueTextView;
        private TextView _StepsAverageLastValueTextView;

        private TextView _StepsMonthAverageTextView;
        private TextView _StepsLastMonthAverageValueTextView;
        private TextView _StepsMonthAverageLastValueTextView;

        private LinearLayout _WeekAverageInfoLinearLayout;
        private LinearLayout _MonthAverageInfoLinearLayout;

        private View _AverageInfoSeparatorView;

        /// <summary>
        /// The two month bars get the same Max in ReloadMonthReport, so their fill lengths can be
        /// compared directly.
        /// </summary>
        private ProgressBar _ProgressMonthSteps;
        private ProgressBar _ProgressLastMonthSteps;

        /// <summary>
        /// The two week bars share a Max in ReloadWeekReport in the same way.
        /// </summary>
        private ProgressBar _ProgressSteps;
        private ProgressBar _ProgressLastSteps;

        #endregion

        #region Defaults

        /// <summary>
        /// Each Pair binds a view on the calling screen to a transition name, and the scene
        /// transition animates it into the view in this activity's layout that carries the same
        /// name.
        /// </summary>
        public static void StartActivity(StepsProgressView stepsProgressView, StepsCardView stepsCardView,
            ProgressView progressView, TextView primaryTextView, TextView secondaryTextView)
        {
            var intent = new Intent(Application.Context, typeof(StepsDetailActivity));

            var stepsCardPair = new Pair(stepsCardView, "stepsCardView");
            var progressPair = new Pair(progressView, "progressView");
            var primaryTextPair = new Pair(primaryTextView, "primaryTextView");
            var secondaryTextPair = new Pair(secondaryTextView, "secondaryTextView");

            // The calling activity comes from CrossCurrentActivity, so this must run while a
            // foreground activity is tracked; that activity both builds the transition options and
            // starts this one.
            var options = ActivityOptionsCompat.MakeSceneTransitionAnimation(CrossCurrentActivity.Current.Activity,
                stepsCardPair, progressPair, primaryTextPair, secondaryTextPair);

            CrossCurrentActivity.Current.Activity.StartActivity(intent, options.ToBundle());
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings()
            {
                ThemeId = Resource.Style.TranslucentBackgroundTheme,
                ContentViewId = Resource.Layout.StepsDetailActivity,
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
                // The status and navigation bar backgrounds are excluded from the fade, so they
                // stay fixed while the rest of the window fades in or out.
                var fade = new Fade();
                fade.ExcludeTarget(CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById(Resource.Id.navigationBarBackground), true);
                fade.ExcludeTarget(Android.Resource.Id.StatusBarBackground, true);
                fade.ExcludeTarget(Android.Resource.Id.NavigationBarBackground, true);

                Window.EnterTransition = fade;
                Window.ExitTransition = fade;
            }

            // Draws shared elements in the window overlay during the transition, so views outside
            // their normal bounds are not clipped.
            Window.SharedElementsUseOverlay = true;

            base.OnCreate(savedInstanceState);

            _TabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
            // The layout must define at least four tabs; positions 0 to 3 are labelled Day, Week,
            // Month and Year, matching the mapping in _TabLayout_TabSelected.
            var dayTab = _TabLayout.GetTabAt(0);
            dayTab.SetText(Loc.GetString("misc_day_capital"));
            var weekTab = _TabLayout.GetTabAt(1);
            weekTab.SetText(Loc.GetString("misc_week_capital"));
            var monthTab = _TabLayout.GetTabAt(2);
            monthTab.SetText(Loc.GetString("misc_month_capital"));
            var yearTab = _TabLayout.GetTabAt(3);
            yearTab.SetText(Loc.GetString("misc_year_capital"));

            _ProgressView = FindViewById<StepsProgressView>(Resource.Id.progressView);
            _StepsCardView = FindViewById<StepsCardView>(Resource.Id.stepsCardView);
            var screenDpHeight =
                Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
            // Enlarges the progress ring on tall screens in proportion to height; at 800 dp or
            // less the layout's own size is kept. Example: 2400 px at density 2.625 gives about
            // 914.3 dp, so width = (int)(914.3 / 800 * 180) = 205 dp, used for both width and
            // height.
            if (screenDpHeight > 800)
            {
                var width = (int)(screenDpHeight / 800 * 180);
                var lp = new LinearLayout.LayoutParams(width.dpToPx(), width.dpToPx());
                lp.Gravity = GravityFlags.CenterHorizontal;
                lp.TopMargin = 0;
                _ProgressView.LayoutParameters = lp;
            }

            _CardViewAverageInfo = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.cardViewAverageInfo);
            _CardViewAverageInfo.CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

            _StepsAverageTextView = FindViewById<TextView>(Resource.Id.stepsAverageTextView);
            Style.StyleLabel_PageTitleSmall2(_StepsAverageTextView);

            _StepsAverageValueTextView = FindViewById<TextView>(Resource.Id.stepsAverageValueTextView);
            Style.StyleLabel_CardValue(_StepsAverageValueTextView);

            _StepsAverageLastValueTextView = FindViewById<TextView>(Resource.Id.stepsAverageLastValueTextView);
            Style.StyleLabel_Caption(_StepsAverageLastValueTextView);
            _StepsAverageLastValueTextView.Typeface = Style.DefaultFont;

            _StepsMonthAverageTextView = FindViewById<TextView>(Resource.Id.stepsMonthAverageTextView);
            Style.StyleLabel_PageTitleSmall2(_StepsMonthAverageTextView);

            _StepsLastMonthAverageValueTextView = FindViewById<TextView>(Resource.Id.stepsLastMonthAverageValueTextView);
            Style.StyleLabel_CardValue(_StepsLastMonthAverageValueTextView);

            _StepsMonthAverageLastValueTextView = FindViewById<TextView>(Resource.Id.stepsMonthAverageLastValueTextView);
            Style.StyleLabel_Caption(_StepsMonthAverageLastValueTextView);
            _StepsMonthAverageLastValueTextView.Typeface = Style.DefaultFont;

            _WeekAverageInfoLinearLayout = FindViewById<LinearLayout>(Resource.Id.weekIinfoLinearLayout);
            _MonthAverageInfoLinearLayout = FindViewById<LinearLayout>(Resource.Id.monthInfoLinearLayout);

            _AverageInfoSeparatorView = FindViewById<View>(Resource.Id.averageInfoSeparatorView);

            _ProgressMonthSteps = FindViewById<ProgressBar>(Resource.Id.progressMonthSteps);
            _ProgressLastMonthSteps = FindViewById<ProgressBar>(Resource.Id.progressLastMonthSteps);

            _ProgressSteps = FindViewById<ProgressBar>(Resource.Id.progressSteps);
            _ProgressLastSteps = FindViewById<ProgressBar>(Resource.Id.progressLastSteps);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Subscribed on every resume so the entry slide runs again after returning; the
            // handler removes itself after its first call.
            _CardViewAverageInfo.LayoutChange += _CardViewAverageInfo_LayoutChange;
            _TabLayout.TabSelected += _TabLayout_TabSelected;

            _ViewModel.PeriodChanged += _ViewModel_CurrentPeriodChanged;

            // Reloads on each resume so the figures reflect data that may have changed while the
            // screen was paused.
            Reload();

            HideKeyboard();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Removes the same handlers that OnResume added; without this, each resume would
            // attach another copy and Reload would run several times per change.
            _CardViewAverageInfo.LayoutChange -= _CardViewAverageInfo_LayoutChange;
            _TabLayout.TabSelected -= _TabLayout_TabSelected;

            _ViewModel.PeriodChanged -= _ViewModel_CurrentPeriodChanged;
        }

        public override void OnBackPressed()
        {
            // Starts the reverse shared-element transition, while the card below plays the
            // opposite of its entry animation: it slides to a 250 dp top margin and fades from 1.0
            // to 0.2 over 400 ms.
            SupportFinishAfterTransition();

            var lp = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;

            // The start value is the current margin in pixels and the end value is 250 dp in
            // pixels, so each animated value is applied as a pixel margin directly.
            var anim = ValueAnimator.OfInt(lp.TopMargin, 250.dpToPx());
            anim.SetInterpolator(new LinearInterpolator());
            anim.RepeatCount = 0;
            anim.SetDuration(400);

            anim.Update += (object sender, ValueAnimator.AnimatorUpdateEventArgs e) =>
            {
                var val = (int)e.Animation.AnimatedValue;
                // Assigning LayoutParameters again makes the view request a new layout, which is
                // what makes the changed margin take effect on each frame.
                RunOnUiThread(() =>
                {
                    var layoutParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;
                    layoutParams.TopMargin = val;
                    _CardViewAverageInfo.LayoutParameters = layoutParams;
                });
            };
            anim.Start();

            var animation1 = new AlphaAnimation(1.0f, 0.2f);
            animation1.Duration = 400;
            animation1.FillAfter = true;
            // FillAfter keeps the final 0.2 alpha once the fade ends, instead of snapping back to
            // fully opaque.
            _CardViewAverageInfo.StartAnimation(animation1);

            base.OnBackPressed();
        }

        #endregion

        #region Events

        private void _CardViewAverageInfo_LayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            _CardViewAverageInfo.LayoutChange -= _CardViewAverageInfo_LayoutChange;

            var lp = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;

            // The card slides from its current top margin to 5 dp, both in pixels, and each
            // animated value is applied as a pixel margin. The animation runs only on the first layout
            // pass after OnResume, because the handler unsubscribes itself before starting it.
            var anim = ValueAnimator.OfInt(lp.TopMargin, 5.dpToPx());
            anim.SetInterpolator(new LinearInterpolator());
            anim.RepeatCount = 0;
            anim.SetDuration(600);

            anim.Update += (object animSender, ValueAnimator.AnimatorUpdateEventArgs args) =>
            {
                var val = (int)args.Animation.AnimatedValue;
                RunOnUiThread(() =>
                {
                    var layoutParams = (LinearLayout.LayoutParams)_CardViewAverageInfo.LayoutParameters;
                    layoutParams.TopMargin = val;
                    _CardViewAverageInfo.LayoutParameters = layoutParams;
                });
            };
            anim.Start();

            // Fades from 0.2 to full opacity over the same 600 ms as the slide, and FillAfter
            // keeps the final alpha in place.
            var animation1 = new AlphaAnimation(0.2f, 1.0f);
            animation1.Duration = 600;
            animation1.FillAfter = true;
            _CardViewAverageInfo.StartAnimation(animation1);
        }

        /// <summary>
        /// Raised by the view model, for example after a tab sets CurrentPeriodDataType, and
        /// refreshes all views for the new period.
        /// </summary>
        private void _ViewModel_CurrentPeriodChanged()
        {
            Reload();
        }

        private void _TabLayout_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            // Positions outside 0 to 3 leave the current period unchanged.
            switch (e.Tab.Position)
            {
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
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Moves the view's top margin linearly from 205 dp to zero. At interpolatedTime 0.5, the
        /// margin is the pixel value of 205 dp minus half of it, truncated to an int. View must be
        /// set before the animation runs.
        /// </summary>
        private class LAnimation : Animation
        {
            public View View;

            protected override void ApplyTransformation(float interpolatedTime, Transformation t)
            {
                var lp = (LinearLayout.LayoutParams)View.LayoutParameters;
                lp.TopMargin = 205.dpToPx() - (int)(205.dpToPx() * interpolatedTime);
                View.LayoutParameters = lp;
            }
        }

        /// <summary>
        /// The view model is reloaded first, because the ring, the card and both reports all read
        /// its refreshed values.
        /// </summary>
        public void Reload()
        {
            _ViewModel.Reload();

            // TotalGoalProgress is used both as the label text with a percent sign and as the ring
            // value on a 0 to 100 scale.
            _ProgressView.Reload($"{_ViewModel.TotalGoalProgress}%", "",
                0, 100, _ViewModel.TotalGoalProgress);
            _StepsCardView.Reload(_ViewModel, true, true, false, false);

            // Both reports must run before the separator check, because each one sets the
            // visibility of its own section.
            ReloadWeekReport();
            ReloadMonthReport();

            // The separator appears only when both the week and month sections are shown; if
            // either is hidden it is removed from the layout with Gone.
            if (_MonthAverageInfoLinearLayout.Visibility == ViewStates.Visible &&
                _WeekAverageInfoLinearLayout.Visibility == ViewStates.Visible)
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
            // The first and last entries of this sequence bound the current range. First and Last
            // throw InvalidOperationException if UpTo returns an empty sequence.
            var dates = _ViewModel.UpTo(DateTime.Now);

            var firstDate = dates.First();
            var lastDate = dates.Last();

            // The comparison range is the same span moved back seven days, so both ranges cover
            // the same number of days.
            var firstPreviousDate = firstDate.AddDays(-7);
            var lastPreviousDate = lastDate.AddDays(-7);

            var steps = _ViewModel.GetStepsSum(firstDate, lastDate);
            var lastSteps = _ViewModel.GetStepsSum(firstPreviousDate, lastPreviousDate);

            // With no steps in either range the section is hidden, and the method returns before
            // touching the bars or labels, which keep their earlier values.
            if (steps == 0 && lastSteps == 0)
            {
                _WeekAverageInfoLinearLayout.Visibility = ViewStates.Gone;
                return;
            }
            _WeekAverageInfoLinearLayout.Visibility = ViewStates.Visible;

            // Both bars use the larger sum as Max, so the larger period fills its bar completely
            // and the other is drawn to scale.
            _ProgressSteps.Max = (int)Math.Max(steps, lastSteps);
            _ProgressLastSteps.Max = (int)Math.Max(steps, lastSteps);

            _ProgressSteps.Progress = (int)steps;
            _ProgressLastSteps.Progress = (int)lastSteps;

            // If only one range is zero, the bars and raw values are still shown, but no
            // percentage is computed; this also avoids dividing by zero below.
            if (steps == 0 || lastSteps == 0)
            {
                _StepsAverageTextView.Text = Loc.GetString("steps_detail_no_data");
            }
            else if (steps > lastSteps)
            {
                // The difference is taken relative to the larger sum, so it lies between 0 and
                // 100. With floating-point sums of 8000 now and 6000 before, this is 100 - 75 =
                // 25, shown as "25" with the "0.#" format.
                var percent = 100 - (lastSteps / steps * 100);
                // Differences under 0.1 percent would show as "0", so they are reported as almost
                // the same instead.
                if (percent >= 0.1f)
                {
                    _StepsAverageTextView.Text = string.Format(Loc.GetString("steps_detail_week_average_more"), percent.ToString("0.#"));
                }
                else
                {
                    _StepsAverageTextView.Text = Loc.GetString("steps_detail_week_average_almost_the_same");
                }
            }
            else if (steps < lastSteps)
            {
                // Same calculation with the roles swapped: 4500 now against 6000 before gives 100
                // - 75 = 25 percent less.
                var percent = 100 - (steps / lastSteps * 100);
                if (percent >= 0.1f)
                {
                    _StepsAverageTextView.Text = string.Format(Loc.GetString("steps_detail_week_average_less"), percent.ToString("0.#"));
                }
                else
                {
                    _StepsAverageTextView.Text = Loc.GetString("steps_detail_week_average_almost_the_same");
                }
            }
            else
            {
                _StepsAverageTextView.Text = Loc.GetString("steps_detail_week_average_equal");
            }

            // The sums are cast to int for display, so any fractional part is dropped rather than
            // rounded.
            _StepsAverageValueTextView.Text = ((int)steps).ToString();
            _StepsAverageLastValueTextView.Text = ((int)lastSteps).ToString();
        }

        private void ReloadMonthReport()
        {
            // The dates returned here are not used below; the month ranges are built from the
            // calendar instead.
            var dates = _ViewModel.UpTo(DateTime.Now);

            // The current range runs from the first day of this month to the first day of the
            // next. On 15 March this gives 1 March to 1 April, and the previous range gives 1
            // February to 1 March.
            var firstMonthDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var lastMonthDate = firstMonthDate.AddMonths(1);

            var firstPreviousMonthDate = firstMonthDate.AddMonths(-1);
            var lastPreviousMonthDate = lastMonthDate.AddMonths(-1);

            var steps = _ViewModel.GetStepsSum(firstMonthDate, lastMonthDate);
            var lastSteps = _ViewModel.GetStepsSum(firstPreviousMonthDate, lastPreviousMonthDate);

            // Hides the month section when both months have no steps, following the same rules as
            // the week report.
            if (steps == 0 && lastSteps == 0)
            {
                _MonthAverageInfoLinearLayout.Visibility = ViewStates.Gone;
                return;
            }
            _MonthAverageInfoLinearLayout.Visibility = ViewStates.Visible;

            // A shared Max puts both month bars on one scale, as in the week report.
            _ProgressMonthSteps.Max = (int)Math.Max(steps, lastSteps);
            _ProgressLastMonthSteps.Max = (int)Math.Max(steps, lastSteps);

            _ProgressMonthSteps.Progress = (int)steps;
            _ProgressLastMonthSteps.Progress = (int)lastSteps;

            if (steps == 0 || lastSteps == 0)
            {
                _StepsMonthAverageTextView.Text = Loc.GetString("steps_detail_no_data");
            }
            else if (steps > lastSteps)
            {
                // Percentage relative to the larger month, as in the week report; under 0.1
                // percent it counts as almost the same.
                var percent = 100 - (lastSteps / steps * 100);
                if (percent >= 0.1f)
                {
                    _StepsMonthAverageTextView.Text = string.Format(Loc.GetString("steps_detail_month_average_more"), percent.ToString("0.#"));
                }
                else
                {
                    _StepsMonthAverageTextView.Text = Loc.GetString("steps_detail_month_average_almost_the_same");
                }
            }
            else if (steps < lastSteps)
            {
                var percent = 100 - (steps / lastSteps * 100);
                if (percent >= 0.1f)
                {
                    _StepsMonthAverageTextView.Text = string.Format(Loc.GetString("steps_detail_month_average_less"), percent.ToString("0.#"));
                }
                else
                {
                    _StepsMonthAverageTextView.Text = Loc.GetString("steps_detail_month_average_almost_the_same");
                }
            }
            else
            {
                _StepsMonthAverageTextView.Text = Loc.GetString("steps_detail_month_average_equal");
            }

            // The current month's sum is shown in the first value label and the previous month's
            // sum in the second, both truncated to int.
            _StepsLastMonthAverageValueTextView.Text = ((int)steps).ToString();
            _StepsMonthAverageLastValueTextView.Text = ((int)lastSteps).ToString();
        }

        #endregion
    }
}
