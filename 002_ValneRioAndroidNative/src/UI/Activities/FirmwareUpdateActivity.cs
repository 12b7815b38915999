/*
 * Lets the user pick a firmware file and hands its bytes to the shared BLE service. The service
 * reports back through two callbacks, one with progress and one with a status and message. Both
 * callback bodies route their view changes through RunOnUiThread. The update button stays disabled
 * from the start of a run until a status ends it, so this screen cannot launch a second update
 * over a running one. The click handler is attached in OnResume and detached in OnPause.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.BLE.Abstractions;
using Plugin.CurrentActivity;
using Plugin.FilePicker;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Firmware update of the watch, opened from the settings: a picked firmware image is sent to
    /// the connected watch, with its progress and the watch's final status shown.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class FirmwareUpdateActivity : BaseActivity
    {
        private TextView _TitleTextView;
        private TextView _StatusTextView;
        private ProgressBar _ProgressBar;
        private FixedMaterialButton _UpdateButton;

        /// <summary>
        /// Builds the intent on the application context and starts it from whichever activity is
        /// current, so callers need no context of their own.
        /// </summary>
        public static void StartActivity()
        {
            var intent = new Intent(Application.Context, typeof(FirmwareUpdateActivity));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_firmware_update,
                ActivityTitle = Loc.GetString("settings_firmware_update"),
                HideActionBar = false,
                HideBackButton = false,
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("firmware_update_title");

            _StatusTextView = FindViewById<TextView>(Resource.Id.statusTextView);
            Style.StyleLabel(_StatusTextView);

            _ProgressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            // A maximum of 100 matches the progress callback, which scales its value by 100 before
            // setting the bar.
            _ProgressBar.Max = 100;

            _UpdateButton = FindViewById<FixedMaterialButton>(Resource.Id.updateButton);
            // Post defers styling until after layout, when Height is known; a corner radius of
            // half the height gives fully rounded ends.
            _UpdateButton.Post(() => { Style.StyleButton_Gradient(_UpdateButton, _UpdateButton.Height / 2); });
            _UpdateButton.Text = Loc.GetString("firmware_update_start");
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Attached here and removed in OnPause, so the handler is added once per visible
            // period; without the matching removal, one click would fire it twice after a pause
            // and resume.
            _UpdateButton.Click += _UpdateButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _UpdateButton.Click -= _UpdateButton_Click;
        }

        private async void _UpdateButton_Click(object sender, EventArgs e)
        {
            var file = await CrossFilePicker.Current.PickFile();

            // Cancelling the picker leaves everything as it was.
            if (file == null)
            {
                return;
            }

            LogService.Instance.LogWrite($"FirmwareUpdate.Start {file.FileName}");

            _UpdateButton.Enabled = false;
            _ProgressBar.Progress = 0;
            _StatusTextView.Text = Loc.GetString("firmware_update_running");

            BLEService.Instance.StartFirmwareUpdate(file.DataArray, (progress) =>
            {
                // The value is treated as a fraction: 0.37 becomes 37 on the 0..100 bar, and the
                // int cast drops any remainder.
                RunOnUiThread(() => _ProgressBar.Progress = (int)(progress * 100));
            }, (status, message) =>
            {
                LogService.Instance.LogWrite($"FirmwareUpdate.Status {status} {message}");

                RunOnUiThread(() =>
                {
                    // Only these four statuses end a run; any other status is logged above but
                    // leaves the button disabled and the text unchanged.
                    var done = status == DeviceBase.FOTA_STATUS.FOTA_COMPLETE || status == DeviceBase.FOTA_STATUS.UPDATE_SUCCESS;
                    var failed = status == DeviceBase.FOTA_STATUS.FOTA_ERROR || status == DeviceBase.FOTA_STATUS.UPDATE_FAILED;

                    if (done || failed)
                    {
                        // A non-empty message from the device is shown as it is; otherwise the
                        // localized done or failed text is used.
                        _StatusTextView.Text = string.IsNullOrEmpty(message) ? Loc.GetString(done ? "firmware_update_done" : "firmware_update_failed") : message;
                        _UpdateButton.Enabled = true;
                    }
                });
            });
        }
    }
}
