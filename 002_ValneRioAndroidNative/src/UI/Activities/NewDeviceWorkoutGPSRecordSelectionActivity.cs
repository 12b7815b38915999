/*
 * Asks whether workouts should record GPS and stores the answer as a WorkoutGPSRecord value. The
 * view model comes in as JSON through the intent, and its stored choice is read once in OnCreate
 * into _WorkoutGPSRecord. Yes and No act as a two-button choice group redrawn by Reload. Choosing
 * Yes also shows an alert whose OK action checks and, if needed, requests the "always" location
 * permission. Next either saves and returns to settings, switching the location service on or off,
 * or continues a new device registration.
 */
using System;
using Android.App;
using Android.AppLinks;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceWorkoutGPSRecordSelectionActivity : BaseActivity
    {
        /// <summary>
        /// Deserialized in OnCreate; Next copies the pending choice into its Registration before
        /// saving or navigating.
        /// </summary>
        NewDeviceViewModel _ViewModel;

        FixedMaterialButton _NextButton;

        TextView _TitleTextView;
        TextView _DescriptionTextView;


        FixedMaterialButton _YesButton;
        FixedMaterialButton _NoButton;

        /// <summary>
        /// Pending choice. It is loaded in OnCreate rather than OnResume, so OnResume does not
        /// overwrite a selection made before a pause.
        /// </summary>
        WorkoutGPSRecord _WorkoutGPSRecord;

        /// <summary>
        /// Same JSON-through-intent handoff as the other setup screens; the extra key must match
        /// the one read in OnCreate.
        /// </summary>
        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var startIntent = new Intent(Android.App.Application.Context, typeof(NewDeviceWorkoutGPSRecordSelectionActivity));
            startIntent.PutExtra("ViewModel", Newtonsoft.Json.JsonConvert.SerializeObject(
                viewModel,
                Newtonsoft.Json.Formatting.None,
                new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                    DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include
                }));
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(startIntent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings()
            {
                ThemeId = Resource.Style.Theme_NoActionBar,
                ContentViewId = Resource.Layout.NewDeviceWorkoutGPSRecordSelectionLayout,
                ActivityTitle = string.Empty,
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _ViewModel = Newtonsoft.Json.JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));
            // Read once, so a choice survives the pause of the permission dialog.
            _WorkoutGPSRecord = _ViewModel.Registration.WorkoutGPSRecord;

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_workout_gps_record_selection_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.descriptionTextView);
            Style.StyleLabel_PageSubTitle(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString("registration_workout_gps_record_selection_description");

            _YesButton = FindViewById<FixedMaterialButton>(Resource.Id.yesButton);
            // Runs after layout so Height is known. Reload follows because the same style call is
            // used to clear highlights, and it would otherwise wipe the selected colours.
            _YesButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_YesButton, _YesButton.Height / 2);
                Reload();
            });
            _YesButton.Text = Loc.GetString("registration_workout_gps_record_selection_button_yes");

            _NoButton = FindViewById<FixedMaterialButton>(Resource.Id.noButton);
            _NoButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_NoButton, _NoButton.Height / 2);
                Reload();
            });            
            _NoButton.Text = Loc.GetString("registration_workout_gps_record_selection_button_no");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });
            // When editing from settings (not a new device registration), the button saves instead
            // of advancing, so it is labelled accordingly.
            if (_ViewModel.NewDeviceRegistration)
            {
                _NextButton.Text = Loc.GetString("misc_next");
            } else
            {
                _NextButton.Text = Loc.GetString("misc_save");
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Only redraws; the pending value is kept as it was.
            Reload();

            // Attached here and detached in OnPause, so each handler is subscribed at most once.
            _NextButton.Click += _NextButton_Click;
            _YesButton.Click += _YesButton_Click;
            _NoButton.Click += _NoButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _NextButton.Click -= _NextButton_Click;
            _YesButton.Click -= _YesButton_Click;
            _NoButton.Click -= _NoButton_Click;
        }

        void _NoButton_Click(object sender, EventArgs e)
        {
            _WorkoutGPSRecord = WorkoutGPSRecord.ignore;
            Reload();
        }

        void _YesButton_Click(object sender, EventArgs e)
        {
            // The choice is set before the alert appears, so it is kept whether or not the
            // permission is granted later.
            _WorkoutGPSRecord = WorkoutGPSRecord.enable;
            MainApplication.Instance.ShowAlert(
                Loc.Instance.GetLocalizedString("settings_gps_alert_title"),
                Loc.Instance.GetLocalizedString("settings_gps_alert_description"),
                Loc.Instance.GetLocalizedString("misc_ok"),
                async () =>
                {
                    // Checks first and requests only when not already granted, so an existing
                    // grant does not trigger a second prompt.
                    var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.LocationAlways>();
                    if (status != Xamarin.Essentials.PermissionStatus.Granted)
                    {
                        status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationAlways>();
                    }
                }
            );
            // Runs right after ShowAlert is called, not from the alert's OK action, so the
            // highlight moves to Yes immediately.
            Reload();
        }
        async void _NextButton_Click(object sender, EventArgs e)
        {
            // Commits the choice before either path, so SaveGoalsAsync and the registration screen
            // both see it.
            _ViewModel.Registration.WorkoutGPSRecord = _WorkoutGPSRecord;

            // Settings path: persist the goals, apply the GPS choice to the location service, then
            // go back to settings.
            if (!_ViewModel.NewDeviceRegistration)
            {
                // Not a new device registration, save and return to settings
                await _ViewModel.SaveGoalsAsync();
                if (_ViewModel.Registration.WorkoutGPSRecord == WorkoutGPSRecord.enable)
                {
                    // FWUpdate on the BLE service is cleared before the location service starts.
                    Services.BLEService.Instance.FWUpdate = false;
                    MainApplication.StartLocationService();
                }
                else
                {
                    MainApplication.StopLocationService();
                }
                // The return stops the method here, so the settings path never reaches the
                // registration screen.
                SettingsActivity.StartActivity(true);
                return;
            }
            // New device path: continue the registration flow with the updated view model.
            NavigationService.Instance.ShowNewDeviceRegistration(_ViewModel);
        }

        /// <summary>
        /// Clears both buttons, then highlights the one matching _WorkoutGPSRecord. Other values
        /// leave both cleared.
        /// </summary>
        void Reload()
        {
            Style.StyleButton_Invert_WithBorder(_YesButton, 0);
            Style.StyleButton_Invert_WithBorder(_NoButton, 0);
            switch (_WorkoutGPSRecord)
            {
                case WorkoutGPSRecord.enable:
                    _YesButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _YesButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
                case WorkoutGPSRecord.ignore:
                    _NoButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _NoButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
            }

        }
    }
}
