/*
 * Runs a device setup and hand calibration screen. The caller passes a NewDeviceViewModel through
 * StartActivity as JSON, and OnCreate restores it and fills in the texts and buttons. Pressing
 * Start drops any existing Bluetooth connection. ConnectAndStartCalibrate then walks a chain of
 * BLE callbacks and delays that connects, checks sport mode, sets the device clock and step reset
 * time, and asks the device to start calibration. The _SequenceRunning flag is shared by the click
 * handler, OnResume and each ending of that chain, so a resume in the middle of the chain does not
 * reset the screen. Once calibration has started, Yes stops it and moves on or closes, and No
 * opens the hours calibration screen.
 */
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Events;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;
using System;
using System.Threading.Tasks;
using Loc = ValneRio.AndroidNative.Utils.Loc;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustResize)]
    public class NewDeviceCalibrationOverviewActivity : BaseActivity
    {
        /// <summary>
        /// Filled only in OnCreate from the JSON extra, so this is a separate instance from the
        /// caller's view model. Changes such as DeviceSet reach later screens only because this
        /// instance is passed to NavigationService.
        /// </summary>
        private NewDeviceViewModel _ViewModel = null;
        private FixedMaterialButton _YesButton = null;
        private FixedMaterialButton _NoButton = null;
        private FixedMaterialButton _StartButton = null;
        private ProgressBar _ProgressBar = null;
        private TextView _TitleTextView = null;
        private TextView _DescriptionTextView = null;
        private ImageView _WatchImage = null;
        private ImageView _HourImage = null;
        private ImageView _MinuteImage = null;
        private ImageView _ActivityImage = null;
        private RotateAnimation _RotateHour = null;
        private RotateAnimation _RotateMinute = null;
        private RotateAnimation _RotateActivity = null;
        /// <summary>
        /// True from a Start press with Bluetooth on until the chain ends in success or a reported
        /// failure. While it is true, OnResume leaves the screen as it is.
        /// </summary>
        private bool _SequenceRunning = false;

        /// <summary>
        /// Serializes the view model to JSON under the "ViewModel" key, leaving out null
        /// properties, and starts this activity through the current foreground activity. OnCreate
        /// reads the same key back.
        /// </summary>
        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(NewDeviceCalibrationOverviewActivity));
            intent.PutExtra("ViewModel", Newtonsoft.Json.JsonConvert.SerializeObject(viewModel, Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include }));
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            // Uses the dark theme and the overview layout, with an empty title and the action bar
            // hidden.
            return new ActivitySettings { ThemeId = Resource.Style.RensavelTheme_Dark, ContentViewId = Resource.Layout.page_registration_new_device_calibration_overview, ActivityTitle = "", HideActionBar = true, HideBackButton = false };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Reads back the JSON written by StartActivity, giving a new view model instance for
            // this screen.
            _ViewModel = Newtonsoft.Json.JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _ProgressBar = FindViewById<ProgressBar>(Resource.Id.ProgressBar);
            _HourImage = FindViewById<ImageView>(Resource.Id.HourImage);
            _MinuteImage = FindViewById<ImageView>(Resource.Id.MinuteImage);
            _WatchImage = FindViewById<ImageView>(Resource.Id.WatchImage);
            _ActivityImage = FindViewById<ImageView>(Resource.Id.ActivityImage);

            _TitleTextView = FindViewById<TextView>(Resource.Id.TextView_Title);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_calibration_overview_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.DescriptionTextView);
            Style.StyleLabel_PageTitle(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString("registration_calibration_overview_calibration_started_description");
            _DescriptionTextView.Typeface = Style.DefaultFont;
            
            _StartButton = FindViewById<FixedMaterialButton>(Resource.Id.StartButton);
            // Styling is posted so it runs after layout, when Height is known. A radius of half
            // the height gives fully rounded ends; for example, a 120 px button gets a radius of
            // 60.
            _StartButton.Post(() =>
            {
                Style.StyleButton_Gradient(_StartButton, _StartButton.Height / 2);
            });
            _StartButton.Text = Loc.GetString("registration_calibration_overview_button_start");
            _YesButton = FindViewById<FixedMaterialButton>(Resource.Id.YesButton);
            _YesButton.Post(() =>
            {
                Style.StyleButton_Gradient(_YesButton, _YesButton.Height / 2);
                // Yes and No are hidden here as well and are made visible only by
                // StartCalibration.
                _YesButton.Visibility = ViewStates.Invisible;
            });
            _YesButton.Text = Loc.GetString("misc_yes");
            _NoButton = FindViewById<FixedMaterialButton>(Resource.Id.NoButton);
            _NoButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_NoButton, _NoButton.Height / 2);
                _NoButton.Visibility = ViewStates.Invisible;
            });
            _NoButton.Text = Loc.GetString("misc_no");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Set on every resume and cleared in OnPause, so it stays set only while this screen
            // is in the foreground.
            BLEService.Instance.FWUpdate = true;

            // Handlers are attached here and detached in OnPause. Each resume therefore adds
            // exactly one subscription per button, and no click is handled while the screen is
            // paused.
            _YesButton.Click += _YesButton_Click;
            _NoButton.Click += _NoButton_Click;
            _StartButton.Click += _StartButton_Click;

            // Unless a connect and calibration sequence is running, each resume brings the screen
            // back to its first state: only Start is visible, and the title is reset.
            if (_SequenceRunning)
            {
                return;
            }
            _StartButton.Visibility = ViewStates.Visible;
            _YesButton.Visibility = ViewStates.Gone;
            _NoButton.Visibility = ViewStates.Gone;

            _TitleTextView.Text = Loc.GetString("registration_calibration_overview_title");
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Cleared as the screen is left, so cloud transfers run again on the screens after it.
            BLEService.Instance.FWUpdate = false;

            _YesButton.Click -= _YesButton_Click;
            _NoButton.Click -= _NoButton_Click;
            _StartButton.Click -= _StartButton_Click;
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            // Work runs only when the window gains focus, when the watch image has its laid-out
            // size; losing focus does nothing.
            if (!hasFocus)
            {
                return;
            }
            
            System.Console.WriteLine($"{_WatchImage.Width}, {_WatchImage.Height}");
            // Hand sizes are fractions of the watch image height. For a height of 500 px,
            // hourMinuteWidth is 230, activityWidth 160 and calorieWidth 140, and the activity
            // image's top margin is 230 / 10.5, truncated to 21.
            int hourMinuteWidth = (int)(_WatchImage.Height * 0.46f);
            int activityWidth = (int)(_WatchImage.Height * 0.32f);
            int calorieWidth = (int)(_WatchImage.Height * 0.28f);

            // The minute image gets hourMinuteWidth, the hour image activityWidth and the activity
            // image calorieWidth. All three are centred in the frame, and the activity image is
            // pushed down by its top margin.
            var layoutMinute = new FrameLayout.LayoutParams(hourMinuteWidth, hourMinuteWidth)
            {
                Gravity = GravityFlags.Center
            };
            var layoutHour = new FrameLayout.LayoutParams(activityWidth, activityWidth)
            {
                Gravity = GravityFlags.Center
            };
            var layoutActivity = new FrameLayout.LayoutParams(calorieWidth, calorieWidth)
            {
                Gravity = GravityFlags.Center,
                TopMargin = (int)(hourMinuteWidth / 10.5f)
            };
            _MinuteImage.LayoutParameters = layoutMinute;
            _HourImage.LayoutParameters = layoutHour;
            _ActivityImage.LayoutParameters = layoutActivity;

            // The animation objects are rebuilt on each focus gain and started only by Animate, so
            // Animate needs focus to have been gained at least once. The minute hand turns
            // clockwise once every 5 s at constant speed, and RepeatCount of int.MaxValue keeps it
            // turning until cleared.
            _RotateMinute = new RotateAnimation(0f, 360f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f)
            {
                Duration = 5000L,
                FillAfter = true,
                RepeatCount = int.MaxValue,
                RepeatMode = RepeatMode.Restart,
                Interpolator = new LinearInterpolator()
            };
            // Same 5 s period and linear speed as the minute hand, but counter-clockwise from 360
            // down to 0.
            _RotateHour = new RotateAnimation(360, 0f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f)
            {
                Duration = 5000L,
                FillAfter = true,
                RepeatCount = int.MaxValue,
                RepeatMode = RepeatMode.Restart,
                Interpolator = new LinearInterpolator()
            };

            // Sweeps a 250 degree arc from 305 down to 55 and back, since Reverse plays every
            // other cycle backwards. No interpolator is set, so the platform default applies.
            _RotateActivity = new RotateAnimation(305, 55, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f)
            {
                Duration = 5000L,
                FillAfter = true,
                RepeatCount = int.MaxValue,
                RepeatMode = RepeatMode.Reverse
            };
        }

        /// <summary>
        /// Start is hidden at once, so it cannot be pressed again mid-sequence. If a device is
        /// connected, it is disconnected first and the chain begins from Disconnect's callback;
        /// otherwise the chain begins at once.
        /// </summary>
        private void _StartButton_Click(object sender, EventArgs e)
        {
            _StartButton.Visibility = ViewStates.Gone;
            // With Bluetooth off ConnectDevice only shows a toast and does not call back, so the
            // sequence counts as running only when Bluetooth is on.
            var bluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
            // A null adapter also counts as running, so only an adapter that exists and is
            // switched off leaves the flag false.
            _SequenceRunning = bluetoothAdapter == null || bluetoothAdapter.IsEnabled;
            if (BLEService.Instance.DeviceConnected)
            {
                BLEService.Instance.Disconnect(() =>
                {
                    ConnectAndStartCalibrate();
                }, false);
            }
            else
            {
                ConnectAndStartCalibrate();
            }
        }

        private void _YesButton_Click(object sender, EventArgs e)
        {
            // StopCalibration's two callbacks do nothing, and navigation happens right away
            // without waiting for them. For a device that is not a new registration the screen
            // just closes, while a new registration goes on to gender selection.
            BLEService.Instance.StopCalibration(() => { }, () => { });
            if (!_ViewModel.NewDeviceRegistration)
            {
                Finish();
            }
            else
            {
                NavigationService.Instance.ShowNewDeviceGenderSelection(_ViewModel);
            }
        }

        private void _NoButton_Click(object sender, EventArgs e)
        {
            // Passes the same view model on to the hours calibration screen; calibration is not
            // stopped on this path.
            NavigationService.Instance.ShowNewDeviceCalibrationHours(_ViewModel);
        }

        private void Animate()
        {
            // Needs the _Rotate fields built in OnWindowFocusChanged, and is called only after the
            // device has been set up.
            _MinuteImage.StartAnimation(_RotateMinute);
            _HourImage.StartAnimation(_RotateHour);
            _ActivityImage.StartAnimation(_RotateActivity);
        }

        private void AnimateBasePosition()
        {
            // Animates each view's Rotation property to a fixed angle over 1 s after a 100 ms
            // delay. ClearAnimation then removes the spinning RotateAnimations, so only the
            // Rotation set here decides the angle shown.
            _HourImage.Animate().Rotation(180f).SetDuration(1000).SetStartDelay(100).Start();
            _MinuteImage.Animate().Rotation(0f).SetDuration(1000).SetStartDelay(100).Start();
            _ActivityImage.Animate().Rotation(-55f).SetDuration(1000).SetStartDelay(100).Start();

            _HourImage.ClearAnimation();
            _MinuteImage.ClearAnimation();
            _ActivityImage.ClearAnimation();
        }

        private void ConnectAndStartCalibrate()
        {
            // The toast service is resolved once and captured by every callback below.
            var toast = DependencyContainer.Get<IToastMessage>();
            // Posted to the UI thread because the method is called both from the click handler and
            // from Disconnect's callback. It returns the hands to their base angles, updates the
            // texts and pauses 500 ms before connecting.
            RunOnUiThread(async () =>
            {
                AnimateBasePosition();

                toast.ShortToast(Loc.Instance.GetLocalizedString("registration_calibration_overview_connect"), ToastMessageViewStyle.Success); 
                
                _TitleTextView.Text = Loc.Instance.GetLocalizedString("registration_calibration_overview_calibration_started");
                _DescriptionTextView.Visibility = ViewStates.Visible;
                
                await Task.Delay(500);

                // On any result other than Success, the flag is cleared and the alert's OK closes
                // the screen.
                BLEService.Instance.ConnectDevice(false, (result) =>
                {
                    if (result != BLEService.ConnectResult.Success)
                    {
                        _SequenceRunning = false;
                        MainApplication.Instance.ShowAlert(Loc.Instance.GetLocalizedString("registration_calibration_overview_error_title"), Loc.Instance.GetLocalizedString("registration_calibration_overview_error_connect"), "OK", () =>
                        {
                            Finish();
                        });
                    }
                    else
                    {
                        RunOnUiThread(async () =>
                        {
                            // Each step waits briefly before the next BLE call. On the success
                            // path the fixed waits add up to 500 + 150 + 150 + 500 + 3500 + 1500 =
                            // 6300 ms, not counting the time the BLE calls take.
                            await Task.Delay(150);
                            // read sport mode
                            await BLEService.Instance.ReadSportModeStateRunning(async (sportMode) =>
                            {
                                // A null result counts as not running, so setup goes on. If sport
                                // mode is running, the flag is cleared and an error is shown whose
                                // OK returns the hands and closes.
                                if (sportMode != null && sportMode.Running == true)
                                {
                                    RunOnUiThread(() =>
                                    {
                                        _SequenceRunning = false;
                                        MainApplication.Instance.ShowAlert(Loc.Instance.GetLocalizedString("registration_calibration_overview_error_title"), Loc.Instance.GetLocalizedString("registration_calibration_overview_error_sportmode"), "OK", () =>
                                        {
                                            AnimateBasePosition();
                                            Finish();
                                        });
                                    });
                                }
                                else
                                {
                                    await Task.Delay(150);
                                    RunOnUiThread(async () =>
                                    {
                                        toast.ShortToast(Loc.Instance.GetLocalizedString("registration_calibration_overview_setting_device"), ToastMessageViewStyle.Success);
                                        // Sets the device RTC first, then after 500 ms sends the
                                        // phone's local hour and minute from DateTime.Now.
                                        await BLEService.Instance.SetRTCUTC();
                                        await Task.Delay(500);
                                        var now = DateTime.Now;
                                        await BLEService.Instance.SetTimeDirect(now.Hour, now.Minute);
                                        // The task is discarded, so this callback does not wait
                                        // for it. After 3.5 s its work is posted back to the UI
                                        // thread.
                                        _ = Task.Run(async () =>
                                        {
                                            await Task.Delay(3500);
                                            RunOnUiThread(async () => 
                                            {
                                                // Requests a step reset time of 23:59. The first
                                                // callback is empty; only the second shows the
                                                // device-set toast, marks DeviceSet and goes on to
                                                // calibration.
                                                await BLEService.Instance.SetStepsResetTime(23, 59, (obj) =>
                                                {

                                                }, () =>
                                                {
                                                    toast.ShortToast(Loc.Instance.GetLocalizedString("registration_calibration_overview_device_set"), ToastMessageViewStyle.Success);
                                                    // Set on this activity's own view model, which
                                                    // travels on when Yes or No navigates.
                                                    _ViewModel.DeviceSet = true;
                                                    _ = Task.Run(async () =>
                                                    {
                                                        await Task.Delay(1500);
                                                        RunOnUiThread(() =>
                                                        {
                                                            // The hands start spinning just before the
                                                            // calibration request. Success leads to
                                                            // StartCalibration, and failure clears the flag and
                                                            // shows an error whose OK returns the hands and
                                                            // closes.
                                                            Animate();
                                                            BLEService.Instance.StartCalibration(() =>
                                                            {
                                                                StartCalibration();
                                                            }, () =>
                                                            {
                                                                RunOnUiThread(() =>
                                                                {
                                                                    _SequenceRunning = false;
                                                                    MainApplication.Instance.ShowAlert(Loc.Instance.GetLocalizedString("registration_calibration_overview_error_title"), Loc.Instance.GetLocalizedString("registration_calibration_overview_error_description"), "OK", () =>
                                                                    {
                                                                        AnimateBasePosition();
                                                                        Finish();
                                                                    });
                                                                });
                                                            });
                                                        }); 
                                                    }); 
                                                });
                                            });
                                        });
                                    });
                                }
                            });
                        });
                    }
                }, false, false);
            });
        }

        private void StartCalibration()
        {
            // Final step on success. Clearing the flag lets a later resume reset the screen to
            // Start. The title changes to the hands question, Yes and No appear, the progress bar
            // and description are hidden, and the hands return to their base angles.
            RunOnUiThread(() =>
            {
                _SequenceRunning = false;
                _TitleTextView.Text = Loc.Instance.GetLocalizedString("registration_calibration_overview_hands");
                _YesButton.Visibility = ViewStates.Visible;
                _NoButton.Visibility = ViewStates.Visible;
                _ProgressBar.Visibility = ViewStates.Gone;
                _DescriptionTextView.Visibility = ViewStates.Gone;
                AnimateBasePosition();
            });
        }
    }
}
