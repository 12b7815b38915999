/*
 * Launcher activity that shows a full-screen splash layout, starts loading application data and
 * initialises Mapbox. About 1.5 seconds after each resume, it sends the user to the dashboard if a
 * registration exists and to registration otherwise. The delayed navigation is guarded by a
 * cancellation source. A new source replaces the old one on every resume, and the current one is
 * cancelled on pause. As a result, only the latest resume can navigate, and only if no pause has
 * happened since.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using System.Threading;
using System.Threading.Tasks;
using ValneRio.Core.NetStandard.Services;
using Com.Mapbox.Mapboxsdk;
using Xamarin.Essentials;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Represents the default splash screen of the application. 
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, LaunchMode = LaunchMode.SingleInstance)]
    public class SplashScreenActivity : AppCompatActivity
    {
        private bool _IsResumedFromBackground;
        private CancellationTokenSource _NavigationCts;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            MainApplication.Instance.LoadApplicationDataAsync();

            Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);

            Style.SetDefaultFont(Assets);

            Mapbox.GetInstance(this, "YOUR_MAPBOX_ACCESS_TOKEN");
            // The theme is applied before SetContentView so the splash layout is inflated with it.
            this.SetTheme(Resource.Style.AppTheme);

            SetContentView(Resource.Layout.activity_splash);

            try
            {
                if (MainApplication.Instance.CurrentActivity != null)
                {
                    this._IsResumedFromBackground = true;
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _NavigationCts?.Cancel();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _NavigationCts?.Cancel();
            // The closure captures this local, not the field, so it checks its own source even
            // after a later resume has swapped in a new one.
            var cts = new CancellationTokenSource();
            _NavigationCts = cts;

            Task.Run(async () =>
            {
                await Task.Delay(1500);

                this.RunOnUiThread(() =>
                {
                    // This check runs on the UI thread, as OnPause does, so a pause that lands
                    // during the delay reliably stops the navigation.
                    if (cts.IsCancellationRequested)
                    {
                        return;
                    }

                    if (ContextService.Instance.Registration != null)
                    {
                        NavigationService.Instance.ShowDashboard(false);
                    }
                    else
                    {
                        NavigationService.Instance.ShowRegistration(true);
                    }
                });
            });
        }
    }
}
