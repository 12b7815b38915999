/*
 * Shows the day's health summary and runs a manual watch sync when the user pulls to refresh. The
 * summary covers a steps ring and chart, distance, calories, heart rate, battery, CO2, the last
 * sport session and sleep, all read from the shared dashboard view model. OnResume attaches the
 * handlers and calls Reload to fill the cards, and OnPause detaches them. A sync runs
 * ReloadSyncData, then ReloadDataDirect (which connects first through ConnectWatchWithCallback if
 * needed), then ReloadDataDirectFinish, ReloadBatteryVersion, the sport-mode and firmware reads,
 * ReadSteps and StartRefresh, and ends in HideSyncProgress, which calls Reload again.
 * _ReadingSteps, _ReloadingBattery and _Refreshing guard against re-entry and are cleared together
 * on most exit paths, with background delays between steps and view changes posted through
 * RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using ValneRio.AndroidNative.UI.Fragments;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// AdjustPan makes the window pan rather than resize when the soft keyboard opens. The class
    /// also listens to the arrow ValueAnimator itself through OnAnimationUpdate.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class DashboardActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        /// <summary>
        /// The view model is the shared instance from NativeRootViewModel, so values it holds, such
        /// as BatteryLevel and DailySteps, outlive this activity.
        /// </summary>
        private NativeDashboardViewModel _ViewModel;
        private SwipeRefreshLayout _SwipeRefreshLayout;
        private LinearLayout _LayoutBottom;
        private StepsProgressView _ProgressView;
        private TextView _SubtitleTextView;
        private SleepCardView _SleepCardView;
        private LastSportSessionCardView _LastSportSessionCardView;
        private StepsCardView _StepsCardView;
        private CardView _CardView2;
        private ThreeRowCardView _DistanceThreeRowCardView;
        private ThreeRowCardView _CaloriesThreeRowCardView;
        private ThreeRowCardView _HeartRateThreeRowCardView;
        private TextView _BatteryTitleTextView;
        private TextView _BatteryValueTextView;
        private TextView _Co2TitleTextView;
        private TextView _Co2ValueTextView;
        /// <summary>
        /// Set when a battery read starts. A second ReloadBatteryVersion call while it is set
        /// aborts the sync. It stays set after a successful read until ReloadSyncData or OnPause
        /// clears it.
        /// </summary>
        private bool _ReloadingBattery;
        /// <summary>
        /// Limits LoadDataFromFitnessApi to one call from ReloadDataDirectFinish per resume.
        /// OnPause clears it so the next resume can call it again.
        /// </summary>
        private bool _FitnessApiInitialized;
        private ImageView _DoubleTapTheCrownImageView;
        private ImageView _DoubleTapTheCrownArrowImageView;
        private ImageView _DoubleTapTheCrownEmptyImageView;
        /// <summary>
        /// Normal subtitle colour, cached so that ShowSyncProgress and HideSyncProgress can restore
        /// it after ShowDoubleTapTheCrown tints the subtitle.
        /// </summary>
        private Android.Graphics.Color _SubtitleTextColor;
        private ImageView _CloseImageView;
        /// <summary>
        /// True from ShowSyncProgress until HideSyncProgress. While it is set, pull-to-refresh is
        /// ignored and Reload puts the ring in sync mode instead of showing the goal percentage.
        /// </summary>
        private bool _IsSyncVisible;
        /// <summary>
        /// Infinite, reversing animator for the double-tap arrow. Any previous one is ended before
        /// a new one is made, and OnDestroy detaches and cancels it so it stops driving views after
        /// the activity is gone.
        /// </summary>
        private ValueAnimator _Animator;
        /// <summary>
        /// Set just before the realtime steps command is sent and cleared in its completion
        /// callback. ReadSteps aborts the whole sync if it is still set.
        /// </summary>
        private bool _ReadingSteps;
        /// <summary>
        /// Lets StartRefresh run only one DataSync at a time. It is cleared when the sleep sync
        /// finishes or on a failure path.
        /// </summary>
        private bool _Refreshing;

        /// <summary>
        /// Starts the dashboard from whatever activity is in front. ClearTop brings an existing
        /// dashboard forward and finishes the activities above it, and the fade transition is
        /// applied to that front activity.
        /// </summary>
        public static void StartActivity(bool allowTransition)
        {
            Intent intent = new Intent(Application.Context, typeof(DashboardActivity));
            intent.SetFlags(ActivityFlags.ClearTop);

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.OverridePendingTransition(Resource.Animation.activity_splash_fadein, Resource.Animation.activity_launcher_fadeout);
        }

        /// <summary>
        /// BaseActivity reads these settings: no action bar and no back button, with the tab bar
        /// shown.
        /// </summary>
        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings()
            {
                ThemeId = 2131624168,
                ContentViewId = 2131427363,
                ActivityTitle = "",
                HideBackButton = true,
                ShowTabBar = true,
                HideActionBar = true
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Stored health data is loaded before the view model is read, so the cards start with
            // saved values rather than empty ones.
            HealthDataService.Instance.LoadDataFromStorage();

            _ViewModel = NativeRootViewModel.Instance.DashboardViewModel;

            _SwipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _LayoutBottom = FindViewById<LinearLayout>(Resource.Id.layoutBottom);
            _ProgressView = FindViewById<StepsProgressView>(Resource.Id.progressView);
            _StepsCardView = FindViewById<StepsCardView>(Resource.Id.stepsCardView);
            _SubtitleTextView = FindViewById<TextView>(Resource.Id.subTitleTextView);
            Style.StyleLabel_PageSubTitleSmall(_SubtitleTextView);
            // Caches the normal colour right after styling, so later code can put it back after
            // the double-tap prompt tints the subtitle.
            _SubtitleTextColor = Style.COLOR_TEXT_LIGHT;
            _SubtitleTextView.SetTextColor(_SubtitleTextColor);

            _LastSportSessionCardView = FindViewById<LastSportSessionCardView>(Resource.Id.lastSportSessionCardView);

            _SleepCardView = FindViewById<SleepCardView>(Resource.Id.sleepCardView);

            _CardView2 = FindViewById<CardView>(Resource.Id.cardView2);
            // Gives the second card the page background colour, so it blends into the page.
            _CardView2.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_PAGE_BACKGROUND);

            _DistanceThreeRowCardView = FindViewById<ThreeRowCardView>(Resource.Id.distanceThreeRowCardView);

            _CaloriesThreeRowCardView = FindViewById<ThreeRowCardView>(Resource.Id.caloriesThreeRowCardView);

            _HeartRateThreeRowCardView = FindViewById<ThreeRowCardView>(Resource.Id.heartRateThreeRowCardView);

            _BatteryTitleTextView = FindViewById<TextView>(Resource.Id.batteryTitleTextView);
            Style.StyleLabel_CardTitle(_BatteryTitleTextView);
            _BatteryTitleTextView.Text = ValneRio.AndroidNative.Utils.Loc.GetString("dashboard_battery_title");
            _BatteryValueTextView = FindViewById<TextView>(Resource.Id.batteryValueTextView);
            Style.StyleLabel_CardValue(_BatteryValueTextView);

            _Co2TitleTextView = FindViewById<TextView>(Resource.Id.co2TitleTextView);
            Style.StyleLabel_CardTitle(_Co2TitleTextView);
            _Co2TitleTextView.Text = ValneRio.AndroidNative.Utils.Loc.GetString("dashboard_co2_title");
            _Co2ValueTextView = FindViewById<TextView>(Resource.Id.co2ValueTextView);
            Style.StyleLabel_CardValue(_Co2ValueTextView);

            _DoubleTapTheCrownImageView = FindViewById<ImageView>(Resource.Id.doubleTapCrownImageView);
            _DoubleTapTheCrownArrowImageView = FindViewById<ImageView>(Resource.Id.doubleTapCrownArrowImageView);
            _DoubleTapTheCrownEmptyImageView = FindViewById<ImageView>(Resource.Id.doubleTapCrownEmptyImageView);

            _CloseImageView = FindViewById<ImageView>(Resource.Id.closeImageView);
            _CloseImageView.ImageTintList = ColorStateList.ValueOf(Style.COLOR_TEXT_NORMAL);

            // Forces the daily period. The last-session click handler reads sessions for this
            // period.
            _ViewModel.CurrentPeriodDataType = PeriodDataType.Daily;
        }

        protected override void OnDestroy()
        {
            if (_Animator != null)
            {
                _Animator.RemoveAllUpdateListeners();
                _Animator.Cancel();
            }

            base.OnDestroy();
        }

        protected override void OnResume()
        {
            // Marks the first tab as selected before the base resume runs.
            _BottomNavigationView.SelectedItemId = 0;
            base.OnResume();

            BluetoothAdapter bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            // This only warns and resume carries on. A null default adapter, on a device without
            // Bluetooth, shows no warning.
            if (bluetoothAdapter != null && !bluetoothAdapter.IsEnabled)
            {
                MainApplication.Instance.ShowAlert("", "Bluetooth on your phone is off, please turn it on.");
            }

            // Clears the sport-mode wizard flag and the firmware-update flag whenever the
            // dashboard comes back to the front.
            SportModeListActivity.SportModeWizardShown = false;
            BLEService.Instance.FWUpdate = false;

            // start connection service
            BLEService.Instance.StartKeepWatchAlive();

            // location service
            if (ContextService.Instance.Registration.WorkoutGPSRecord == WorkoutGPSRecord.AllAllowed)
            {
                // The location service runs only when the registration allows GPS recording for
                // all workouts; any other setting stops it.
                MainApplication.StartLocationService();
            }
            else
            {
                MainApplication.StopLocationService();
            }

            // Every handler attached here is detached in OnPause. Adding one here without removing
            // it there would make it fire once more after each resume. The layout handler also
            // detaches itself after its first call.
            _SwipeRefreshLayout.LayoutChange += _MainLinearLayout_LayoutChange;
            _SwipeRefreshLayout.Refresh += _SwipeRefreshLayout_Refresh;
            _CloseImageView.Click += _CloseImageView_Click;
            // Keeps the screen on while this window is showing.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            _StepsCardView.Click += _StepsCardView_Click;
            _HeartRateThreeRowCardView.Click += _HeartRateThreeRowCardView_Click;
            _LastSportSessionCardView.Click += _LastSportSessionCardView_Click;
            _CaloriesThreeRowCardView.Click += _CaloriesThreeRowCardView_Click;
            _DistanceThreeRowCardView.Click += _DistanceThreeRowCardView_Click;

            // Records whether the double-tap prompt was visible before Reload. If it was,
            // ShowDoubleTapTheCrown is called again afterwards to restore the prompt text and
            // restart the arrow animation.
            bool showDoubleTap = false;
            if (_DoubleTapTheCrownImageView.Visibility == ViewStates.Visible)
            {
                showDoubleTap = true;
            }

            Reload();

            if (showDoubleTap)
            {
                ShowDoubleTapTheCrown();
            }
        }

        protected override void OnPause()
        {
            // Detaches the same handlers OnResume attached. It also clears the battery and fitness
            // flags so the next resume can read the battery and load fitness data again.
            base.OnPause();

            _SwipeRefreshLayout.LayoutChange -= _MainLinearLayout_LayoutChange;
            _SwipeRefreshLayout.Refresh -= _SwipeRefreshLayout_Refresh;
            _CloseImageView.Click -= _CloseImageView_Click;

            _StepsCardView.Click -= _StepsCardView_Click;
            _HeartRateThreeRowCardView.Click -= _HeartRateThreeRowCardView_Click;
            _LastSportSessionCardView.Click -= _LastSportSessionCardView_Click;
            _CaloriesThreeRowCardView.Click -= _CaloriesThreeRowCardView_Click;
            _DistanceThreeRowCardView.Click -= _DistanceThreeRowCardView_Click;

            _ReloadingBattery = false;
            _FitnessApiInitialized = false;
        }

        private void _DistanceThreeRowCardView_Click(object sender, EventArgs e)
        {
            // Passes the card and its title view on to the distance detail navigation.
            NavigationService.Instance.ShowDistanceDetail(_DistanceThreeRowCardView.GetCardView(),
                _DistanceThreeRowCardView.GetTitleTextView());
        }

        private void _CaloriesThreeRowCardView_Click(object sender, EventArgs e)
        {
            NavigationService.Instance.ShowCaloriesDetail(_CaloriesThreeRowCardView.GetCardView(),
                _CaloriesThreeRowCardView.GetTitleTextView());
        }

        private void _LastSportSessionCardView_Click(object sender, EventArgs e)
        {
            // Reads the Rensavel sessions for the current period and treats the first item as the
            // last session. An empty list makes the click do nothing.
            var items = _ViewModel.GetSportModeSessions(HealthDataSource.Rensavel, _ViewModel.CurrentPeriodDataType);
            var last = items.FirstOrDefault();
            if (last == null)
            {
                return;
            }

            NavigationService.Instance.ShowLastSportSession(last);
        }

        private void _HeartRateThreeRowCardView_Click(object sender, EventArgs e)
        {
            NavigationService.Instance.ShowHeartRateDetail(_HeartRateThreeRowCardView.GetCardView(),
                _HeartRateThreeRowCardView.GetTitleTextView());
        }

        private void _CloseImageView_Click(object sender, EventArgs e)
        {
            // The close button on the double-tap prompt goes through HideSyncProgress, which hides
            // the prompt and reloads the cards.
            HideSyncProgress();
        }

        private void _SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Stops the swipe spinner at once, because progress is shown in the ring. A pull while
            // a sync is already visible does nothing more.
            _SwipeRefreshLayout.Refreshing = false;
            if (_IsSyncVisible)
            {
                return;
            }

            // If a connection is still in progress, the refresh is refused with a toast and the
            // flag is cleared three seconds later on a background task. For example, a pull at
            // zero seconds is refused, but one made after three seconds goes through unless the
            // flag has been set again.
            if (MainApplication.Instance.AppStartedConnecting)
            {
                LogService.Instance.LogWrite("Dashboard.Refresh - skipping refresh, AppStartedConnecting = true still");
                MainApplication.Instance.ShowToast("Watch is processing previous request, try in a bit again.", ToastMessageViewType.Alert, ToastMessageViewStyle.PlainAlt);
                Task.Run(async () => {
                    await Task.Delay(3000);
                    MainApplication.Instance.AppStartedConnecting = false;
                });

                return;
            }

            ReloadSyncData();
        }

        private void _StepsCardView_Click(object sender, EventArgs e)
        {
            // Hands the ring, the steps card and three text views from inside the ring to the
            // steps detail navigation.
            NavigationService.Instance.ShowStepsDetail(_ProgressView, _StepsCardView,
                _ProgressView.FindViewById(Resource.Id.planValueTextView),
                _ProgressView.FindViewById(Resource.Id.planTextValueTextView),
                _ProgressView.FindViewById(Resource.Id.percentValueTextView));
        }

        /// <summary>
        /// Sizes the ring and the steps card once. The handler detaches itself first, so its own
        /// layout changes don't trigger it again.
        /// </summary>
        private void _MainLinearLayout_LayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            _SwipeRefreshLayout.LayoutChange -= _MainLinearLayout_LayoutChange;

            double screenHeight = Resources.DisplayMetrics.HeightPixels;

            int marginTopProgress = 20.dpToPx();
            int bottomViewHeight = _LayoutBottom.Height;
            // The space left is the screen height minus the bottom block, the top margin and 80 dp
            // for the tab bar. For example, with 1 dp = 2.5 px, a 2000 px screen and an 800 px
            // bottom block, 2000 - 800 - 50 - 200 leaves 950 px.
            double remainingScreenSpace = screenHeight - bottomViewHeight - marginTopProgress - 80.dpToPx(); // tab bar

            // The ring takes half of the remaining space, but never less than 160 dp. In the
            // example, half of 950 is 475, which is above 400, so 475 is kept.
            int progresViewSize = (int)(remainingScreenSpace / 2);
            if (progresViewSize < 160.dpToPx())
            {
                progresViewSize = 160.dpToPx();
            }

            // The steps card gets what is left after the ring and a 20 dp gap, also at least 160
            // dp. In the example, 950 - 475 - 50 gives 425. On short screens the two minimums can
            // together exceed the space that is left.
            int iconListViewHeight = (int)(remainingScreenSpace - progresViewSize - 20.dpToPx());
            if (iconListViewHeight < 160.dpToPx())
            {
                iconListViewHeight = 160.dpToPx();
            }

            FrameLayout.LayoutParams layoutParamsProgressView = new FrameLayout.LayoutParams(progresViewSize, progresViewSize);
            layoutParamsProgressView.Gravity = GravityFlags.CenterHorizontal;
            layoutParamsProgressView.TopMargin = 0;
            _ProgressView.LayoutParameters = layoutParamsProgressView;

            // The two crown images share the ring's layout params, so they are the same square in
            // the same centred spot.
            _DoubleTapTheCrownImageView.LayoutParameters = layoutParamsProgressView;
            _DoubleTapTheCrownEmptyImageView.LayoutParameters = layoutParamsProgressView;

            // The arrow is the same size but moved 45 dp to the right. Its TranslationX is
            // animated on top of this margin.
            FrameLayout.LayoutParams layoutParamsDoubleCrownArrow = new FrameLayout.LayoutParams(progresViewSize, progresViewSize);
            layoutParamsDoubleCrownArrow.Gravity = GravityFlags.CenterHorizontal;
            layoutParamsDoubleCrownArrow.TopMargin = 0;
            layoutParamsDoubleCrownArrow.LeftMargin = 45.dpToPx();
            _DoubleTapTheCrownArrowImageView.LayoutParameters = layoutParamsDoubleCrownArrow;

            // The steps card keeps its current width, gets the computed height and has 10 dp of
            // side margins.
            LinearLayout.LayoutParams layoutParamsIconListView = new LinearLayout.LayoutParams(_StepsCardView.Width, iconListViewHeight);
            layoutParamsIconListView.Gravity = GravityFlags.CenterHorizontal;
            layoutParamsIconListView.TopMargin = 0;
            layoutParamsIconListView.LeftMargin = 10.dpToPx();
            layoutParamsIconListView.RightMargin = 10.dpToPx();
            _StepsCardView.LayoutParameters = layoutParamsIconListView;

            // The chart frame is made 40 dp shorter than the computed card height.
            _StepsCardView.FrameChartView.LayoutParameters = new LinearLayout.LayoutParams(_StepsCardView.FrameChartView.Width, iconListViewHeight - 40.dpToPx());
        }

        /// <summary>
        /// Fills every card from the view model and registration settings. The try-catch only
        /// covers code that runs directly in this method. Exceptions raised later inside the posted
        /// UI actions, the CO2 callback or the Task.Run body are not caught here.
        /// </summary>
        private void Reload()
        {
            try
            {
                // Picks the CO2 unit by size, with one decimal: below 1000 it shows grams, below
                // one million kilograms, otherwise tonnes. For example, 1234.5 shows as "1.2kg"
                // and 2500000 as "2.5t".
                _ViewModel.GetCO2((co2) => {
                    RunOnUiThread(() => {
                        if (co2 < 1000)
                        {
                            _Co2ValueTextView.Text = string.Format("{0:0.0}g", co2);
                        }
                        else if (co2 < 1000000)
                        {
                            _Co2ValueTextView.Text = string.Format("{0:0.0}kg", co2 / 1000.0);
                        }
                        else
                        {
                            _Co2ValueTextView.Text = string.Format("{0:0.0}t", co2 / 1000000.0);
                        }
                    });
                });

                // Sets today's date as the period before the sport sessions are reloaded and the
                // cards below are read.
                _ViewModel.SetPeriodDate(DateTime.Now.Date);
                _ViewModel.ReloadSportModeSessions();

                RunOnUiThread(async () =>
                {
                    // The sleep card appears only when the sleep mode beta setting is on.
                    if (ContextService.Instance.Registration.SleepModeBeta)
                    {
                        _SleepCardView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _SleepCardView.Visibility = ViewStates.Gone;
                    }

                    // The goal falls back to 10000 when there is no registration. The n0 format
                    // adds the current culture's group separators, so in English it becomes
                    // "10,000" followed by the localised steps word.
                    float goal = 10000;
                    if (ContextService.Instance.Registration != null)
                    {
                        goal = ContextService.Instance.Registration.StepsGoal;
                    }

                    var subTitle = $"{goal:n0}" + " " + ValneRio.AndroidNative.Utils.Loc.GetString("dashboard_steps");
                    // When no sync is showing, the ring shows the period's Goal value as a
                    // percentage on a 0 to 100 scale, and the subtitle waits for the last-sync
                    // title. During a sync, the ring keeps its sync display.
                    if (!_IsSyncVisible)
                    {
                        _ProgressView.Reload($"{_ViewModel.DashboardPeriodData.CurrentPeriodData.Goal}%", subTitle, 0, 100, (double)_ViewModel.DashboardPeriodData.CurrentPeriodData.Goal);
                        _SubtitleTextView.Text = await _ViewModel.GetLastSyncDateTitleAsync();
                    }
                    else
                    {
                        _ProgressView.ShowSync();
                    }

                    // show sync help if the last sync is more than a day old
                    var currentDate = DateTime.Today;
                    var lastSyncDate = await _ViewModel.GetLastSyncDateAsync();
                    // Compares calendar dates. A last sync yesterday gives exactly one day, which
                    // is not more than one, so no help appears. Two days ago gives two days, so
                    // the sync help is shown.
                    if (currentDate - lastSyncDate.Date > TimeSpan.FromDays(1))
                    {
                        _ProgressView.ShowSyncHelp();
                    }
                });

                // The steps card reloads itself from the view model.
                _StepsCardView.Reload(_ViewModel);

                // distance
                if (ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Metric)
                {
                    // Metres are divided by 1000 and given one decimal. A trailing zero decimal is
                    // then removed for either separator, so 5000 m shows "5 km" and 5300 m shows
                    // "5.3 km".
                    _DistanceThreeRowCardView.Reload(ValneRio.AndroidNative.Utils.Loc.GetString("distance_title"),
                        string.Format("{0:0.0}", _ViewModel.DashboardPeriodData.CurrentPeriodData.Distance / 1000.0).Replace(".00", "").Replace(",0", "").Replace(".0", "") + " km", "",
                        _ViewModel.DashboardPeriodData.DistanceCardDifferenceType);
                }
                else
                {
                    // Imperial distance divides metres by 1609.34 and uses the same trimming, so
                    // 1609.34 m shows "1 mi".
                    _DistanceThreeRowCardView.Reload(ValneRio.AndroidNative.Utils.Loc.GetString("distance_title"),
                        string.Format("{0:0.0}", _ViewModel.DashboardPeriodData.CurrentPeriodData.Distance / 1609.34).Replace(".00", "").Replace(",0", "").Replace(".0", "") + " mi", "",
                        _ViewModel.DashboardPeriodData.DistanceCardDifferenceType);
                }

                // calories
                _CaloriesThreeRowCardView.Reload(ValneRio.AndroidNative.Utils.Loc.GetString("calories_title"),
                    (_ViewModel.DashboardPeriodData.CurrentPeriodData.Steps * HealthDataService.ENERGY_MULTIPLIER).ToString("0.#") + " cal", "",
                    _ViewModel.DashboardPeriodData.CaloriesCardDifferenceType);

                // The heart-rate card is shown for a heart-rate watch, or whenever a last
                // heart-rate date exists. The calories card's left margin is 1 dp next to it and 5
                // dp when it is hidden.
                bool showHeartRateView = BLEService.Instance.IsHRWatch;
                if (!showHeartRateView)
                {
                    if (!string.IsNullOrEmpty(_ViewModel.DashboardPeriodData.LastHeartRateDate))
                    {
                        showHeartRateView = true;
                    }
                }

                if (showHeartRateView)
                {
                    // heart rate
                    _HeartRateThreeRowCardView.Reload(ValneRio.AndroidNative.Utils.Loc.GetString("heart_rate_title"),
                        _ViewModel.DashboardPeriodData.LastHeartRate + " BPM", _ViewModel.DashboardPeriodData.LastHeartRateDate, CardDifferenceType.None);

                    _HeartRateThreeRowCardView.Visibility = ViewStates.Visible;

                    // Changes the calories card's existing LinearLayout params in place and
                    // assigns them back, so the new margin is applied.
                    LinearLayout.LayoutParams paramsX1 = _CaloriesThreeRowCardView.LayoutParameters as LinearLayout.LayoutParams;
                    paramsX1.LeftMargin = 1.dpToPx();
                    _CaloriesThreeRowCardView.LayoutParameters = paramsX1;
                }
                else
                {
                    _HeartRateThreeRowCardView.Visibility = ViewStates.Gone;

                    LinearLayout.LayoutParams paramsX1 = _CaloriesThreeRowCardView.LayoutParameters as LinearLayout.LayoutParams;
                    paramsX1.LeftMargin = 5.dpToPx();
                    _CaloriesThreeRowCardView.LayoutParameters = paramsX1;
                }

                // battery
                string levelText = "--";
                // -1 means the battery is unknown and shows as "--%". ReloadBatteryVersion sets -1
                // before each read.
                if (_ViewModel.BatteryLevel != -1)
                {
                    levelText = _ViewModel.BatteryLevel.ToString();
                }
                _BatteryValueTextView.Text = levelText + "%";

                // distance last sport mode
                if (ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Metric)
                {
                    // Adds the unit to the view model's distance text. A null date text becomes
                    // empty.
                    _LastSportSessionCardView.Reload(_ViewModel.LastSportModeSessionDistanceText + " km", _ViewModel.LastSportModeSessionDateText ?? "");
                }
                else
                {
                    _LastSportSessionCardView.Reload(_ViewModel.LastSportModeSessionDistanceText + " mi", _ViewModel.LastSportModeSessionDateText ?? "");
                }

                // Slower work runs on a background task. Views are only touched through
                // RunOnUiThread.
                Task.Run(async () =>
                {
                    // recalc distance
                    var lastSportSession = _ViewModel.LastSportSession;
                    // With no last session the distance is skipped, and the sleep card is still
                    // refreshed.
                    if (lastSportSession != null)
                    {
                        // Computes the distance from the session's stored GPS entries and
                        // overwrites the text set above. With no entries, the text from the view
                        // model stays.
                        var entries = await lastSportSession.GetLocationEntriesAsync();
                        if (entries != null && entries.Count > 0)
                        {
                            RunOnUiThread(() => {
                                _LastSportSessionCardView.SetDistance(entries.Distance());
                            });
                        }
                    }

                    if (ContextService.Instance.Registration.SleepModeBeta)
                    {
                        // Once sleep data is loaded from storage, the latest sleep session is
                        // shown. Null makes the card show its empty state.
                        HealthDataService.Instance.LoadSleepDataFromStorage(() => {
                            var sleepRecord = _ViewModel.GetLastSleepModeSession();
                            RunOnUiThread(async () =>
                            {
                                if (sleepRecord != null)
                                {
                                    _SleepCardView.Reload(sleepRecord);
                                }
                                else
                                {
                                    _SleepCardView.Reload(null);
                                }
                            });
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                // Logs the exception and, when AppCenter is available, reports it there too.
                LogService.Instance.LogWrite(ex.ToString());
                LogService.Instance.AppCenter?.TrackError(ex);
            }
        }

        /// <summary>
        /// Switches the ring to sync mode. The flag is set first so that any Reload running
        /// meanwhile keeps the sync display. The prompt views and the arrow animation are cleared,
        /// and the normal subtitle colour is restored.
        /// </summary>
        private void ShowSyncProgress()
        {
            _IsSyncVisible = true;
            if (_Animator != null)
            {
                _Animator.End();
            }

            _DoubleTapTheCrownImageView.Visibility = ViewStates.Gone;
            _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Gone;
            _DoubleTapTheCrownEmptyImageView.Visibility = ViewStates.Gone;
            _CloseImageView.Visibility = ViewStates.Gone;
            _SubtitleTextView.SetTextColor(_SubtitleTextColor);

            _ProgressView.Visibility = ViewStates.Visible;
            _ProgressView.ShowSync();
            _SubtitleTextView.Text = ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_sync_in_progress");
        }

        /// <summary>
        /// Posts to the UI thread, so background callbacks can call it. It clears the sync flag,
        /// removes the prompt, restores the subtitle and ring, and calls Reload so the cards show
        /// the data just synced.
        /// </summary>
        private void HideSyncProgress()
        {
            RunOnUiThread(async () =>
            {
                _IsSyncVisible = false;
                _DoubleTapTheCrownImageView.Visibility = ViewStates.Gone;
                _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Gone;
                _DoubleTapTheCrownEmptyImageView.Visibility = ViewStates.Gone;
                _CloseImageView.Visibility = ViewStates.Gone;
                _SubtitleTextView.SetTextColor(_SubtitleTextColor);

                _SubtitleTextView.Text = await _ViewModel.GetLastSyncDateTitleAsync();

                _ProgressView.Visibility = ViewStates.Visible;
                _ProgressView.HideSync();
                Reload();
            });
        }

        /// <summary>
        /// Every caller in this class runs it on the UI thread. A date is added in brackets,
        /// converted to local time in day.month.year form. A collection redraws the steps chart.
        /// </summary>
        private void RefreshSyncProgress(string progressText, DateTime? dateTime = null, IEnumerable<ChartData> collection = null, bool heartRate = false)
        {
            if (dateTime == null)
            {
                _SubtitleTextView.Text = progressText;
            }
            else
            {
                _SubtitleTextView.Text = progressText + " (" + dateTime.Value.ToLocalTime().ToString("dd.MM.yyyy") + ")";
            }

            if (collection != null)
            {
                _StepsCardView.ReloadStepsChart(collection);
            }
        }

        /// <summary>
        /// Replaces the ring with the double-tap prompt, its animated arrow and a close button.
        /// This is shown when a connection fails and again on resume if it was visible before.
        /// </summary>
        private void ShowDoubleTapTheCrown()
        {
            _SubtitleTextView.Text = ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_please_double_tap");
            _SubtitleTextView.SetTextColor(Style.COLOR_CHART_PRIMARY);
            _DoubleTapTheCrownImageView.Visibility = ViewStates.Visible;
            _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Visible;
            _CloseImageView.Visibility = ViewStates.Visible;
            StartArrowAnimation();
            _ProgressView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Ends any running animator and starts a new one from 0 to 100 over 500 ms with
        /// deceleration. It repeats forever, reversing each time. The end handler is removed before
        /// it is added, so at most one subscription exists.
        /// </summary>
        private void StartArrowAnimation()
        {
            if (_Animator != null)
            {
                _Animator.End();
            }
            _Animator = ValueAnimator.OfFloat(0, 100);
            _Animator.AddUpdateListener(this);
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = ValueAnimator.Infinite;
            _Animator.AnimationEnd -= _Animator_AnimationEnd;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(500);
            _Animator.SetInterpolator(new DecelerateInterpolator());
            _Animator.Start();
        }

        /// <summary>
        /// Detaches itself when the animation ends.
        /// </summary>
        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;
        }

        /// <summary>
        /// Maps the animated value from 0 to 100 onto a shift of 0 to about 33 px. For example, 60
        /// moves the arrow 20 px to the right.
        /// </summary>
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            var animatorValue = (float)animation.AnimatedValue;
            _DoubleTapTheCrownArrowImageView.TranslationX = animatorValue / 3f;
        }

        /// <summary>
        /// Stops if Bluetooth is off. Otherwise it shows sync progress on the UI thread and, 250 ms
        /// later on a background thread, clears the steps and battery flags and starts the data
        /// read.
        /// </summary>
        protected void ReloadSyncData()
        {
            BluetoothAdapter bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            if (bluetoothAdapter != null && !bluetoothAdapter.IsEnabled)
            {
                MainApplication.Instance.ShowAlert("", "Bluetooth on your phone is off, please turn it on.");
                return;
            }

            ShowSyncProgress();
            Task.Run(async () =>
            {
                await Task.Delay(250);
                _ReadingSteps = false;
                _ReloadingBattery = false;
                ReloadDataDirect();
            });
        }

        /// <summary>
        /// Runs on a background thread. With no paired device, it resets the sync and shows a
        /// toast. If the device is paired but not connected, it waits 500 ms and connects, then 500
        /// ms after connecting goes on to the finish step. If the device is already connected, it
        /// finishes at once and then reports connected.
        /// </summary>
        public void ReloadDataDirect(bool showConnected = true)
        {
            LogService.Instance.LogWrite("DataSync start from UI");

            if (!BLEService.Instance.DevicePaired)
            {
                LogService.Instance.LogWrite("Device not paired");
                RunOnUiThread(() =>
                {
                    _ReadingSteps = false;
                    _ReloadingBattery = false;
                    _Refreshing = false;
                    HideSyncProgress();
                    MainApplication.Instance.ShowToast(ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_no_paired_device"), ToastMessageViewType.Alert, ToastMessageViewStyle.NativeAlt);
                });

                return;
            }

            if (!BLEService.Instance.DeviceConnected)
            {
                LogService.Instance.LogWrite("Device not connected, connecting...");
                Task.Run(async () =>
                {
                    await Task.Delay(500);
                    ConnectWatchWithCallback(() => {
                        LogService.Instance.LogWrite("Device connected");
                        RunOnUiThread(() =>
                        {
                            if (showConnected)
                            {
                                ShowDeviceConnected();
                            }
                        });

                        Task.Run(async () =>
                        {
                            await Task.Delay(500);
                            ReloadDataDirectFinish();
                        });
                    });
                });
            }
            else
            {
                ReloadDataDirectFinish();

                if (showConnected)
                {
                    ShowDeviceConnected();
                }
            }
        }

        /// <summary>
        /// Saves the current local time, formatted as "dd.MM.yyyy HH:mm", under the last-used sync
        /// key. It then starts the read chain on the UI thread.
        /// </summary>
        private void ReloadDataDirectFinish()
        {
            LogService.Instance.LogWrite("Device connected, reloading data and sync");
            Task.Run(async () =>
            {
                await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastUsedSyncDateUTC.ToString(), SecureDataStorageRegistrationKeys.LastUsedSyncDateUTC.ToString(), DateTime.Now.ToString("dd.MM.yyyy HH:mm"));
            });

            RunOnUiThread(() =>
            {

                // show blank for now
                _BatteryValueTextView.Text = "--";
                // Draws today's stored steps in the chart while the sync is running.
                IEnumerable<ChartData> collection = _ViewModel.GetStepsChartData(DateTime.Now.Date, DateTime.Now.Date);
                RefreshSyncProgress(ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_sync_in_progress"), null, collection);

                LogService.Instance.LogWrite("Read battery");
                // The chain runs in this order: battery read, 250 ms, sport-mode state, 500 ms,
                // firmware version, and then, only when the version string is not empty, 500 ms
                // and ReadSteps. Each step starts from the previous step's callback.
                ReloadBatteryVersion(() => {
                    Task.Run(async () => {
                        await Task.Delay(250);
                        RunOnUiThread(async () => {
                            LogService.Instance.LogWrite("Read steps");
                            await BLEService.Instance.ReadSportModeStateRunning((result) => {
                                RunOnUiThread(async () => {
                                    // The sport-mode badge is on only when a result exists and
                                    // reports Running.
                                    SetSportModeBadge(result != null && result.Running);

                                    await Task.Delay(500);
                                    BLEService.Instance.ReadVersion((v, s) => {
                                        RunOnUiThread(async () => {
                                            if (!string.IsNullOrEmpty(s))
                                            {
                                                LogService.Instance.LogWrite("FW Version: " + s);
                                                await Task.Delay(500);
                                                ReadSteps();
                                            }
                                        });
                                    });
                                });
                            });
                        });
                    });
                });

                // The fitness load runs at most once per resume, because the flag stays set until
                // OnPause.
                if (!_FitnessApiInitialized)
                {
                    _FitnessApiInitialized = true;
                    LoadDataFromFitnessApi();
                }
            });
        }

        private void LoadDataFromFitnessApi()
        {
        }

        /// <summary>
        /// Aborts the sync if a battery read is already in progress, or if no device id or name is
        /// stored; the second case also shows a toast. Otherwise it marks the read in progress and
        /// sets BatteryLevel to -1 so an intermediate Reload shows "--". On a positive level it
        /// stores the level, waits 150 ms, sets the watch time and calls finished.
        /// </summary>
        private void ReloadBatteryVersion(Action finished)
        {
            LogService.Instance.LogWrite("ReloadBatteryVersion");
            if (_ReloadingBattery)
            {
                LogService.Instance.LogWrite("ReloadBatteryVersion already reloading");
                _ReadingSteps = false;
                _ReloadingBattery = false;
                _Refreshing = false;
                HideWait();
                HideSyncProgress();
                return;
            }

            if (string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceId) || string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceName))
            {
                LogService.Instance.LogWrite("ReloadBatteryVersion no device");
                _ReadingSteps = false;
                _ReloadingBattery = false;
                _Refreshing = false;
                HideWait();
                HideSyncProgress();
                MainApplication.Instance.ShowToast(ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_no_paired_device"), ToastMessageViewType.Alert, ToastMessageViewStyle.NativeAlt);
                return;
            }

            _ReloadingBattery = true;
            _ViewModel.BatteryLevel = -1;
            LogService.Instance.LogWrite("ReloadBatteryVersion read from device");
            BLEService.Instance.ReadBattery((log, level) => {
                LogService.Instance.LogWrite("ReloadBatteryVersion.Device, have value");
                // -100 from the battery read is handled as an error and aborts the sync; any other
                // negative value also aborts, but keeps BatteryLevel at -1 and leaves the steps and
                // refresh flags as they are. 0 comes with the read's log lines and changes nothing.
                if (level == -100)
                {
                    LogService.Instance.LogWrite("ReloadBatteryVersion.Device, error value");
                    _ViewModel.BatteryLevel = -1;
                    _ReadingSteps = false;
                    _ReloadingBattery = false;
                    _Refreshing = false;
                    HideWait();
                    HideSyncProgress();
                }
                else if (level > 0)
                {
                    LogService.Instance.LogWrite("ReloadBatteryVersion.Device, value OK");
                    _ViewModel.BatteryLevel = level;
                    Task.Run(async () => {
                        await Task.Delay(150);
                        LogService.Instance.LogWrite("ReloadBatteryVersion.Device, set time");
                        RunOnUiThread(async () => {
                            var now = DateTime.Now;
                            await BLEService.Instance.SetTimeDirect(now.Hour, now.Minute);
                            finished.Invoke();
                        });
                    });
                }
                else if (level < 0)
                {
                    _ReloadingBattery = false;
                    HideWait();
                    HideSyncProgress();
                }
            });
        }

        private bool breakConnectWatchWithCallback;
        /// <summary>
        /// Stops with a toast if no device is paired. On PairNotFound or Error it resets the sync
        /// and shows the double-tap prompt. When the device is connected, it sets the watch clock
        /// to UTC and to local hours and minutes, reports connected and calls the callback. Any
        /// other result while not connected does nothing.
        /// </summary>
        private void ConnectWatchWithCallback(Action callback)
        {
            breakConnectWatchWithCallback = false;

                if (!BLEService.Instance.DevicePaired)
                {
                    RunOnUiThread(() =>
                    {
                        _ReadingSteps = false;
                        _ReloadingBattery = false;
                        _Refreshing = false;
                        HideSyncProgress();
                        MainApplication.Instance.ShowToast(ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_no_paired_device"), ToastMessageViewType.Alert, ToastMessageViewStyle.NativeAlt);
                    });

                    return;
                }

                // Starts as Error and is replaced by the result passed to the connect callback.
                BLEService.ConnectResult connectResult = BLEService.ConnectResult.Error;
                BLEService.Instance.ConnectDevice(false, async (result) =>
                {
                    connectResult = result;
                    if (connectResult == BLEService.ConnectResult.PairNotFound || connectResult == BLEService.ConnectResult.Error)
                    {
                        _ReadingSteps = false;
                        _ReloadingBattery = false;
                        _Refreshing = false;
                        HideWait();
                        HideSyncProgress();
                        ShowDoubleTapTheCrown();
                    }
                    else if (BLEService.Instance.DeviceConnected)
                    {
                        await BLEService.Instance.SetRTCUTC();
                        var now = DateTime.Now;
                        await BLEService.Instance.SetTimeDirect(now.Hour, now.Minute);
                        ShowDeviceConnected();
                        callback?.Invoke();
                    }
                }, true, wopDataSync: true);
        }

        /// <summary>
        /// Aborts the sync if a steps read is already in progress or the device has disconnected.
        /// Otherwise it sends command 0x04. Its completion callback stores the daily steps in the
        /// view model and starts the full sync on the UI thread; the other two callbacks are
        /// ignored.
        /// </summary>
        private void ReadSteps()
        {
            if (_ReadingSteps)
            {
                RunOnUiThread(() =>
                {
                    _ReadingSteps = false;
                    _ReloadingBattery = false;
                    _Refreshing = false;
                    HideSyncProgress();
                });

                return;
            }

            if (!BLEService.Instance.DeviceConnected)
            {
                LogService.Instance.LogWrite("Device disconnected");
                RunOnUiThread(() =>
                {
                    _ReadingSteps = false;
                    _ReloadingBattery = false;
                    _Refreshing = false;
                    HideSyncProgress();
                });

                return;
            }

            LogService.Instance.LogWrite("Read steps 0x04 command");
            // Set before the command is sent, so that a second ReadSteps arriving before
            // completion aborts the sync.
            _ReadingSteps = true;
            BLEService.Instance.ReadRealtimeSensor(0x04,
                                                    (obj) =>
                                                    {
                                                    },
                                                    (obj) =>
                                                    {
                                                        _ReadingSteps = false;
                                                        LogService.Instance.LogWrite(string.Format("Daily steps: {0}", obj));
                                                        RunOnUiThread(() =>
                                                        {
                                                            LogService.Instance.LogWrite("Daily steps done, sync full now");
                                                            _ViewModel.DailySteps = obj;

                                                            StartRefresh();
                                                        });
                                                    },
                                                    (arg1, arg2) =>
                                                    {
                                                    });
        }

        /// <summary>
        /// Runs on the UI thread. A disconnect resets and hides the sync. If a sync is already
        /// running, it returns without touching the UI. Otherwise DataSync runs, and a sync event
        /// type not matched in the branches below starts the heart-rate sync. Its Finished event
        /// starts the sleep sync, and the sleep Finished event completes the whole process.
        /// </summary>
        private void StartRefresh()
        {
            LogService.Instance.LogWrite("Syncing full now...");

            if (!BLEService.Instance.DeviceConnected)
            {
                LogService.Instance.LogWrite("Device disconnected");
                _ReadingSteps = false;
                _ReloadingBattery = false;
                _Refreshing = false;
                HideSyncProgress();
                return;
            }

            if (_Refreshing)
            {
                LogService.Instance.LogWrite("Already refreshing, ending here");
                return;
            }

            _Refreshing = true;

            LogService.Instance.LogWrite("DataSync starting here...");
            BLEService.Instance.DataSync(
                (obj) =>
                {
                },
                (obj, text, dateTime) =>
                {
                    // A device-not-connected event resets all three flags and hides the sync on
                    // the UI thread.
                    if (obj == BLEService.DataSyncEventType.DeviceNotConnected)
                    {
                        LogService.Instance.LogWrite("DataSync device error not connected");
                        RunOnUiThread(() =>
                        {
                            _ReadingSteps = false;
                            _ReloadingBattery = false;
                            _Refreshing = false;
                            HideSyncProgress();
                        });
                    }
                    else if (obj == BLEService.DataSyncEventType.DeviceConnected)
                    {
                        LogService.Instance.LogWrite("DataSync device connected");
                    }
                    else if (obj == BLEService.DataSyncEventType.ReloadDashboard)
                    {
                    }
                    else if (obj == BLEService.DataSyncEventType.Progress)
                    {
                        LogService.Instance.LogWrite("DataSync device connecting");
                    }
                    else if (obj == BLEService.DataSyncEventType.Data)
                    {
                        RunOnUiThread(() =>
                        {
                            // Only data with a date updates the subtitle and redraws that day's
                            // chart. Data without a date is only logged.
                            string info = dateTime.HasValue ? dateTime.Value.ToString() : string.Empty;
                            if (dateTime.HasValue)
                            {
                                LogService.Instance.LogWrite("DataSync received for date: " + info);
                                IEnumerable<ChartData> collection = _ViewModel.GetStepsChartData(dateTime.Value.Date, dateTime.Value.Date);
                                RefreshSyncProgress(text, dateTime, collection);
                            }
                            else
                            {
                                LogService.Instance.LogWrite("DataSync no date in data, not recorded" + info);
                            }
                        });
                    }
                    else
                    {
                        // Any event type not handled above moves on to the heart-rate sync.
                        RunOnUiThread(() =>
                        {
                            RefreshSyncProgress(ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_syncing_heart_rate"));

                            BLEService.Instance.DataSyncHR(
                                logText =>
                                {
                                },
                                (hrEvent, hrText, hrDate) =>
                                {
                                    if (hrEvent == BLEService.DataSyncEventType.Finished)
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            RefreshSyncProgress(ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_syncing_sleep"));
                                            BLEService.Instance.DataSyncSleep(
                                                (log) =>
                                                {
                                                },
                                                (eventType, message, date) =>
                                                {
                                                    if (eventType == BLEService.DataSyncEventType.Data)
                                                    {
                                                        RunOnUiThread(() =>
                                                        {
                                                            if (date != null && date.HasValue)
                                                            {
                                                                // Shows which date's sleep data is being received.
                                                                // Events without a date leave the subtitle
                                                                // unchanged.
                                                                RefreshSyncProgress(ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_syncing_sleep_data_for_date") + " " + date?.ToString("dd.MM.yyyy"));
                                                            }
                                                        });
                                                    }
                                                    else if (eventType == BLEService.DataSyncEventType.Finished)
                                                    {
                                                        // Saves the completion time, in the same local
                                                        // format, under the last-used sync key.
                                                        Task.Run(async () => {
                                                            await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastUsedSyncDateUTC.ToString(), SecureDataStorageRegistrationKeys.LastUsedSyncDateUTC.ToString(), DateTime.Now.ToString("dd.MM.yyyy HH:mm"));
                                                        });

                                                        RunOnUiThread(async () =>
                                                        {
                                                            await BLEService.Instance.SetRTCUTC();

                                                            // Compares the daily steps read by ReadSteps with
                                                            // the sum of today's synced chart values. The result
                                                            // is only logged.
                                                            IEnumerable<ChartData> collection = _ViewModel.GetStepsChartData(DateTime.Now.Date, DateTime.Now.Date);
                                                            double dataDailySumSteps = collection.Sum(x => x.Value);
                                                            LogService.Instance.LogWrite($"After Sync Check Steps: Daily: {_ViewModel.DailySteps}, From Sync: {(int)dataDailySumSteps}");

                                                            // save last sync data to cloud storage
                                                            if (!string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceId))
                                                            {
                                                                // The stored last-sync date and steps are parsed
                                                                // only when both are present; otherwise MinValue and
                                                                // 0 are used. The parsed date has no kind, so
                                                                // ToUniversalTime treats it as local time. The empty
                                                                // catch swallows parse, storage and upload errors,
                                                                // so the flags below are still cleared.
                                                                try
                                                                {
                                                                    string lastSync = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastSyncDateUTC.ToString(), SecureDataStorageRegistrationKeys.LastSyncDateUTC.ToString());
                                                                    string lastSteps = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastSyncSteps.ToString(), SecureDataStorageRegistrationKeys.LastSyncSteps.ToString());
                                                                    DateTime lastSyncDate = DateTime.MinValue;
                                                                    int lastStepsValue = 0;
                                                                    if (!string.IsNullOrEmpty(lastSync) && !string.IsNullOrEmpty(lastSteps)) {
                                                                        lastSyncDate = DateTime.ParseExact(lastSync, "dd.MM.yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                                                                        lastStepsValue = int.Parse(lastSteps);
                                                                    }
                                                                    LastSyncData lastSyncData = new LastSyncData()
                                                                    {
                                                                        LastSyncDateUTC = lastSyncDate.ToUniversalTime(),
                                                                        LastSyncSteps = lastStepsValue
                                                                    };
                                                                    // Serialises without indentation, leaves out null
                                                                    // values and keeps default values.
                                                                    string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(lastSyncData, Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include });

                                                                    // Saves the JSON under the device-backups type for
                                                                    // the user, then uploads using two names built from
                                                                    // the storage type, the user id and the device id.
                                                                    DataStorageService.Instance.DataStorageFactory.Save(DataStorageType.devicebackups, ContextService.Instance.UserId, DataStorageHealthDataKeys.LastSyncDate.ToString(), jsonData);
                                                                    DataStorageService.Instance.CloudStorageService.UploadFile(DataStorageType.devicebackups + ContextService.Instance.UserId + ".txt", DataStorageType.devicebackups + "-" + ContextService.Instance.UserId + "-" + SecureDataStorageService.Instance.DeviceId + ".data");

                                                                }
                                                                catch { }
                                                            }

                                                            // Clears all three sync flags so a new
                                                            // pull-to-refresh can start. HideSyncProgress then
                                                            // reloads the cards with the synced data.
                                                            _ReadingSteps = false;
                                                            _ReloadingBattery = false;
                                                            _Refreshing = false;
                                                            HideSyncProgress();
                                                            LoadDataFromFitnessApi();
                                                        });
                                                    }
                                                });
                                        });
                                    }
                                });
                        });
                    }
                }
            );
        }

        /// <summary>
        /// Posts to the UI thread, so callers on any thread can use it. It shows the connected text
        /// and today's steps chart.
        /// </summary>
        private void ShowDeviceConnected()
        {
            RunOnUiThread(() =>
            {
                IEnumerable<ChartData> collection = _ViewModel.GetStepsChartData(DateTime.Now.Date, DateTime.Now.Date);
                RefreshSyncProgress(ValneRio.AndroidNative.Utils.Loc.GetString("sync_dialog_connected"), null, collection);
            });
        }
    }
}
