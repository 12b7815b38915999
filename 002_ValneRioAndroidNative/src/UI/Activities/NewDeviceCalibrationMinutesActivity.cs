/*
 * Runs the minute-hand step of calibration with the same dial mechanics as the hour screen, but
 * sending minute commands and using the larger arrows image. Unlike the hour screen, _LastProgress
 * starts at 0, so the first drag is measured from 0 and does send movement. Tapping Next schedules
 * BLEService.StopCalibration 100 ms later and navigates at once: to the dashboard when
 * NewDeviceRegistration is false, otherwise on to gender selection. Listeners are attached in
 * OnResume and detached in OnPause, and several of these calls swallow exceptions.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using System.Threading.Tasks;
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
using ValneRio.Core.NetStandard;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceCalibrationMinutesActivity : BaseActivity, CircularSeekBarView.OnCircularSeekBarChangeListener, View.IOnLayoutChangeListener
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
            var intent = new Intent(Application.Context, typeof(NewDeviceCalibrationMinutesActivity));
            // Null properties are left out of the JSON while defaults are kept; OnCreate reads the
            // same "ViewModel" key back.
            intent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_NoActionBar,
                ContentViewId = Resource.Layout.activity_new_device_calibration_minutes,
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
            _TitleTextView.Text = Loc.GetString("registration_calibration_minutes_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.txtDescription);
            Style.StyleLabel_PageSubTitle(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString("registration_calibration_minutes_subtitle");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.btnNext);
            // Styling waits until layout gives the button a height; half of it is used as the
            // corner radius.
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });
            _NextButton.Text = Loc.GetString("misc_next");

            // Outside a new registration the button leads straight to the dashboard, so it reads
            // as a finishing action.
            if (!_ViewModel.NewDeviceRegistration)
            {
                _NextButton.Text = Loc.GetString("misc_done_capital");
            }

            _CircularSeekBarView = FindViewById<CircularSeekBarView>(Resource.Id.csbvPtr);
            _CircularSeekBarView.setCircleColor(Color.Transparent);
            _CircularSeekBarView.setCircleProgressColor(Color.Transparent);
            _CircularSeekBarView.setPointerColor(Style.COLOR_TEXT_NORMAL);
            _CircularSeekBarView.setLockEnabled(false);

            // Any exception while enabling haptic feedback is swallowed so setup continues.
            try
            {
                _CircularSeekBarView.HapticFeedbackEnabled = true;
            }
            catch
            {
            }

            _CalibrationArrowsImageView = FindViewById<ImageView>(Resource.Id.ivCalibrationArrowsLarge);
            _CalibrationFrameLayout = FindViewById<FrameLayout>(Resource.Id.flCalibrationContainer);
        }

        /// <summary>
        /// Step count for the next minute command; kept between 0 and 20 by the cap in
        /// onProgressChanged.
        /// </summary>
        private int _Steps = 1;
        /// <summary>
        /// MinValue means no progress event yet, which leaves the distance-based step count in
        /// place for the first event.
        /// </summary>
        private DateTime _LastTimeStep = DateTime.MinValue;

        /// <summary>
        /// Squares the arrows image to the smaller side of the container and shares the same
        /// LayoutParams object with the seek bar so both keep one size.
        /// </summary>
        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            // Any exception during resizing is swallowed so it never escapes the layout listener.
            try
            {
                if (_CalibrationArrowsImageView == null)
                    return;
                var layout = (_CalibrationArrowsImageView.LayoutParameters as FrameLayout.LayoutParams);
                layout.Width = layout.Height = Math.Min(_CalibrationFrameLayout.Width, _CalibrationFrameLayout.Height);
                _CalibrationArrowsImageView.LayoutParameters = layout;
                _CircularSeekBarView.LayoutParameters = layout;
            }
            catch
            {
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Subscribed once per resume and removed in OnPause, so handlers never stack up.
            _NextButton.Click += _NextButton_Click;
            _CircularSeekBarView.setOnSeekBarChangeListener(this);
            _CalibrationFrameLayout.AddOnLayoutChangeListener(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
            _NextButton.Click -= _NextButton_Click;
            // Exceptions while detaching the listeners are swallowed.
            try
            {
                _CircularSeekBarView.setOnSeekBarChangeListener(null);
                _CalibrationFrameLayout.RemoveOnLayoutChangeListener(this);
            }
            catch
            {
            }
        }

        private void _NextButton_Click(object sender, EventArgs e)
        {
            // StopCalibration runs on the UI thread after a 100 ms delay, while the navigation
            // below goes ahead at once without waiting for it.
            Task.Run(async () =>
            {
                await Task.Delay(100);
                this.RunOnUiThread(() =>
                {
                    BLEService.Instance.StopCalibration(null, null);
                });
            });

            // Devices that are not being newly registered return to the dashboard instead of
            // continuing setup.
            if (!_ViewModel.NewDeviceRegistration)
            {
                try
                {
                    // The layout listener is detached here before leaving, as well as in OnPause;
                    // exceptions are ignored.
                    _CalibrationFrameLayout.RemoveOnLayoutChangeListener(this);
                }
                catch
                {
                }
                NavigationService.Instance.ShowDashboard(true);
                return;
            }

            // A new registration continues to gender selection with the same view model.
            NavigationService.Instance.ShowNewDeviceGenderSelection(_ViewModel);
        }

        /// <summary>
        /// Starts at 0, so the first event is measured from 0: a first report of 30 gives 30 steps,
        /// capped to 20, sent clockwise; a first report of 80 is read as crossing the top and sent
        /// counter-clockwise.
        /// </summary>
        private int _LastProgress;
        /// <summary>
        /// False while a minute command waits for either callback; movement in that time is
        /// dropped, not queued.
        /// </summary>
        private bool canMoveHands = true;

        public void onProgressChanged(CircularSeekBarView circularSeekBar, int progress, bool fromUser)
        {
            // Repeated reports of the same position are ignored.
            if (_LastProgress == progress)
                return;

            // 3.6 degrees per progress unit, so 50 turns the image 180 degrees.
            _CalibrationArrowsImageView.Rotation = 3.6f * progress;

            // Distance moved since the previous position; it stays as the step count only while no
            // earlier time stamp exists, that is on the first event.
            _Steps = Math.Abs(_LastProgress - progress);
            // After the first event, speed decides the count: under 50 ms gives 20, under 100 ms
            // gives 10, under 200 ms gives 5, otherwise 1.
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
            // The cap matters on the first event, when the distance from 0 can exceed 20.
            if (_Steps > 20)
                _Steps = 20;

            // Crossing the top of the dial (a jump of more than half the dial) is handled before
            // the plain comparison so the hand turns the way the finger moved.
            if (progress - _LastProgress > 50)
            {
                // For example, 2 to 97 gives 95, read as crossing the top counter-clockwise.
                _CcwButton_Click(null, EventArgs.Empty);
            }
            else if (_LastProgress - progress > 50)
            {
                // For example, 97 to 2 gives 95, read as crossing the top clockwise.
                _CwButton_Click(null, EventArgs.Empty);
            }
            else if (_LastProgress > progress)
            {
                // A small backward move such as 60 to 55 goes counter-clockwise; other small moves
                // go clockwise.
                _CcwButton_Click(null, EventArgs.Empty);
            }
            else
            {
                _CwButton_Click(null, EventArgs.Empty);
            }

            // Updated even when the command was dropped, so skipped movement is never sent
            // afterwards.
            _LastProgress = progress;
        }

        public void onStopTrackingTouch(CircularSeekBarView seekBar)
        {
        }

        public void onStartTrackingTouch(CircularSeekBarView seekBar)
        {
        }

        /// <summary>
        /// Haptic tick on every call, even when the command is then skipped, followed by a
        /// counter-clockwise minute step of _Steps unless a command is in flight.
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

            // Cleared before sending and restored by either callback, so at most one minute
            // command is outstanding.
            canMoveHands = false;
            BLEService.Instance.CalibrateMinuteCCW((byte)_Steps, () =>
            {
                canMoveHands = true;
            }, () =>
            {
                canMoveHands = true;
            });
        }

        /// <summary>
        /// Clockwise counterpart of _CcwButton_Click with the same tick and gate.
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
            BLEService.Instance.CalibrateMinuteCW((byte)_Steps, () =>
            {
                canMoveHands = true;
            }, () =>
            {
                canMoveHands = true;
            });
        }
    }
}
