using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Com.Mapbox.Mapboxsdk.Annotations;
using Com.Mapbox.Mapboxsdk.Camera;
using Com.Mapbox.Mapboxsdk.Geometry;
using Com.Mapbox.Mapboxsdk.Maps;
using Google.Android.Material.BottomNavigation;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Base of every screen but the splash: puts the screen's layout into a frame between the
    /// action bar and the bottom tab bar (Dashboard 0, Watch 1, sport/Stats 2, Settings 3), and
    /// holds the in-app toasts, the wait overlay, info messages and permission requests.
    /// </summary>
    public abstract class BaseActivity : AppCompatActivity
    {
        private const int _LocationPermissionRequestCode = 1001;
        private const int _SmsPermissionRequestCode = 1002;

        protected ActivitySettings _ActivitySettings;
        protected FrameLayout _ContentFrameLayout;
        protected BottomNavigationView _BottomNavigationView;
        private Toolbar _Toolbar;
        private FrameLayout _WaitFrameLayout;
        private BottomNavigationItemDotView _SportModeBadgeView;
        private int _SelectedTabId = -1;

        public FrameLayout RootFrameLayout { get; private set; }

        public LinearLayout ToastLinearLayout { get; private set; }

        protected abstract ActivitySettings Initialize();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Initialize may read the Intent, which is there before base.OnCreate.
            _ActivitySettings = Initialize();
            SetTheme(_ActivitySettings.ThemeId);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_base);

            RootFrameLayout = FindViewById<FrameLayout>(Resource.Id.base_root_frame_layout);
            ToastLinearLayout = FindViewById<LinearLayout>(Resource.Id.base_toast_linear_layout);
            _ContentFrameLayout = FindViewById<FrameLayout>(Resource.Id.base_content_frame_layout);
            _WaitFrameLayout = FindViewById<FrameLayout>(Resource.Id.base_wait_frame_layout);
            _Toolbar = FindViewById<Toolbar>(Resource.Id.my_toolbar);
            _BottomNavigationView = FindViewById<BottomNavigationView>(Resource.Id.navigation);
            _SportModeBadgeView = FindViewById<BottomNavigationItemDotView>(Resource.Id.base_sport_mode_badge);
            _SportModeBadgeView.Reload(BottomNavigationItemDotType.Red);

            SetContent(_ActivitySettings.ContentViewId);

            _Toolbar.Title = _ActivitySettings.ActivityTitle ?? "";
            _Toolbar.Visibility = _ActivitySettings.HideActionBar ? ViewStates.Gone : ViewStates.Visible;

            // A close or modal back button is shown even when the plain back button is hidden.
            if (_ActivitySettings.ShowCloseBackButton || _ActivitySettings.ShowModalDialogBackButton)
            {
                _Toolbar.SetNavigationIcon(Resource.Drawable.ic_close);
                _Toolbar.SetNavigationOnClickListener(new BackNavigationListener(this));
            }
            else if (!_ActivitySettings.HideBackButton)
            {
                _Toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back);
                _Toolbar.SetNavigationOnClickListener(new BackNavigationListener(this));
            }

            _BottomNavigationView.Menu.Add(0, 0, 0, Loc.GetString("tab_dashboard"));
            _BottomNavigationView.Menu.Add(0, 1, 1, Loc.GetString("tab_watch"));
            _BottomNavigationView.Menu.Add(0, 2, 2, Loc.GetString("tab_stats"));
            _BottomNavigationView.Menu.Add(0, 3, 3, Loc.GetString("tab_settings"));
            _BottomNavigationView.Visibility = _ActivitySettings.ShowTabBar ? ViewStates.Visible : ViewStates.Gone;
            _SportModeBadgeView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Puts the screen's layout into the content frame.
        /// </summary>
        protected virtual void SetContent(int activityLayout)
        {
            View.Inflate(this, activityLayout, _ContentFrameLayout);
        }

        protected override void OnResume()
        {
            // The screens select their own tab before calling this, so that selection is the
            // current tab and does not navigate.
            _SelectedTabId = _BottomNavigationView.SelectedItemId;
            _BottomNavigationView.NavigationItemSelected += _BottomNavigationView_NavigationItemSelected;

            base.OnResume();

            // Toasts still showing move into this screen.
            ToastMessageBuilder.Instance.RefreshToasts();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _BottomNavigationView.NavigationItemSelected -= _BottomNavigationView_NavigationItemSelected;
        }

        private void _BottomNavigationView_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            if (e.Item.ItemId == _SelectedTabId)
            {
                return;
            }

            switch (e.Item.ItemId)
            {
                case 0:
                    NavigationService.Instance.ShowDashboard(false);
                    break;
                case 1:
                    NavigationService.Instance.ShowWatch();
                    break;
                case 2:
                    NavigationService.Instance.ShowStats();
                    break;
                case 3:
                    NavigationService.Instance.ShowSettings();
                    break;
            }
        }

        public void HideKeyboard()
        {
            UIHelper.HideKeyboard(CurrentFocus ?? RootFrameLayout);
        }

        /// <summary>
        /// Covers the screen with a progress overlay that takes every touch until HideWait.
        /// </summary>
        public void ShowWait()
        {
            _WaitFrameLayout.Visibility = ViewStates.Visible;
            _WaitFrameLayout.BringToFront();
        }

        public void HideWait()
        {
            _WaitFrameLayout.Visibility = ViewStates.Gone;
        }

        protected void StartProgress()
        {
            ShowWait();
        }

        protected void StopProgress()
        {
            HideWait();
        }

        /// <summary>
        /// Shows the red dot on the sport tab while a sport session runs on the watch.
        /// </summary>
        public void SetSportModeBadge(bool show)
        {
            _SportModeBadgeView.Visibility = show && _ActivitySettings.ShowTabBar ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Lays an info banner over the whole screen; it removes itself when closed.
        /// </summary>
        protected void ShowInfoMessageView(string title, string message, InfoMessageType infoMessageType, string buttonName, Action buttonAction, View bottomCustomView)
        {
            var infoMessageView = new InfoMessageView(this);
            infoMessageView.Reload(title, message, infoMessageType, buttonName, buttonAction, bottomCustomView);
            infoMessageView.Show();

            RootFrameLayout.AddView(infoMessageView, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        /// <summary>
        /// Asks for fine location, and with background also for location in the background, then
        /// answers through OnLocationPermissionGranted.
        /// </summary>
        protected void GetLocationPermission(bool background)
        {
            var permissions = background
                ? new[] { Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessBackgroundLocation }
                : new[] { Android.Manifest.Permission.AccessFineLocation };

            if (permissions.All(p => ContextCompat.CheckSelfPermission(this, p) == Permission.Granted))
            {
                OnLocationPermissionGranted(true);
                return;
            }

            ActivityCompat.RequestPermissions(this, permissions, _LocationPermissionRequestCode);
        }

        protected virtual void OnLocationPermissionGranted(bool granted)
        {
            LogService.Instance.LogWrite($"LocationPermission.Granted {granted}");
        }

        /// <summary>
        /// Asks for the SMS and call permissions the watch notifications need; nothing waits for
        /// the answer.
        /// </summary>
        protected void GetSMSPermission()
        {
            var permissions = new[] { Android.Manifest.Permission.ReceiveSms, Android.Manifest.Permission.ReadSms, Android.Manifest.Permission.ReadPhoneState }
                .Where(p => ContextCompat.CheckSelfPermission(this, p) != Permission.Granted)
                .ToArray();

            if (permissions.Length > 0)
            {
                ActivityCompat.RequestPermissions(this, permissions, _SmsPermissionRequestCode);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == _LocationPermissionRequestCode)
            {
                OnLocationPermissionGranted(grantResults.Length > 0 && grantResults.All(r => r == Permission.Granted));
            }
        }

        /// <summary>
        /// Draws the session's GPS route on the map and moves the camera onto it.
        /// </summary>
        protected async void DrawMapBoxLines(MapboxMap map, SportModeListItem item)
        {
            if (map == null || item == null)
            {
                return;
            }

            List<LocationEntry> entries;
            try
            {
                entries = await item.GetLocationEntriesAsync();
            }
            catch (Exception)
            {
                return;
            }
            var points = entries.Select(e => new LatLng(e.Latitude, e.Longitude)).ToList();

            if (points.Count == 0)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                map.AddPolyline(new PolylineOptions().Add(points.ToArray()).InvokeColor(Style.COLOR_TEXT_BLUE).InvokeWidth(4f));

                if (points.Count == 1)
                {
                    map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(points[0], 15));
                }
                else
                {
                    map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(new LatLngBounds.Builder().Includes(points).Build(), Extensions.dpToPx(40)));
                }
            });
        }
    }
}
