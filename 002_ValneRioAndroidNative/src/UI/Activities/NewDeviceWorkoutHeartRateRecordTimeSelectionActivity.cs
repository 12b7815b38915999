/*
 * Lets the user choose how heart rate is recorded during workouts: continuously, in a 5-minute
 * mode, or not at all. The view model is deserialized from the intent, and the stored choice is
 * re-read into _CurrentWorkoutHeartRateRecordTime on each resume. Three buttons form a
 * single-choice group redrawn by Reload. Next writes the choice to the view model and sends it to
 * the device over BLE, connecting first if needed. It then either saves and returns to settings or
 * continues to GPS recording selection. The BLE service's FWUpdate flag is raised around the
 * device write and cleared in a finally block on every exit.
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
    public class NewDeviceWorkoutHeartRateRecordTimeSelectionActivity : BaseActivity
    {
        NewDeviceViewModel _ViewModel;

        FixedMaterialButton _NextButton;

        TextView _TitleTextView;
        TextView _DescriptionTextView;


        FixedMaterialButton _ContinousButton;
        FixedMaterialButton _5MinutesButton;
        FixedMaterialButton _DontRecordButton;

        /// <summary>
        /// Pending choice, copied to the view model and sent to the device only when Next is
        /// tapped.
        /// </summary>
        WorkoutHeartRateRecordTime _CurrentWorkoutHeartRateRecordTime;

        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var startIntent = new Intent(Android.App.Application.Context, typeof(NewDeviceWorkoutHeartRateRecordTimeSelectionActivity));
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
                ContentViewId = Resource.Layout.NewDeviceWorkoutHeartRateRecordTimeSelectionLayout,
                ActivityTitle = string.Empty,
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The "ViewModel" extra must have been written by StartActivity; this activity works
            // on its own deserialized copy.
            _ViewModel = Newtonsoft.Json.JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_workout_heart_rate_record_selection_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.descriptionTextView);
            Style.StyleLabel_PageSubTitle(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString("registration_workout_heart_rate_record_selection_description");

            _ContinousButton = FindViewById<FixedMaterialButton>(Resource.Id.continousButton);
            // Posted so Height is measured before styling. Reload afterwards restores the selected
            // button's colours, which the restyle would otherwise reset.
            _ContinousButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_ContinousButton, _ContinousButton.Height / 2);
                Reload();
            });            
            _ContinousButton.Text = Loc.GetString("registration_workout_heart_rate_record_selection_button_continous");

            _5MinutesButton = FindViewById<FixedMaterialButton>(Resource.Id._5MinutesButton);
            _5MinutesButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_5MinutesButton, _5MinutesButton.Height / 2);
                Reload();
            });
            _5MinutesButton.Text = Loc.GetString("registration_workout_heart_rate_record_selection_button_5_minutes");

            _DontRecordButton = FindViewById<FixedMaterialButton>(Resource.Id.dontRecordButton);
            _DontRecordButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_DontRecordButton, _DontRecordButton.Height / 2);
                Reload();
            });
            _DontRecordButton.Text = Loc.GetString("registration_workout_heart_rate_record_selection_button_dont_record");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });
            // The same screen serves registration ("next") and settings editing ("save").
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

            // Reloaded from the view model on every resume, replacing any unconfirmed click.
            _CurrentWorkoutHeartRateRecordTime = _ViewModel.Registration.WorkoutHeartRateRecordTime;
            Reload();

            // Paired with the removals in OnPause so handlers are never doubled.
            _NextButton.Click += _NextButton_Click;
            _ContinousButton.Click += _ContinousButton_Click;
            _5MinutesButton.Click += _5MinutesButton_Click;
            _DontRecordButton.Click += _DontRecordButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _NextButton.Click -= _NextButton_Click;
            _ContinousButton.Click -= _ContinousButton_Click;
            _5MinutesButton.Click -= _5MinutesButton_Click;
            _DontRecordButton.Click -= _DontRecordButton_Click;
        }

        void _DontRecordButton_Click(object sender, EventArgs e)
        {
            // Choice handlers only update the pending value and redraw.
            _CurrentWorkoutHeartRateRecordTime = WorkoutHeartRateRecordTime.ignore;
            Reload();
        }

        void _5MinutesButton_Click(object sender, EventArgs e)
        {
            _CurrentWorkoutHeartRateRecordTime = WorkoutHeartRateRecordTime.min5;
            Reload();
        }

        void _ContinousButton_Click(object sender, EventArgs e)
        {
            _CurrentWorkoutHeartRateRecordTime = WorkoutHeartRateRecordTime.continous;
            Reload();
        }

        /// <summary>
        /// An async void event handler: it writes the choice to the view model, pushes it to the
        /// device, then saves or navigates.
        /// </summary>
        async void _NextButton_Click(object sender, EventArgs e)
        {
            // Raised before any device call. The callbacks passed to SetTargetHRPrecisionSport and
            // the finally block both clear it again.
            Services.BLEService.Instance.FWUpdate = true;
            try
            {
                _ViewModel.Registration.WorkoutHeartRateRecordTime = _CurrentWorkoutHeartRateRecordTime;

                // If a device is connected, the setting is sent directly and awaited.
                if (Services.BLEService.Instance.DeviceConnected)
                {
                    await Services.BLEService.Instance.SetTargetHRPrecisionSport(_CurrentWorkoutHeartRateRecordTime, () =>
                    {
                        Services.BLEService.Instance.FWUpdate = false;
                    });
                } else
                {
                    // Try to connect
                    Services.BLEService.Instance.ConnectDevice(false, async (r) =>
                    {
                        // Only a Connected result sends the setting; any other result does
                        // nothing. This callback raises FWUpdate itself, since the outer finally
                        // block clears the flag when the method exits.
                        if (r == Services.BLEService.ConnectResult.Connected)
                        {
                            Services.BLEService.Instance.FWUpdate = true;
                            await Services.BLEService.Instance.SetTargetHRPrecisionSport(_CurrentWorkoutHeartRateRecordTime, () =>
                            {
                                Services.BLEService.Instance.FWUpdate = false;
                            });
                        }
                    }, true, false);
                }
                // Settings path: save goals and go back to settings. The early return still runs
                // the finally block first.
                if (!_ViewModel.NewDeviceRegistration)
                {
                    // Not a new device registration, save and return to settings
                    await _ViewModel.SaveGoalsAsync();
                    SettingsActivity.StartActivity(true);
                    return;
                }
            } finally
            {
                // Runs on every exit: normal completion, the early return and an exception, so
                // FWUpdate is false afterwards in each case.
                Services.BLEService.Instance.FWUpdate = false;
            }
            // New device registration routine
            NavigationService.Instance.ShowWorkoutGpsRecordSelection(_ViewModel);
        }

        /// <summary>
        /// Clears all three buttons, then highlights the one matching the current choice. An
        /// unlisted value leaves all three cleared.
        /// </summary>
        void Reload()
        {
            Style.StyleButton_Invert_WithBorder(_ContinousButton, 0);
            Style.StyleButton_Invert_WithBorder(_5MinutesButton, 0);
            Style.StyleButton_Invert_WithBorder(_DontRecordButton, 0);
            switch (_CurrentWorkoutHeartRateRecordTime)
            {
                case WorkoutHeartRateRecordTime.min5:
                    _5MinutesButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _5MinutesButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
                case WorkoutHeartRateRecordTime.continous:
                    _ContinousButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _ContinousButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
                case WorkoutHeartRateRecordTime.ignore:
                    _DontRecordButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _DontRecordButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
            }
        }
    }
}
