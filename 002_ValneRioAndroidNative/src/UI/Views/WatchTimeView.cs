/*
 * Shows a watch face card with the current time and a tab strip, and pushes the phone's clock to a
 * watch over Bluetooth Low Energy through BLEService. On each attach to a window, it writes the
 * time once and subscribes to tab selection. It also schedules a time send to the device one
 * second later. Selecting the first tab sends the current hour and minute again. The card styling
 * matches WatchSubDialView: a transparent background with a 2 dp outline.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Google.Android.Material.Card;
using Google.Android.Material.Tabs;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;
using static Google.Android.Material.Tabs.TabLayout;

namespace ValneRio.AndroidNative.UI.Views
{
    public class WatchTimeView : LinearLayout
    {
        private MaterialCardView _MainCardView;
        private TextView _TimeTextView;
        private TabLayout _TabLayout;
        private WatchTimeViewModel _ViewModel;

        #region Constructors

        public WatchTimeView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public WatchTimeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public WatchTimeView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }


        #endregion

        #region NonPublicMethods

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            var rootView = View.Inflate(Context, Resource.Layout.view_watch_time, this);
            _ViewModel = NativeRootViewModel.Instance.WatchTimeViewModel;

            _MainCardView = FindViewById<MaterialCardView>(Resource.Id.viewWatchTime_mainCardView);
            _MainCardView.CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            _MainCardView.StrokeColor = (int)Style.COLOR_TEXT_NORMAL;
            _MainCardView.StrokeWidth = Extensions.dpToPx(2);
            _TimeTextView = FindViewById<TextView>(Resource.Id.viewWatchTime_timeTextView);
            _TabLayout = FindViewById<TabLayout>(Resource.Id.viewWatchTime_tabLayout);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // The label is set once per attach and does not tick. "HH:mm" gives a 24-hour time
            // such as "07:05".
            _TimeTextView.Text = DateTime.Now.ToString("HH:mm");
            // This subscription is matched by the removal in OnDetachedFromWindow, so repeated
            // attach and detach cycles do not stack handlers.
            _TabLayout.TabSelected += _TabLayout_TabSelected;

            // The one-second wait runs on a thread-pool task, so the UI thread is not blocked. The
            // BLE call is then posted back to the main thread through the device service.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await System.Threading.Tasks.Task.Delay(1000);

                ValneRio.Core.NetStandard.Services.DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
                {
                    // Hour and minute are taken from a single read of the clock.
                    var now = DateTime.Now;
                    // Only the hour and minute are sent. Seconds and the date are not passed to
                    // SetTimeDirect.
                    await BLEService.Instance.SetTimeDirect(now.Hour, now.Minute);
                });
            });
        }

        protected override void OnDetachedFromWindow()
        {
            // The handler is removed before the base call, so no tab event reaches this view once
            // detachment has begun.
            _TabLayout.TabSelected -= _TabLayout_TabSelected;
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Only the first tab, at position 0, triggers a time send. Selecting any other tab does
        /// nothing here.
        /// </summary>
        private async void _TabLayout_TabSelected(object sender, TabSelectedEventArgs e)
        {
            // Selecting a tab that is already selected does not raise TabSelected, so this send
            // happens only on a change to tab 0.
            if (e.Tab.Position == 0)
            {
                var now = DateTime.Now;
                await BLEService.Instance.SetTimeDirect(now.Hour, now.Minute);
            }
        }

        #endregion



        #region PublicMethods

        #endregion
    }
}
