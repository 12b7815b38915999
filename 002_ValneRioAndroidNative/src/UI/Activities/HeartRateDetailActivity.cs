/*
 * Shows heart-rate detail for a day, week, month or year. The screen opens with a shared-element
 * transition from a caller's card and title view. OnCreate sets up a fade, the tab labels, the
 * progress view size and the description label. While the screen is resumed, choosing a tab sets
 * the period on a NativeDashboardViewModel, and the view model's PeriodChanged event calls Reload.
 * Reload refreshes the view model, then fills the progress view, the heart-rate card and the
 * description from its period data.
 */
using AndroidX.CardView.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Util;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Transitions;
using Plugin.CurrentActivity;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.AndroidNative.UI.Views;
using Google.Android.Material.Tabs;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class HeartRateDetailActivity : BaseActivity
    {
        private NativeDashboardViewModel _ViewModel;

        private TabLayout _TabLayout;
        private StepsProgressView _ProgressView;

        private HeartRateCardView _HeartRateCardView;
        private TextView _DescriptionTextView;

        /// <summary>
        /// The names "cardView" and "titleTextView" pair the caller's views with views in this
        /// activity's layout, so they animate across the transition.
        /// </summary>
        public static void StartActivity(CardView cardView, TextView titleTextView)
        {
            Intent intent = new Intent(Application.Context, typeof(HeartRateDetailActivity));
            Pair p1 = new Pair(cardView, "cardView");
            Pair p2 = new Pair(titleTextView, "titleTextView");
            ActivityOptionsCompat options = ActivityOptionsCompat.MakeSceneTransitionAnimation(CrossCurrentActivity.Current.Activity, p1, p2);
            CrossCurrentActivity.Current.Activity.StartActivity(intent, options.ToBundle());
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings()
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_heart_rate_detail,
                ActivityTitle = "",
                HideActionBar = false,
                HideBackButton = false,
                ShowCloseBackButton = true,
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _ViewModel = new NativeDashboardViewModel();

            // The fade leaves the status and navigation bar backgrounds out, so they stay in place
            // instead of fading with the window on enter and exit.
            if (CrossCurrentActivity.Current.Activity != null)
            {
                Fade fade = new Fade();
                fade.ExcludeTarget(CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById(Resource.Id.navigationBarBackground), true);
                fade.ExcludeTarget(Android.Resource.Id.StatusBarBackground, true);
                fade.ExcludeTarget(Android.Resource.Id.NavigationBarBackground, true);
                Window.EnterTransition = fade;
                Window.ExitTransition = fade;
            }

            Window.SharedElementsUseOverlay = true;

            base.OnCreate(savedInstanceState);

            _TabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);
            var tab = _TabLayout.GetTabAt(0);
            tab.SetText(Loc.GetString("misc_day_capital"));
            tab = _TabLayout.GetTabAt(1);
            tab.SetText(Loc.GetString("misc_week_capital"));
            tab = _TabLayout.GetTabAt(2);
            tab.SetText(Loc.GetString("misc_month_capital"));
            tab = _TabLayout.GetTabAt(3);
            tab.SetText(Loc.GetString("misc_year_capital"));

            _ProgressView = FindViewById<StepsProgressView>(Resource.Id.progressView);

            _HeartRateCardView = FindViewById<HeartRateCardView>(Resource.Id.heartRateCardView);

            // The screen height is converted from pixels to dp. Screens taller than 800 dp get a
            // square progress view scaled from 180 dp at 800 dp; for example, 960 dp gives 960 /
            // 800 * 180 = 216 dp per side. At 800 dp or less, the size from the layout is kept.
            double screenHeight = (double)Resources.DisplayMetrics.HeightPixels / (double)Resources.DisplayMetrics.Density;
            if (screenHeight > 800)
            {
                int marginTop = (int)(screenHeight / 800.0 * 180);
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(Extensions.dpToPx(marginTop), Extensions.dpToPx(marginTop));
                layoutParams.Gravity = GravityFlags.CenterHorizontal;
                layoutParams.TopMargin = 0;
                _ProgressView.LayoutParameters = layoutParams;
            }

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.descriptionTextView);
            Style.StyleLabel(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString("heart_rate_detail_description");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // These subscriptions last only while the screen is resumed and are removed in
            // OnPause. Reload runs on every resume, so data changed while the screen was away is
            // shown.
            _TabLayout.TabSelected += _TabLayout_TabSelected;
            _ViewModel.PeriodChanged += _ViewModel_CurrentPeriodChanged;

            Reload();

            HideKeyboard();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _TabLayout.TabSelected -= _TabLayout_TabSelected;
            _ViewModel.PeriodChanged -= _ViewModel_CurrentPeriodChanged;

        }

        /// <summary>
        /// SupportFinishAfterTransition plays the shared-element animation in reverse, back to the
        /// card, before the base back handling runs.
        /// </summary>
        public override void OnBackPressed()
        {
            SupportFinishAfterTransition();
            base.OnBackPressed();
        }

        private void _ViewModel_CurrentPeriodChanged()
        {
            Reload();
        }

        /// <summary>
        /// Positions 0 to 3 match the tab labels set in OnCreate, and any other position leaves the
        /// period unchanged. This handler only sets the period; it does not call Reload itself.
        /// </summary>
        private void _TabLayout_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            switch (e.Tab.Position)
            {
                case 0:
                    _ViewModel.CurrentPeriodDataType = Core.NetStandard.Services.PeriodDataType.Daily;
                    break;
                case 1:
                    _ViewModel.CurrentPeriodDataType = Core.NetStandard.Services.PeriodDataType.Weekly;
                    break;
                case 2:
                    _ViewModel.CurrentPeriodDataType = Core.NetStandard.Services.PeriodDataType.Monthly;
                    break;
                case 3:
                    _ViewModel.CurrentPeriodDataType = Core.NetStandard.Services.PeriodDataType.Yearly;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves a view's top margin from 205 dp at interpolated time 0 down to 0 at time 1. The
        /// view must already have LinearLayout.LayoutParams, or the cast throws.
        /// </summary>
        private class LAnimation : Android.Views.Animations.Animation
        {
            public View View;

            protected override void ApplyTransformation(float interpolatedTime, Android.Views.Animations.Transformation t)
            {
                LinearLayout.LayoutParams layoutParams = (LinearLayout.LayoutParams)View.LayoutParameters;
                layoutParams.TopMargin = Extensions.dpToPx(205) - (int)(Extensions.dpToPx(205) * interpolatedTime);
                View.LayoutParameters = layoutParams;
            }
        }

        /// <summary>
        /// The view model is reloaded first so the progress view and card read fresh data. The
        /// progress view receives the goal as a percentage, the difference prefixed by its mark, a
        /// range of 0 to 100, and the goal as its value.
        /// </summary>
        public void Reload()
        {
            _ViewModel.Reload();

            _ProgressView.Reload(
                $"{_ViewModel.DashboardPeriodData.CurrentPeriodData.Goal}%",
                $"{_ViewModel.DashboardPeriodData.GoalDifferenceMark}{_ViewModel.DashboardPeriodData.GoalDifference}%",
                0,
                100,
                _ViewModel.DashboardPeriodData.CurrentPeriodData.Goal);

            _HeartRateCardView.Reload(_ViewModel, true, false);

            try
            {
                // The cast applies to the average before it is multiplied by minutes per hour and
                // hours per day. An average of 70 gives 70 * 60 * 24 = 100800. If anything in this
                // block throws, 100000 is shown instead.
                int heartbeatsPerDay = (int)_ViewModel.DashboardPeriodData.CurrentPeriodData.AverateHeartRate * 60 * 24;
                _DescriptionTextView.Text = string.Format(Loc.GetString("heart_rate_detail_description"), heartbeatsPerDay);
            }
            catch
            {
                _DescriptionTextView.Text = string.Format(Loc.GetString("heart_rate_detail_description"), 100000);
            }
        }
    }
}
