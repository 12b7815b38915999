/*
 * Shows the stats tab screen. Its static launcher starts it from the current activity and picks
 * the transition animation pair by whether that activity is SettingsActivity, and OnResume sets
 * the bottom navigation selection before the base resume runs.
 */
using Android.Content.PM;
using Android.OS;
using ValneRio.AndroidNative.UI.Views;
using Android.App;
using Android.Views;
using Android.Widget;
using Microcharts;
using Microcharts.Droid;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.Adapters;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class StatsActivity : BaseActivity
    {
        public static void StartActivity()
        {
            var intent = new Android.Content.Intent(Android.App.Application.Context, typeof(StatsActivity));
            // ClearTop finishes any activities above an existing StatsActivity instead of stacking
            // another copy on top.
            intent.SetFlags(Android.Content.ActivityFlags.ClearTop | Android.Content.ActivityFlags.NewTask);
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
            // Only a launch from SettingsActivity uses the first animation pair; any other
            // launching activity uses the second pair.
            if(CrossCurrentActivity.Current.Activity is SettingsActivity)
            {
                CrossCurrentActivity.Current.Activity.OverridePendingTransition(2131165280, 2131165285);
            }
            else
            {
                CrossCurrentActivity.Current.Activity.OverridePendingTransition(2131165281, 2131165284);
            }
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.Stats,
                ActivityTitle = "",
                HideBackButton = true,
                ShowTabBar = true,
                HideActionBar = true
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            // SelectedItemId takes a menu item id, here 2, and is set before base.OnResume runs.
            _BottomNavigationView.SelectedItemId = 2;
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }
    }
}
