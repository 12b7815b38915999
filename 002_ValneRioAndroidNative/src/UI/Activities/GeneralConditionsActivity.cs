/*
 * Shows a full-screen embedded browser that loads a fixed web page with scripts enabled.
 * StartActivity launches the screen from whichever activity is current. Initialize hands the
 * theme, layout and bar settings to BaseActivity. OnCreate looks up the WebView, and OnResume then
 * configures it and loads the page.
 */
using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using static Android.OS.StrictMode;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(
        WindowSoftInputMode = Android.Views.SoftInput.StateVisible
        )]
    public class GeneralConditionsActivity : BaseActivity
    {

        private WebView _WebView;
        public static void StartActivity()
        {
            // The intent is built from the application context, but it is started through the
            // current activity's context.
            var android_intent = new Android.Content.Intent(Android.App.Application.Context, typeof(GeneralConditionsActivity));
            ((Android.Content.Context)Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity).StartActivity(android_intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_Transparent,
                ContentViewId = Resource.Layout.activity_general_conditions,
                ActivityTitle = "",
                HideBackButton = true,
                HideActionBar = true,
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // PermitAll lifts the StrictMode thread checks for this thread, so disk or network
            // work on it is no longer flagged.
            ThreadPolicy threadpolicy = new ThreadPolicy.Builder().PermitAll().Build();
            SetThreadPolicy(threadpolicy);
            // OnResume uses this field, and Android always calls OnCreate before OnResume.
            _WebView = FindViewById<WebView>(Resource.Id.web_view_res);
        }




        protected override void OnDestroy()
        {
            base.OnDestroy();

        }

        protected override void OnResume()
        {
            base.OnResume();
            _WebView.Settings.JavaScriptEnabled = true;
            // This runs on every resume, so returning to the screen reloads the page from the
            // start.
            _WebView.LoadUrl("https://vendor-site.example/pages/terms-condition");

        }

        protected override void OnPause()
        {
            base.OnPause();
        }
    }
}
