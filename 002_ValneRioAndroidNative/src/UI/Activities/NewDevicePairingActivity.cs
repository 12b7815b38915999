/*
 * Scans over Bluetooth LE for watches, lists them in a paged view and acts on the one the user
 * picks. The flow's NewDeviceViewModel comes in as the JSON extra "ViewModel". Its
 * NewDeviceRegistration flag decides whether a pick connects and closes this screen or continues
 * the registration flow with calibration. Scanning starts when location permission is reported as
 * granted (OnResume asks, OnLocationPermissionGranted reacts) and again on each tap of the scan
 * button. Found devices are kept in _Devices, the same list the pager adapter shows. When a scan
 * finds nothing, a double-tap hint with a sliding arrow replaces the pager until the next scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.Adapters;
using ValneRio.AndroidNative.Objects;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDevicePairingActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        #region Members
        NewDeviceViewModel _ViewModel;

        /// <summary>
        /// Scan results, one entry per device id. StartScanning replaces this with a new list and
        /// hands that same instance to the adapter, so additions made by the scan callback show up
        /// after NotifyDataSetChanged.
        /// </summary>
        List<DeviceItem> _Devices = new List<DeviceItem>();

        FixedMaterialButton _SkipButton;
        FixedMaterialButton _ScanButton;
        TextView _TitleTextView;
        ImageView _DoubleTapTheCrownImageView;
        ImageView _DoubleTapTheCrownArrowImageView;
        ImageView _DoubleTapTheCrownEmptyImageView;
        CirclePageIndicator _CirclePageIndicator;

        AndroidX.ViewPager.Widget.ViewPager _ViewPager;
        /// <summary>
        /// Pages the found devices; its DeviceItemSelected callback is where a device choice enters
        /// this activity.
        /// </summary>
        NewDevicePairingPagerAdapter _PagerAdapter;

        /// <summary>
        /// Arrow slide for the double-tap hint; it repeats until ended or cancelled.
        /// </summary>
        ValueAnimator _Animator;
        #endregion //Members

        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var wIntent = new Intent(Application.Context, typeof(NewDevicePairingActivity));
            wIntent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            CrossCurrentActivity.Current.Activity.StartActivity(wIntent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_newdevice_pairing,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.textview_activity_title);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_pairing_connect_your_watch");

            _SkipButton = FindViewById<FixedMaterialButton>(Resource.Id.skip_button);
            _SkipButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_SkipButton, _SkipButton.Height / 2);
            });
            _SkipButton.Text = Loc.GetString("misc_skip");
            _ScanButton = FindViewById<FixedMaterialButton>(Resource.Id.scan_button);
            _ScanButton.Post(() =>
            {
                Style.StyleButton_Gradient(_ScanButton, _ScanButton.Height / 2);
            });
            _ScanButton.Text = Loc.GetString("registration_pairing_scan_again");

            _DoubleTapTheCrownImageView = FindViewById<ImageView>(Resource.Id.doubletap_the_crown);
            _DoubleTapTheCrownArrowImageView = FindViewById<ImageView>(Resource.Id.doubletap_the_crown_arrow_white);
            _DoubleTapTheCrownEmptyImageView = FindViewById<ImageView>(Resource.Id.doubletap_the_crown_arrow_empty);

            _ViewPager = FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewpager);
            // The adapter starts empty and is filled only by StartScanning.
            _PagerAdapter = new NewDevicePairingPagerAdapter(SupportFragmentManager, new List<DeviceItem>());
            _PagerAdapter.DeviceItemSelected = _ViewPager_PageSelected;
            _ViewPager.Adapter = _PagerAdapter;

            _CirclePageIndicator = FindViewById<CirclePageIndicator>(Resource.Id.circles);
            // Binds the indicator to the pager so its dots track the device pages.
            _CirclePageIndicator.SetViewPager(_ViewPager);
            _CirclePageIndicator.SetSnap(true);

            // Turns off automatic view state saving for the whole content tree, so recreated views
            // start from what OnCreate and StartScanning set rather than from restored state.
            SaveEnableViewAndChildren(_ContentFrameLayout, false);
        }

        /// <summary>
        /// Walks the tree depth first: a null view ends the walk at once, and a view that is not a
        /// ViewGroup stops after setting its own flag.
        /// </summary>
        public void SaveEnableViewAndChildren(View view, bool val)
        {
            if (view == null)
                return;

            view.SaveEnabled = val;

            if (!(view is ViewGroup))
                return;

            for (int i = 0; i < ((ViewGroup)view).ChildCount; i++)
            {
                SaveEnableViewAndChildren(((ViewGroup)view).GetChildAt(i), val);
            }
        }

        protected override void OnDestroy()
        {
            // The arrow repeats forever, so it is stopped here; listeners are removed first so no
            // update reaches the views of a destroyed activity.
            if (_Animator != null)
            {
                _Animator.RemoveAllUpdateListeners();
                _Animator.Cancel();
            }

            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _SkipButton.Click += _SkipButton_Click;
            _ScanButton.Click += _ScanButton_Click;
            // The skip button is hidden on every resume, so its handler can run only if something
            // else makes it visible.
            _SkipButton.Visibility = ViewStates.Gone;

            // The result arrives through OnLocationPermissionGranted, which starts the scan.
            GetLocationPermission(false);
        }

        protected async override void OnPause()
        {
            base.OnPause();

            // Handlers are removed first so no tap can start navigation while the scan is being
            // stopped.
            _SkipButton.Click -= _SkipButton_Click;
            _ScanButton.Click -= _ScanButton_Click;

            await BLEService.Instance.StopScanningForDevices();
        }

        private async void _ViewPager_PageSelected(DeviceItem item)
        {
            // Scanning is stopped before the choice is stored and acted on, so no further results
            // arrive during the connect.
            await BLEService.Instance.StopScanningForDevices();

            // Persists the chosen watch before either branch runs; DeviceId is the string form of
            // the id the scan reported.
            SecureDataStorageService.Instance.DeviceId = item.DeviceId;
            SecureDataStorageService.Instance.DeviceName = item.DeviceName;

            // Outside registration, the pick re-pairs a watch, and FWUpdate is cleared before
            // connecting.
            if (!_ViewModel.NewDeviceRegistration)
            {
                BLEService.Instance.FWUpdate = false;

                ShowWait();

                // This callback can run more than once. Connected syncs the watch clock to the
                // phone's local hour and minute and closes the screen. Any other result only hides
                // the wait indicator.
                BLEService.Instance.ConnectDevice(false, async (result) =>
                {
                    if (result == BLEService.ConnectResult.Connected)
                    {
                        var now = DateTime.Now;
                        await BLEService.Instance.SetTimeDirect(now.Hour, now.Minute);

                        HideWait();

                        Finish();
                    }
                    else
                    {
                        HideWait();
                    }
                }, true, false);
            }
            else
            {
                // During registration no connect happens here; cloud data is requested and the
                // flow moves to the calibration overview.
                HealthDataService.Instance.DownloadFromCloud(null);
                NavigationService.Instance.ShowNewDeviceCalibrationOverview(_ViewModel);
            }
        }

        private void _ScanButton_Click(object sender, EventArgs e)
        {
            StartScanning();
        }

        /// <summary>
        /// Stops the scan, then either closes the screen or, during registration, goes on to gender
        /// selection.
        /// </summary>
        private async void _SkipButton_Click(object sender, EventArgs e)
        {
            await BLEService.Instance.StopScanningForDevices();

            if (!_ViewModel.NewDeviceRegistration)
            {
                Finish();
            }
            else
            {
                NavigationService.Instance.ShowNewDeviceGenderSelection(_ViewModel);
            }
        }

        /// <summary>
        /// Scanning begins only on a grant; a denial leaves the screen idle until the scan button
        /// is tapped.
        /// </summary>
        protected override void OnLocationPermissionGranted(bool granted)
        {
            base.OnLocationPermissionGranted(granted);

            if (granted)
            {
                StartScanning();
            }
        }

        private void StartScanning()
        {
            // The whole sequence is posted to the UI thread because it touches views and can be
            // reached from the permission callback.
            RunOnUiThread(async () =>
            {
                ShowWait();

                // An existing connection is dropped and given one second before scanning starts.
                if (BLEService.Instance.DeviceConnected)
                {
                    BLEService.Instance.Disconnect(null, false);
                    await Task.Delay(1000);
                }

                // Ends an arrow animation left running by an earlier empty scan; the hint images
                // are then hidden and the pager is shown.
                if (_Animator != null)
                {
                    _Animator.End();
                }

                _DoubleTapTheCrownImageView.Visibility = ViewStates.Gone;
                _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Gone;
                _DoubleTapTheCrownEmptyImageView.Visibility = ViewStates.Gone;

                _TitleTextView.Text = Loc.GetString("registration_pairing_connect_your_watch");
                _ViewPager.Visibility = ViewStates.Visible;
                _CirclePageIndicator.Visibility = ViewStates.Visible;

                // A fresh list for each scan, so results from an earlier scan are not kept.
                _Devices = new List<DeviceItem>();
                _PagerAdapter.Items = _Devices;
                _PagerAdapter.NotifyDataSetChanged();

                await BLEService.Instance.StartScanningForDevices((devicename, deviceid, rssi) =>
                {
                    // HINZUFÜGEN IN DEVICE-LISTE
                    // + prüfung ob device bereits vorhanden, gleiche id

                    if (devicename == null)
                    {
                        // Unnamed devices are shown under their id string.
                        devicename = deviceid.ToString();
                    }

                    // Repeat reports for the same id are dropped; for example, a watch seen three
                    // times during one scan yields one page.
                    var p = _Devices.FirstOrDefault(x => x.DeviceId == deviceid.ToString());
                    if (p != null)
                    {
                       return;
                    }

                    _Devices.Add(new DeviceItem { DeviceId = deviceid.ToString(), DeviceName = devicename });

                    // Each new device repeats the switch from hint to list and refreshes the
                    // pager, on the UI thread.
                    RunOnUiThread(() =>
                    {
                        HideWait();

                        if (_Animator != null)
                        {
                            _Animator.End();
                        }

                        _DoubleTapTheCrownImageView.Visibility = ViewStates.Gone;
                        _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Gone;
                        _DoubleTapTheCrownEmptyImageView.Visibility = ViewStates.Gone;

                        // SELECT WHEN ONE DEVICE IS FOUND
                        _TitleTextView.Text = Loc.GetString("registration_pairing_select_your_watch");
                        _ViewPager.Visibility = ViewStates.Visible;
                        _CirclePageIndicator.Visibility = ViewStates.Visible;

                        _PagerAdapter.Items = _Devices;
                        _PagerAdapter.NotifyDataSetChanged();
                    });
                });

                // This is decided only after the task from StartScanningForDevices completes; if
                // no device has been found by then, the double-tap hint and arrow replace the
                // pager and the title changes.
                if (_Devices.Count == 0)
                {
                    // ANIMATE
                    _DoubleTapTheCrownImageView.Visibility = ViewStates.Visible;
                    _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Visible;

                    _TitleTextView.Text = Loc.GetString("registration_pairing_please_double_tap");
                    _ViewPager.Visibility = ViewStates.Gone;
                    _CirclePageIndicator.Visibility = ViewStates.Gone;

                    StartArrowAnimation();
                }
                else
                {
                    // SELECT WHEN ONE DEVICE IS FOUND

                    if (_Animator != null)
                    {
                        _Animator.End();
                    }

                    _DoubleTapTheCrownImageView.Visibility = ViewStates.Gone;
                    _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Gone;
                    _DoubleTapTheCrownEmptyImageView.Visibility = ViewStates.Gone;

                    // SELECT WHEN ONE DEVICE IS FOUND
                    _TitleTextView.Text = Loc.GetString("registration_pairing_select_your_watch");
                    _ViewPager.Visibility = ViewStates.Visible;
                    _CirclePageIndicator.Visibility = ViewStates.Visible;
                }

                // Closes the wait indicator on both branches; the scan callback also closes it as
                // devices arrive.
                HideWait();
            });
        }

        #region Animation
        private void StartArrowAnimation()
        {
            // Runs values from 0 to 100, reversing forever every 500 ms; OnAnimationUpdate divides
            // by 3, so the arrow slides between 0 and about 33.3 px of TranslationX.
            _Animator = ValueAnimator.OfFloat(0, 100);
            _Animator.AddUpdateListener(this);
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = ValueAnimator.Infinite;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(500);
            _Animator.SetInterpolator(new DecelerateInterpolator());
            _Animator.Start();
        }

        /// <summary>
        /// With an infinite repeat, this runs only when End or Cancel stops the animator; it
        /// unsubscribes from that instance.
        /// </summary>
        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            // OfFloat yields a boxed float; for example, a value of 60 moves the arrow 20 px to
            // the right.
            float animatedX = (float)animation.AnimatedValue;    

            _DoubleTapTheCrownArrowImageView.TranslationX = animatedX / 3.0f;
        }
        #endregion
    }
}
