/*
 * Displays the full text of the app log and lets the user empty it. The text is re-read from the
 * shared log service each time the screen comes to the front and again right after clearing. The
 * view therefore reflects the log as it stood at the last resume or clear.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Shows the app's log file from the settings' developer menu; clear empties it.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class LogFileActivity : BaseActivity
    {
        private TextView _LogTextView;
        private FixedMaterialButton _ClearButton;

        public static void StartActivity()
        {
            var intent = new Intent(Application.Context, typeof(LogFileActivity));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_log_file,
                ActivityTitle = Loc.GetString("settings_show_log"),
                HideActionBar = false,
                HideBackButton = false,
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _LogTextView = FindViewById<TextView>(Resource.Id.logTextView);
            Style.StyleLabel(_LogTextView);

            _ClearButton = FindViewById<FixedMaterialButton>(Resource.Id.clearButton);
            // Post waits for layout so Height is measured; half of it as the radius rounds the
            // ends fully.
            _ClearButton.Post(() => { Style.StyleButton_Gradient(_ClearButton, _ClearButton.Height / 2); });
            _ClearButton.Text = Loc.GetString("log_file_clear");
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Attached here and detached in OnPause, so the handler is not added twice across a
            // pause and resume.
            _ClearButton.Click += _ClearButton_Click;
            // Reloading on every resume picks up log lines written while another screen was in
            // front.
            Reload();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _ClearButton.Click -= _ClearButton_Click;
        }

        private void _ClearButton_Click(object sender, EventArgs e)
        {
            LogService.Instance.ClearLog();
            // Re-reads after clearing, so the view shows the emptied log rather than the old text.
            Reload();
        }

        private void Reload()
        {
            _LogTextView.Text = LogService.Instance.GetFullLog();
        }
    }
}
