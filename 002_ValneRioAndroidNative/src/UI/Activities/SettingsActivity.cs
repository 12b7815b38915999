/*
 * Builds and runs the settings screen: it reads the stored registration to set up menu rows, unit
 * selectors and switches, and writes changes back through Save, which serializes the whole
 * registration into secure storage. OnCreate finds and styles every view once, OnResume attaches
 * all click, switch and tab handlers and OnPause removes the same set, so handlers are live only
 * while the screen is in front. Most rows only open another screen through NavigationService,
 * passing a NewDeviceViewModel built around the current registration. The watch version is read
 * over Bluetooth, connecting first if needed, and results come back through callbacks that are
 * moved onto the UI thread before touching views.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using Plugin.FilePicker;
using ValneRio.AndroidNative.UI.Bottom;
using ValneRio.AndroidNative.UI.Layout;
using ValneRio.AndroidNative.Utils;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Services;
using Xamarin.Essentials;
using DistanceUnits = ValneRio.Core.NetStandard.Models.DistanceUnits;
using ConnectResult = ValneRio.Services.BLEService.ConnectResult;
using ValneRio.AndroidNative.UI.Views;
using Google.Android.Material.BottomNavigation;
using Plugin.CurrentActivity;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Core.NetStandard.Interfaces;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Bluetooth;
using ValneRio.Core.NetStandard;
using Android.Content.Res;
using Google.Android.Material.Tabs;
using AndroidX.CardView.Widget;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// AdjustPan makes the soft keyboard pan the window over the focused field instead of resizing
    /// the layout.
    /// </summary>
    [Activity(WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class SettingsActivity : BaseActivity
    {
        /// <summary>
        /// View references are looked up once in OnCreate; OnResume and OnPause use them to attach
        /// and detach handlers, so they must all be set before the screen resumes.
        /// </summary>
        private TextView _TitleTextView;
        private CardView _DevCardView;
        private CardView _WatchSettingsCardView;
        private CardView _RegistrationSettingsCardView;
        private CardView _SportModeCardView;
        private CardView _ConditionsCardView;
        private CardView _SleepModeCardView;
        private TextView _VersionTextView;
        private MenuItemView _ShowLogMenuItemView;
        private MenuItemView _ExportMenuItemView;
        private MenuItemView _NotificationsTestMenuItemView;
        private MenuItemView _ConnectAWatchMenuItemView;
        private MenuItemView _CalibrateTheHandsMenuItemView;
        private MenuItemView _RegisterYourWatchMenuItemView;
        private MenuItemView _AllowHealtDataAccessMenuItemView;
        private MenuItemView _GoalsMenuItemView;
        private MenuItemView _HearRateRecordTimeItemView;
        private MenuItemView _WeeklyWorkoutGoalItemView;
        private MenuItemView _BodyMeasurementsMenuItemView;
        private MenuItemView _DistanceMenuItemView;
        private SegmentedTabLayoutView _DistanceSegmentedView;
        private MenuItemView _WeightMenuItemView;
        private SegmentedTabLayoutView _WeightSegmentedView;
        private MenuItemView _GpsSportModeMenuItemView;
        private MenuItemView _SleepModeModeMenuItemView;
        private MenuItemView _GeneralConditionsMenuItemView;
        private MenuItemView _SupportMenuItemView;
        private MenuItemView _FirmwareUpdateMenuItemView;
        private FixedMaterialButton _ReadVersionButton;
        private FixedMaterialButton _WatchDeviceIdButton;

        /// <summary>
        /// Set to true only inside the posted setup callbacks in OnCreate; until then the matching
        /// TabSelected handler returns early, so no tab event raised while the selector is being
        /// built can overwrite the stored unit.
        /// </summary>
        bool _DistanceSegmentInitialized;
        bool _WeightSegmentInitialized;
        /// <summary>
        /// While true, the tab handlers and Save skip persisting the registration.
        /// </summary>
        private bool _Reloading;

        /// <summary>
        /// Opens the settings screen from whatever activity is current, using a fade in place of
        /// the default transition.
        /// </summary>
        public static void StartActivity(bool clearRoot = false)
        {
            BottomNavigationView tab = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById<BottomNavigationView>(Resource.Id.navigation);

            Intent intent = new Intent(Application.Context, typeof(SettingsActivity));

            // With ClearTask and NewTask together, the settings screen starts a fresh task and
            // every activity below it is dropped, so back leaves the app instead of returning to
            // the previous screen.
            if (clearRoot)
            {
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.NewTask);
            }

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
        }

        /// <summary>
        /// Layout and chrome options read by BaseActivity: no action bar or back button, but the
        /// bottom tab bar is shown.
        /// </summary>
        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_NoActionBar,
                ContentViewId = Resource.Layout.layout_nav_settings,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = true,
                ShowTabBar = true
            };
        }

        /// <summary>
        /// Finds, styles and labels every view; the whole body sits in one try block, so a failure
        /// is logged and sent to App Center if that client exists, and any views after the failing
        /// step stay unset.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                _DistanceSegmentInitialized = false;
                _WeightSegmentInitialized = false;

                _TitleTextView = FindViewById<TextView>(Resource.Id.settings_title_textView);
                Style.StyleLabel_PageTitle(_TitleTextView);
                _TitleTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 32);
                _TitleTextView.Text = Loc.GetString("settings_title");

                _VersionTextView = FindViewById<TextView>(Resource.Id.settings_version_textView);

                Style.StyleLabel(_VersionTextView);

                // Builds the version label as the localized prefix, the version name and the
                // version code in parentheses, e.g. VersionName 2.1.0 and VersionCode 45 give
                // "<prefix> 2.1.0 (45)"; if either lookup yields null the label keeps its layout
                // text.
                if (PackageName != null)
                {
                    PackageInfo packageInfo = PackageManager.GetPackageInfo(PackageName, 0);

                    if (packageInfo != null)
                    {
                        _VersionTextView.Text = Loc.GetString("settings_app_version") + " " + packageInfo.VersionName + " (" + packageInfo.VersionCode.ToString() + ")";
                    }
                }

                _DevCardView = FindViewById<CardView>(Resource.Id.dev_cardView);
                _DevCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

                _WatchSettingsCardView = FindViewById<CardView>(Resource.Id.watch_settings_cardView);
                _WatchSettingsCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

                _RegistrationSettingsCardView = FindViewById<CardView>(Resource.Id.registration_settings_cardView);
                _RegistrationSettingsCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

                _ConditionsCardView = FindViewById<CardView>(Resource.Id.conditions_cardView);
                _ConditionsCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

                _SportModeCardView = FindViewById<CardView>(Resource.Id.sport_mode_mode_cardView);
                _SportModeCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

                _SleepModeCardView = FindViewById<CardView>(Resource.Id.sleep_mode_mode_cardView);
                _SleepModeCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);



                _ShowLogMenuItemView = FindViewById<MenuItemView>(Resource.Id.show_log_menuItemView);
                _ShowLogMenuItemView.Reload(Loc.GetString("settings_show_log"), true, false, false);

                _ExportMenuItemView = FindViewById<MenuItemView>(Resource.Id.export_menuItemView);
                _ExportMenuItemView.Reload(Loc.GetString("settings_export"), true, false, false);

                _NotificationsTestMenuItemView = FindViewById<MenuItemView>(Resource.Id.notifications_test_menuItemView);
                _NotificationsTestMenuItemView.Reload(Loc.GetString("settings_notification_test"), false, false, false);

                _ConnectAWatchMenuItemView = FindViewById<MenuItemView>(Resource.Id.connect_a_watch_menuItemView);
                _ConnectAWatchMenuItemView.Reload(Loc.GetString("settings_connect"), true, false, false);

                _CalibrateTheHandsMenuItemView = FindViewById<MenuItemView>(Resource.Id.calibrate_menuItemView);
                _CalibrateTheHandsMenuItemView.Reload(Loc.GetString("settings_calibrate"), true, false, false);

                _RegisterYourWatchMenuItemView = FindViewById<MenuItemView>(Resource.Id.register_your_watch_menuItemView);
                _RegisterYourWatchMenuItemView.Reload(Loc.GetString("settings_register"), true, false, false);

                _AllowHealtDataAccessMenuItemView = FindViewById<MenuItemView>(Resource.Id.allow_health_data_acess_menuItemView);
                // This row is labelled and then hidden, so it takes no space in the layout.
                _AllowHealtDataAccessMenuItemView.Reload(Loc.GetString("settings_data_access"), false, false, false);
                _AllowHealtDataAccessMenuItemView.Visibility = ViewStates.Gone;

                _GoalsMenuItemView = FindViewById<MenuItemView>(Resource.Id.goals_menuItemView);
                _GoalsMenuItemView.Reload(Loc.GetString("settings_goals"), true, false, false);

                _HearRateRecordTimeItemView = FindViewById<MenuItemView>(Resource.Id.heart_rate_record_time_menuItemView);
                _HearRateRecordTimeItemView.Reload(Loc.GetString("settings_heart_rate_record_time"), true, false, false);

                _WeeklyWorkoutGoalItemView = FindViewById<MenuItemView>(Resource.Id.weekly_workout_menuItemView);
                _WeeklyWorkoutGoalItemView.Reload(Loc.GetString("settings_weekly_workout_goal"), true, false, false);

                _BodyMeasurementsMenuItemView = FindViewById<MenuItemView>(Resource.Id.body_measurements_menuItemView);
                _BodyMeasurementsMenuItemView.Reload(Loc.GetString("settings_measurement"), true, false, false);

                _DistanceMenuItemView = FindViewById<MenuItemView>(Resource.Id.distance_menuItemView);
                _DistanceMenuItemView.Reload(Loc.GetString("settings_distance"), true, false, false);
                _DistanceSegmentedView = FindViewById<SegmentedTabLayoutView>(Resource.Id.distance_segmented);
                // Tab order matters: position 0 is miles and position 1 is kilometers, and the
                // distance handler maps positions the same way.
                _DistanceSegmentedView.SetupWithStrings(new string[] { "mi", "km" });
                // Post runs the selection after the selector has been laid out. The flag is raised
                // before SelectPage so that selecting page 1 is not blocked by the guard; for
                // miles nothing is selected and the default first tab stands.
                _DistanceSegmentedView.Post(() =>
                {
                    _DistanceSegmentInitialized = true;

                    if (ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Kilometers)
                    {
                        _DistanceSegmentedView.SelectPage(1);
                    }
                });

                _WeightMenuItemView = FindViewById<MenuItemView>(Resource.Id.weight_menuItemView);
                _WeightMenuItemView.Reload(Loc.GetString("settings_weight"), true, false, false);
                _WeightSegmentedView = FindViewById<SegmentedTabLayoutView>(Resource.Id.weight_segmented);
                // Position 0 is pounds and position 1 is kilograms, matching the weight tab
                // handler.
                _WeightSegmentedView.SetupWithStrings(new string[] { "lbs", "kg" });
                // Same deferred setup as the distance selector: the guard is opened first, then
                // page 1 is selected only when the stored unit is kilograms.
                _WeightSegmentedView.Post(() =>
                {
                    _WeightSegmentInitialized = true;

                    if (ContextService.Instance.Registration.WeightUnits == WeightUnits.Kilograms)
                    {
                        _WeightSegmentedView.SelectPage(1);
                    }
                });

                _GpsSportModeMenuItemView = FindViewById<MenuItemView>(Resource.Id.sport_mode_menuItemView);
                // The last argument seeds the switch from the registration: it is true only when
                // WorkoutGPSRecord is GPSOn, any other value shows it off.
                _GpsSportModeMenuItemView.Reload(Loc.GetString("settings_gps"), false, false, true, ContextService.Instance.Registration.WorkoutGPSRecord == WorkoutGPSRecord.GPSOn);

                _SleepModeModeMenuItemView = FindViewById<MenuItemView>(Resource.Id.sleep_mode_menuItemView);
                // The switch starts from the stored SleepModeBeta value.
                _SleepModeModeMenuItemView.Reload(Loc.GetString("settings_sleep_mode"), false, false, true, ContextService.Instance.Registration.SleepModeBeta);

                _GeneralConditionsMenuItemView = FindViewById<MenuItemView>(Resource.Id.general_conditions_menuItemView);
                _GeneralConditionsMenuItemView.Reload(Loc.GetString("settings_general_conditions"), true, false, false);

                _SupportMenuItemView = FindViewById<MenuItemView>(Resource.Id.support_menuItemView);
                _SupportMenuItemView.Reload(Loc.GetString("settings_support"), true, false, false);

                _FirmwareUpdateMenuItemView = FindViewById<MenuItemView>(Resource.Id.firmware_update_menuItemView);
                _FirmwareUpdateMenuItemView.Reload(Loc.GetString("settings_firmware_update"), false, false, false);

                _ReadVersionButton = FindViewById<FixedMaterialButton>(Resource.Id.readversion_Button);
                Style.StyleButton_Invert(_ReadVersionButton, 0, 16);
                _ReadVersionButton.Text = Loc.GetString("settings_read_rensavel_version");

                _WatchDeviceIdButton = FindViewById<FixedMaterialButton>(Resource.Id.watchdeviceid_Button);
                Style.StyleButton_Invert(_WatchDeviceIdButton, 0, 16);

                // The developer card is always made visible once setup has reached this point.
                _DevCardView.Visibility = ViewStates.Visible;
            }
            catch (Exception e)
            {
                LogService.Instance.LogWrite(e.ToString());
                LogService.Instance.AppCenter?.TrackError(e);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Refreshes the state that can change while the screen is away, attaches handlers and
        /// shows the watch's version and id. Like OnCreate, any exception is only logged and
        /// reported.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                // Sets the bottom bar's selected item id to 3 before BaseActivity resumes.
                _BottomNavigationView.SelectedItemId = 3;

                base.OnResume();

                // Resets a static flag owned by SportModeListActivity each time this screen comes
                // to the front.
                SportModeListActivity.SportModeWizardShown = false;

                // The heart-rate row is rebuilt on every resume because the connected watch can
                // change; the third flag is true only when the watch is not an HR watch.
                if (BLEService.Instance.IsHRWatch)
                {
                    _HearRateRecordTimeItemView.Reload(Loc.GetString("settings_heart_rate_record_time"), true, false, false);
                }
                else
                {
                    _HearRateRecordTimeItemView.Reload(Loc.GetString("settings_heart_rate_record_time"), true, true, false);
                }

                // Each handler added here is removed in OnPause; a new handler added here without
                // its removal there would be attached again on every resume and fire several times
                // per tap.
                _ShowLogMenuItemView.Click += _ShowLogMenuItemView_Click;
                _ExportMenuItemView.Click += _ExportMenuItemView_Click;
                _NotificationsTestMenuItemView.Click += _NotificationsTestMenuItemView_Click;
                _ConnectAWatchMenuItemView.Click += _ConnectAWatchMenuItemView_Click;
                _BodyMeasurementsMenuItemView.Click += _BodyMeasurementsMenuItemView_Click;
                _GoalsMenuItemView.Click += _GoalsMenuItemView_Click;
                _HearRateRecordTimeItemView.Click += _HearRateRecordTimeItemView_Click;
                _WeeklyWorkoutGoalItemView.Click += _WeeklyWorkoutGoalItemView_Click;
                _RegisterYourWatchMenuItemView.Click += _RegisterYourWatchMenuItemView_Click;
                _AllowHealtDataAccessMenuItemView.Click += _AllowHealtDataAccessMenuItemView_Click;
                _CalibrateTheHandsMenuItemView.Click += _CalibrateTheHandsMenuItemView_Click;
                _SupportMenuItemView.Click += _SupportMenuItemView_Click;
                _GeneralConditionsMenuItemView.Click += _GeneralConditionsMenuItemView_Click;
                _GpsSportModeMenuItemView.SwitchCheckedChanged += _GpsSportModeMenuItemView_SwitchCheckedChanged;
                _SleepModeModeMenuItemView.SwitchCheckedChanged += _SleepModeModeMenuItemView_SwitchCheckedChanged;
                _FirmwareUpdateMenuItemView.Click += _FirmwareUpdateMenuItemView_Click;
                _ReadVersionButton.Click += _ReadVersionButton_Click;
                _WatchDeviceIdButton.Click += _WatchDeviceIdButton_Click;

                _DistanceSegmentedView.TabSelected += _DistanceSegmentedView_TabSelected;
                _WeightSegmentedView.TabSelected += _WeightSegmentedView_TabSelected;

                // The version is read automatically only when a watch is already connected, so
                // resuming never starts a connection attempt; the button can still trigger one.
                if (BLEService.Instance.DeviceConnected)
                {
                    ReadVersion();
                }

                // The id button appears only when a device id is stored; its text is the id with
                // every occurrence of the fixed prefix removed, and an id without that prefix is
                // shown whole.
                if (!string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceId))

                {
                    _WatchDeviceIdButton.Visibility = ViewStates.Visible;
                    _WatchDeviceIdButton.Text = SecureDataStorageService.Instance.DeviceId.Replace("00000000-0000-0000-0000-", "");
                }
                else
                {
                    _WatchDeviceIdButton.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception e)
            {
                LogService.Instance.LogWrite(e.ToString());
                LogService.Instance.AppCenter?.TrackError(e);
            }
        }

        /// <summary>
        /// Detaches exactly the handlers OnResume attached, so a paused screen reacts to no taps,
        /// switches or tab changes.
        /// </summary>
        protected override void OnPause()
        {


            base.OnPause();

            _ShowLogMenuItemView.Click -= _ShowLogMenuItemView_Click;
            _ExportMenuItemView.Click -= _ExportMenuItemView_Click;

            _NotificationsTestMenuItemView.Click -= _NotificationsTestMenuItemView_Click;

            _ConnectAWatchMenuItemView.Click -= _ConnectAWatchMenuItemView_Click;
            _BodyMeasurementsMenuItemView.Click -= _BodyMeasurementsMenuItemView_Click;
            _GoalsMenuItemView.Click -= _GoalsMenuItemView_Click;
            _HearRateRecordTimeItemView.Click -= _HearRateRecordTimeItemView_Click;
            _WeeklyWorkoutGoalItemView.Click -= _WeeklyWorkoutGoalItemView_Click;

            _RegisterYourWatchMenuItemView.Click -= _RegisterYourWatchMenuItemView_Click;
            _AllowHealtDataAccessMenuItemView.Click -= _AllowHealtDataAccessMenuItemView_Click;
            _CalibrateTheHandsMenuItemView.Click -= _CalibrateTheHandsMenuItemView_Click;
            _SupportMenuItemView.Click -= _SupportMenuItemView_Click;
            _GeneralConditionsMenuItemView.Click -= _GeneralConditionsMenuItemView_Click;
            _GpsSportModeMenuItemView.SwitchCheckedChanged -= _GpsSportModeMenuItemView_SwitchCheckedChanged;
            _SleepModeModeMenuItemView.SwitchCheckedChanged -= _SleepModeModeMenuItemView_SwitchCheckedChanged;
            _FirmwareUpdateMenuItemView.Click -= _FirmwareUpdateMenuItemView_Click;
            _ReadVersionButton.Click -= _ReadVersionButton_Click;
            _WatchDeviceIdButton.Click -= _WatchDeviceIdButton_Click;

            _DistanceSegmentedView.TabSelected -= _DistanceSegmentedView_TabSelected;
            _WeightSegmentedView.TabSelected -= _WeightSegmentedView_TabSelected;
        }

        private void _WorkoutGpsItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;

            NavigationService.Instance.ShowWorkoutGpsRecordSelection(uiModel);
        }

        private void _WorkoutHearRateRecordTimeItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;

            NavigationService.Instance.ShowWorkoutHeartRateRecordTimeSelection(uiModel);
        }

        /// <summary>
        /// Opens the weekly workout goal screen with a fresh view model holding the current
        /// registration; the other row handlers below follow the same pattern with a different
        /// destination.
        /// </summary>
        private void _WeeklyWorkoutGoalItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;

            NavigationService.Instance.ShowNewDeviceWeeklyWorkoutGoalSelection(uiModel);
        }

        /// <summary>
        /// This is the handler wired to the heart-rate row; it opens the new-device heart-rate
        /// record time selection.
        /// </summary>
        private void _HearRateRecordTimeItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;

            NavigationService.Instance.ShowNewDeviceHeartRateRecordTimeSelection(uiModel);
        }

        private void _SupportMenuItemView_Click(object sender, EventArgs e)
        {
            NavigationService.Instance.ShowSupport1();
        }

        /// <summary>
        /// Maps the tapped tab to a weight unit, e.g. tapping "kg" (position 1) stores Kilograms,
        /// then saves unless a reload is in progress. Events before the deferred setup has run are
        /// ignored.
        /// </summary>
        private void _WeightSegmentedView_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            if (!_WeightSegmentInitialized)
            {
                return;
            }

            if (e.Tab.Position == 0)
            {
                ContextService.Instance.Registration.WeightUnits = WeightUnits.Pounds;
            }
            else
            {
                ContextService.Instance.Registration.WeightUnits = WeightUnits.Kilograms;
            }

            if (!_Reloading)
            {
                Save();
            }
        }

        /// <summary>
        /// Same as the weight handler for distance: position 0 stores Miles, any other position
        /// stores Kilometers.
        /// </summary>
        private void _DistanceSegmentedView_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            if (!_DistanceSegmentInitialized)
            {
                return;
            }

            if (e.Tab.Position == 0)
            {
                ContextService.Instance.Registration.DistanceUnits = DistanceUnits.Miles;
            }
            else
            {
                ContextService.Instance.Registration.DistanceUnits = DistanceUnits.Kilometers;
            }

            if (!_Reloading)
            {
                Save();
            }
        }

        private void _FirmwareUpdateMenuItemView_Click(object sender, EventArgs e)
        {
            NavigationService.Instance.ShowFirmwareUpdate();
        }

        private void _GeneralConditionsMenuItemView_Click(object sender, EventArgs e)
        {
            NavigationService.Instance.ShowGeneralConditions();
        }

        private void _SleepTrackinghMenuItemView_SwitchCheckedChanged(object sender, bool e)
        {
            ContextService.Instance.Registration.SleepTrackingEnabled = e;

            Save();
        }

        /// <summary>
        /// Stores the new GPS choice and saves it before any prompt, so the setting is already
        /// GPSOn while the alert is open. Turning the switch off stops the location service at
        /// once.
        /// </summary>
        private void _GpsSportModeMenuItemView_SwitchCheckedChanged(object sender, bool e)
        {
            if (e)
            {
                ContextService.Instance.Registration.WorkoutGPSRecord = WorkoutGPSRecord.GPSOn;
            }
            else
            {
                ContextService.Instance.Registration.WorkoutGPSRecord = WorkoutGPSRecord.GPSOff;
            }

            Save();

            // Confirming goes on to the location permission; cancelling undoes the change.
            if (e)
            {
                MainApplication.Instance.ShowAlert(Loc.Instance.GetLocalizedString("settings_gps_alert_title"),
                                                   Loc.Instance.GetLocalizedString("settings_gps_alert_description"),
                                                   Loc.Instance.GetLocalizedString("misc_confirm"),
                                                   Loc.Instance.GetLocalizedString("misc_cancel"),
                                                   async delegate (bool result)
                                                   {
                                                       if (result)
                                                       {
                                                           // Only background ("always") location is checked
                                                           // here. When it is not yet granted, it is requested,
                                                           // and the location service is started once it is
                                                           // granted.
                                                           var locationStatus = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();

                                                           if (locationStatus != PermissionStatus.Granted)
                                                           {
                                                               locationStatus = await Permissions.RequestAsync<Permissions.LocationAlways>();
                                                           }

                                                           if (locationStatus == PermissionStatus.Granted)
                                                           {
                                                               MainApplication.StartLocationService();
                                                           }
                                                       }
                                                       else
                                                       {
                                                           // Whether or not resetting the switch raises
                                                           // SwitchCheckedChanged again, the registration is
                                                           // set to GPSOff, saved and the location service
                                                           // stopped here, so the stored value matches the
                                                           // switch.
                                                           _GpsSportModeMenuItemView.Reload(false);
                                                           ContextService.Instance.Registration.WorkoutGPSRecord = WorkoutGPSRecord.GPSOff;
                                                           Save();
                                                           MainApplication.StopLocationService();
                                                       }
                                                   });
            }
            else
            {
                MainApplication.StopLocationService();
            }
        }

        /// <summary>
        /// Stores the sleep mode switch value and saves the whole registration.
        /// </summary>
        private void _SleepModeModeMenuItemView_SwitchCheckedChanged(object sender, bool e)
        {
            ContextService.Instance.Registration.SleepModeBeta = e;

            Save();
        }

        /// <summary>
        /// Runs only when a device id is stored; otherwise the tap does nothing.
        /// </summary>
        private void _ExportMenuItemView_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceId))
            {
                // Two uploads: the local health data file for this user goes up as
                // "HealthData-<user>-<device>.data" (using the enum's name), and Log.txt as
                // "Log-<user>-<device>-<UTC time>.txt" with the time written as
                // yyyy.MM.dd.HH.mm.ss.
                DataStorageService.Instance.CloudStorageService.UploadFile($"{DataStorageType.HealthData}{ContextService.Instance.UserId}.txt", $"{DataStorageType.HealthData}-{ContextService.Instance.UserId}-{SecureDataStorageService.Instance.DeviceId}.data");
                DataStorageService.Instance.CloudStorageService.UploadFile($"Log.txt", $"Log-{ContextService.Instance.UserId}-{SecureDataStorageService.Instance.DeviceId}-{DateTime.UtcNow.ToString("yyyy.MM.dd.HH.mm.ss")}.txt");

                // The toast follows the upload calls directly; nothing here checks their result.
                MainApplication.Instance.ShowToast(Loc.GetString("settings_data_sent"), ToastMessageViewType.ErrorIcon);
            }
        }

        /// <summary>
        /// Shows two status toasts, then sends a notification to the watch; any string the first
        /// callback returns is shown as a toast, and the second callback does nothing.
        /// </summary>
        private void _NotificationsTestMenuItemView_Click(object sender, EventArgs e)
        {
            MainApplication.Instance.ShowToast(Loc.GetString("settings_sending_notification_message"), ToastMessageViewType.ErrorIcon);
            MainApplication.Instance.ShowToast(Loc.GetString("settings_bling_blue"), ToastMessageViewType.ErrorIcon);

            BLEService.Instance.Notification(99, (str) => { MainApplication.Instance.ShowToast(str, ToastMessageViewType.ErrorIcon); }, () => { });
        }

        private void _ShowLogMenuItemView_Click(object sender, EventArgs e)
        {
            NavigationService.Instance.ShowLogFile();
        }

        private async void _ImportMenuItemView_Click(object sender, EventArgs e)
        {
            try
            {
                var data = await CrossFilePicker.Current.PickFile();

                if (data == null)
                {
                    return;
                }

                string fileName = data.FileName;
                string jsonContents = Encoding.UTF8.GetString(data.DataArray);
                DataExport dataExport = JsonConvert.DeserializeObject<DataExport>(jsonContents);

                HealthDataService.Instance.LoadDataFromExport(dataExport);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception choosing file: " + ex.ToString());
            }
        }

        private void _AllowHealtDataAccessMenuItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;

            NavigationService.Instance.ShowNewDeviceCloudAccess(uiModel);
        }

        private void _RegisterYourWatchMenuItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;

            NavigationService.Instance.ShowNewDeviceRegistration(uiModel);
        }

        private void _GoalsMenuItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;

            NavigationService.Instance.ShowNewDeviceGoalSelection(uiModel);
        }

        private void _BodyMeasurementsMenuItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;

            NavigationService.Instance.ShowNewDeviceWeightSelection(uiModel);
        }

        /// <summary>
        /// A missing adapter (null) does not block pairing: only a present but switched-off adapter
        /// shows the alert, every other case opens the pairing screen.
        /// </summary>
        private void _ConnectAWatchMenuItemView_Click(object sender, EventArgs e)
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;

            if (adapter != null && !adapter.IsEnabled)
            {
                MainApplication.Instance.ShowAlert("", "Bluetooth on your phone is off, please turn it on.");
            }
            else
            {
                NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
                uiModel.Registration = ContextService.Instance.Registration;
                // Marks the flow as working with an existing registration, not as part of a
                // new-device registration.
                uiModel.NewDeviceRegistration = false;

                NavigationService.Instance.ShowNewDevicePairing(uiModel);
            }
        }

        /// <summary>
        /// Opens the hand calibration overview for the existing registration, with
        /// NewDeviceRegistration cleared like the pairing flow.
        /// </summary>
        private void _CalibrateTheHandsMenuItemView_Click(object sender, EventArgs e)
        {
            NewDeviceViewModel uiModel = new NewDeviceViewModel(false);
            uiModel.Registration = ContextService.Instance.Registration;
            uiModel.NewDeviceRegistration = false;

            NavigationService.Instance.ShowNewDeviceCalibrationOverview(uiModel);
        }

        private void _ReadVersionButton_Click(object sender, EventArgs e)
        {
            ReadVersion();
        }

        /// <summary>
        /// Copies the button's text, which is the shortened id shown on it, to the clipboard under
        /// the label "RensavelId" and confirms with a toast; any exception is swallowed, so a
        /// failure shows no toast.
        /// </summary>
        private void _WatchDeviceIdButton_Click(object sender, EventArgs e)
        {
            try
            {
                ClipboardManager clipboard = (ClipboardManager)GetSystemService(Context.ClipboardService);
                ClipData clip = ClipData.NewPlainText("RensavelId", _WatchDeviceIdButton.Text);
                clipboard.PrimaryClip = clip;

                MainApplication.Instance.ShowToast(Loc.GetString("settings_deviceid_copied_to_clipboard"), ToastMessageViewType.CogIcon);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the watch's version, connecting first when needed. On the connect path a wait
        /// indicator is shown and ReadVersionImpl or the failure branch hides it again.
        /// </summary>
        public void ReadVersion()
        {
            if (BLEService.Instance.DeviceConnected)
            {
                ReadVersionImpl();
            }
            else
            {
                ShowWait();
                BLEService.Instance.ConnectDevice(false, (ConnectResult result) =>
                {
                    // The connect callback can run off the UI thread, so both branches go through
                    // RunOnUiThread before touching views or dialogs.
                    if (result == ConnectResult.OK)
                    {
                        RunOnUiThread(() =>
                        {
                            ReadVersionImpl();
                        });
                    }
                    else
                    {
                        // On any result other than OK, the watch clock is set over Bluetooth, then
                        // the wait indicator is hidden and an alert with the localized
                        // "settings_dbl_tap_read_version" message is shown.
                        RunOnUiThread(async () =>
                        {
                            await BLEService.Instance.SetRTCUTC();

                            HideWait();

                            MainApplication.Instance.ShowAlert("", Loc.GetString("settings_dbl_tap_read_version"));
                        });
                    }
                }, true);
            }
        }

        /// <summary>
        /// Asks the watch for its version and serial; the reply is moved onto the UI thread, hides
        /// the wait indicator, and puts the serial (not the version) on the read-version button
        /// after the localized prefix.
        /// </summary>
        private void ReadVersionImpl()
        {
            BLEService.Instance.ReadVersion((string version, string serial) =>
            {
                RunOnUiThread(() =>
                {
                    HideWait();

                    // When the serial is null or empty the button keeps its previous text, but the
                    // wait indicator is still hidden.
                    if (!string.IsNullOrEmpty(serial))
                    {
                        _ReadVersionButton.Text = Loc.GetString("settings_watch_version") + " " + serial;
                    }
                });
            });
        }

        public void Reload()
        {
            _Reloading = true;

            _Reloading = false;
        }

        /// <summary>
        /// Persists the whole current registration under the user's id and the Registration key, or
        /// does nothing while _Reloading is set. Properties that are null are left out of the JSON,
        /// while properties holding their default value are still written.
        /// </summary>
        private void Save()
        {
            if (_Reloading)
            {
                return;
            }

            string serializedRegistration = JsonConvert.SerializeObject(ContextService.Instance.Registration, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include
            });

            SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Registration, ContextService.Instance.UserId, SecureDataStorageRegistrationKeys.Registration.ToString(), serializedRegistration);
        }

        private class TransEpi : Transition.EpicenterCallback
        {
            public override Rect OnGetEpicenter(Transition transition)
            {
                return new Rect(0, 0, 0, 0);
            }
        }
    }
}
