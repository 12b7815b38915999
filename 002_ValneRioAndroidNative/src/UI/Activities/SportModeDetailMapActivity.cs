/*
 * Shows a sport-mode session's route on a map screen. StartActivity serializes the session to
 * JSON, and OnCreate deserializes it, installs fade window transitions and creates the MapView.
 * OnCreate then requests the map asynchronously, and OnMapReady draws the route from the stored
 * item. The activity lifecycle callbacks are forwarded to the MapView, so it starts, pauses, saves
 * state and frees resources together with the screen.
 */
using AndroidX.CardView.Widget;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using Android.Transitions;
using global::Android.Views;
using global::Android.Widget;
using Com.Mapbox.Mapboxsdk.Maps;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.ViewModels;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// AdjustPan pans the window over the soft keyboard instead of resizing the layout.
    /// </summary>
    [Activity(WindowSoftInputMode = (SoftInput.AdjustPan))]
    public class SportModeDetailMapActivity : BaseActivity, IOnMapReadyCallback
    {
        private NativeDashboardViewModel _ViewModel;

        private SportModeView _SportModeView;

        /// <summary>
        /// The session deserialized in OnCreate; OnMapReady reads it to draw the route.
        /// </summary>
        private SportModeListItem _SportModeListItem;

        private TextView _SpeedTextView;

        private TextView _StepsTextView;

        private FixedMaterialButton _EditButton;

        private CardView _ContentCardView;

        private HeartRateCardView _HeartRateCardView;

        private ThreeRowCardView _HeartRateThreeRowCardView;

        private MapView _MapView;

        /// <summary>
        /// This is a plain start with no shared element; the item travels as JSON under the same
        /// key that OnCreate reads.
        /// </summary>
        public static void StartActivity(SportModeListItem sportModeListItem)
        {
            Intent intent = new Intent(Application.Context, typeof(SportModeDetailMapActivity));

            // Null properties are omitted and default values kept, matching the settings used by
            // the detail screen.
            string json = JsonConvert.SerializeObject(sportModeListItem, Formatting.None,
            new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include });

            intent.PutExtra("SportModeListItem", json);

            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.SportModeDetailMap,
                ActivityTitle = "",
                HideActionBar = false,
                HideBackButton = false,
                ShowCloseBackButton = true
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _ViewModel = new NativeDashboardViewModel();

            _SportModeListItem = JsonConvert.DeserializeObject<SportModeListItem>(Intent.GetStringExtra("SportModeListItem"));

            // The fade is only configured when a current activity exists, because the top app bar
            // to exclude is looked up in that activity's window.
            if (CrossCurrentActivity.Current.Activity != null)
            {
                Fade fade = new Fade();
                // Excluding the top bar and the system bar backgrounds keeps them steady while the
                // content fades.
                fade.ExcludeTarget(CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById(Resource.Id.TopAppBar), true);
                fade.ExcludeTarget(global::Android.Resource.Id.NavigationBarBackground, true);
                fade.ExcludeTarget(global::Android.Resource.Id.StatusBarBackground, true);

                Window.EnterTransition = fade;
                Window.ExitTransition = fade;
            }

            Window.SharedElementsUseOverlay = true;

            base.OnCreate(savedInstanceState);

            _MapView = (MapView)FindViewById(Resource.Id.MapView);
            // The MapView gets OnCreate with the saved state before the map is requested;
            // OnMapReady is called back once the map is available.
            _MapView.OnCreate(savedInstanceState);
            _MapView.GetMapAsync(this);

            Reload();
        }

        protected override void OnStart()
        {
            base.OnStart();

            _MapView.OnStart();
        }

        protected override void OnDestroy()
        {
            // Map teardown is forwarded before the base teardown, in the same order as OnPause and
            // OnStop.
            _MapView.OnDestroy();

            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _MapView.OnResume();

            HideKeyboard();
        }

        protected override void OnPause()
        {
            _MapView.OnPause();

            base.OnPause();
        }

        protected override void OnStop()
        {
            _MapView.OnStop();

            base.OnStop();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();

            _MapView.OnLowMemory();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            _MapView.OnSaveInstanceState(outState);
        }

        public override void OnBackPressed()
        {
            // SupportFinishAfterTransition starts the reverse window transition and finishes the
            // activity; base.OnBackPressed is still called afterwards.
            SupportFinishAfterTransition();

            base.OnBackPressed();
        }

        private void Reload()
        {
        }

        public void OnMapReady(MapboxMap p0)
        {
            // Route drawing uses only the item deserialized in OnCreate, so no location list needs
            // to be passed in.
            DrawMapBoxLines(p0, _SportModeListItem);
        }
    }
}
