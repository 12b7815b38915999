/*
 * Runs the hour-hand step of new-device calibration: dragging a pointer round a circular seek bar
 * turns an on-screen arrows image and sends hour-hand commands through BLEService. StartActivity
 * writes the NewDeviceViewModel as JSON into the "ViewModel" intent extra, and OnCreate reads it
 * back; Next passes it on unchanged to the minutes screen. Listeners are attached in OnResume and
 * detached in OnPause, so progress events and resizing are handled only while the screen is in
 * front. Each progress change sets a step count from how fast the pointer moves, picks a
 * direction, and sends one command at a time, gated by canMoveHands.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Runtime;
using System.Linq;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Services;
using ValneRio.Core.NetStandard.ViewModels;
using Android.Graphics;
using Android.Util;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.UI.Dialog;
using ValneRio.AndroidNative.Utils;
using FFImageLoading;
using FFImageLoading.Transformations;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceCalibrationHoursActivity : BaseActivity, CircularSeekBarView.OnCircularSeekBarChangeListener, View.IOnLayoutChangeListener
    {
        NewDeviceViewModel _ViewModel;

        FixedMaterialButton _NextButton;
        TextView _TitleTextView;
        TextView _DescriptionTextView;
        CircularSeekBarView _CircularSeekBarView;
        ImageView _CalibrationArrowsImageView;
        FrameLayout _CalibrationFrameLayout;

        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var intent = new Intent(Application.Context, typeof(NewDeviceCalibrationHoursActivity));
            // Null properties are left out of the JSON while default values are kept; OnCreate
            // reads the same "ViewModel" key back.
            intent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            // The intent is launched from the foreground activity tracked by the CurrentActivity
            // plugin.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_NoActionBar,
                ContentViewId = Resource.Layout.activity_new_device_calibration_hours,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.txtTitle);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_calibration_hours_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.txtDescription);
            Style.StyleLabel_PageSubTitle(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString("registration_calibration_hours_subtitle");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.btnNext);
            // Height is zero until the button has been laid out, so the gradient styling is posted
            // to run afterwards; a corner radius of half the height gives fully rounded ends.
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });
            _NextButton.Text = Loc.GetString("misc_next");

            _CircularSeekBarView = FindViewById<CircularSeekBarView>(Resource.Id.csbvPtr);
            _CircularSeekBarView.setCircleColor(Color.Transparent);
            _CircularSeekBarView.setCircleProgressColor(Color.Transparent);
            _CircularSeekBarView.setPointerColor(Style.COLOR_TEXT_NORMAL);
            _CircularSeekBarView.setLockEnabled(false);
            // Any exception while enabling haptic feedback is swallowed so the rest of setup still
            // runs.
            try
            {
                _CircularSeekBarView.HapticFeedbackEnabled = true;
            }
            catch
            {
            }

            _CalibrationArrowsImageView = FindViewById<ImageView>(Resource.Id.ivCalibrationArrows);
            _CalibrationFrameLayout = FindViewById<FrameLayout>(Resource.Id.flCalibrationContainer);
        }

        /// <summary>
        /// Step count sent with the next calibration command; recomputed on every progress change
        /// and cast to a byte.
        /// </summary>
        private int _Steps = 1;
        /// <summary>
        /// Time of the previous progress event; MinValue means none has arrived yet, so the speed
        /// table in onProgressChanged is skipped on the first event.
        /// </summary>
        private DateTime _LastTimeStep = DateTime.MinValue;
        /// <summary>
        /// Makes the arrows image square at the smaller side of the container, so a 400 by 600
        /// container gives 400 by 400. The seek bar gets the same LayoutParams object, so the
        /// pointer circle and the arrows share one size.
        /// </summary>
        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            // Returns early if the image lookup in OnCreate produced null.
            if (_CalibrationArrowsImageView == null)
                return;
            var layout = (_CalibrationArrowsImageView.LayoutParameters as FrameLayout.LayoutParams);
            layout.Width = layout.Height = Math.Min(_CalibrationFrameLayout.Width, _CalibrationFrameLayout.Height);
            _CalibrationArrowsImageView.LayoutParameters = layout;
            _CircularSeekBarView.LayoutParameters = layout;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Each OnResume subscribes once and each OnPause unsubscribes, so the handler is never
            // attached twice across pause and resume cycles.
            _NextButton.Click += _NextButton_Click;
            _CircularSeekBarView.setOnSeekBarChangeListener(this);
            _CalibrationFrameLayout.AddOnLayoutChangeListener(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            _NextButton.Click -= _NextButton_Click;
            _CircularSeekBarView.setOnSeekBarChangeListener(null);
            _CalibrationFrameLayout.RemoveOnLayoutChangeListener(this);
        }

        private void _NextButton_Click(object sender, EventArgs e)
        {
            // Moves on to minute calibration, carrying the view model forward.
            NavigationService.Instance.ShowNewDeviceCalibrationMinutes(_ViewModel);
        }

        /// <summary>
        /// Last progress value handled; int.MinValue marks that no event has been handled yet.
        /// </summary>
        private int _LastProgress = int.MinValue;
        /// <summary>
        /// False while a calibration command waits for either of its two callbacks; movement
        /// arriving in that time is neither sent nor queued.
        /// </summary>
        private bool canMoveHands = true;

        public void onProgressChanged(CircularSeekBarView circularSeekBar, int progress, bool fromUser)
        {
            // Repeated reports of the same position are ignored, so no command is sent for them.
            if (_LastProgress == progress)
                return;

            // Progress maps to 3.6 degrees per unit, so 25 turns the image 90 degrees and 100 a
            // full circle.
            _CalibrationArrowsImageView.Rotation = 3.6f * progress;

            // On the first event the previous position is taken to be the current one, so every
            // direction check below fails and the clockwise branch runs, with zero steps because
            // no time stamp exists yet.
            if (_LastProgress == int.MinValue)
            {
                _LastProgress = progress;
                _Steps = 0;
            }
            else
            {
                _Steps = Math.Abs(_LastProgress - progress);
            }

            // Once a previous time stamp exists, the distance just computed is replaced by a speed
            // bucket: 30 ms since the last event gives 20 steps, 80 ms gives 10, 150 ms gives 5,
            // and 250 ms or more gives 1.
            if (_LastTimeStep != DateTime.MinValue)
            {

                var span = TimeSpan.FromTicks(DateTime.Now.Ticks - _LastTimeStep.Ticks);
                if (span.TotalMilliseconds < 50)
                    _Steps = 20;
                else if (span.TotalMilliseconds < 100)
                    _Steps = 10;
                else if (span.TotalMilliseconds < 200)
                    _Steps = 5;
                else
                    _Steps = 1;
            }

            _LastTimeStep = DateTime.Now;
            // Caps the count at 20 before it is cast to a byte for the BLE call.
            if (_Steps > 20)
                _Steps = 20;

            // A jump of more than half the circle upwards (for example 0 to 100) crosses the top
            // backwards, and one downwards crosses it forwards; these are checked before the plain
            // comparison, which would read them the other way round.
            if (progress - _LastProgress > 50)
            {
                // For example, moving from 3 to 95 gives 92, so the hand turns counter-clockwise
                // across the top.
                _CcwButton_Click(null, EventArgs.Empty);
            }
            else if (_LastProgress - progress > 50)
            {
                // Moving from 95 to 3 gives 92 the other way, so the hand turns clockwise across
                // the top.
                _CwButton_Click(null, EventArgs.Empty);
            }
            else if (_LastProgress > progress)
            {
                // A small backward move such as 40 to 37 goes counter-clockwise; any other small
                // move goes clockwise.
                _CcwButton_Click(null, EventArgs.Empty);
            }
            else
            {
                _CwButton_Click(null, EventArgs.Empty);
            }
            // Updated even when canMoveHands dropped the command, so skipped movement is not sent
            // later.
            _LastProgress = progress;
        }

        public void onStopTrackingTouch(CircularSeekBarView seekBar)
        {
        }

        public void onStartTrackingTouch(CircularSeekBarView seekBar)
        {
        }

        /// <summary>
        /// Gives a clock-tick haptic pulse on every call, even when the command is then skipped,
        /// and sends a counter-clockwise hour step of _Steps unless a command is already in flight.
        /// </summary>
        private void _CcwButton_Click(object sender, EventArgs e)
        {
            try
            {
                _CircularSeekBarView.PerformHapticFeedback(FeedbackConstants.ClockTick, FeedbackFlags.IgnoreGlobalSetting);
            }
            catch
            {
            }
            if (!canMoveHands)
                return;

            // Cleared before the call and set back in both callbacks, so only one hour command is
            // outstanding at a time.
            canMoveHands = false;
            BLEService.Instance.CalibrateHourCCW((byte)_Steps, () =>
            {
                canMoveHands = true;
            }, () =>
            {
                canMoveHands = true;
            });
        }

        /// <summary>
        /// Clockwise counterpart of _CcwButton_Click, with the same haptic tick and canMoveHands
        /// gate.
        /// </summary>
        private void _CwButton_Click(object sender, EventArgs e)
        {
            try
            {
                _CircularSeekBarView.PerformHapticFeedback(FeedbackConstants.ClockTick, FeedbackFlags.IgnoreGlobalSetting);
            }
            catch
            {
            }
            if (!canMoveHands)
                return;

            canMoveHands = false;
            BLEService.Instance.CalibrateHourCW((byte)_Steps, () =>
            {
                canMoveHands = true;
            }, () =>
            {
                canMoveHands = true;
            });
        }
    }
}
