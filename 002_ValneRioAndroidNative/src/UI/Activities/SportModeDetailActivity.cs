/*
 * Shows the details of one sport-mode session: a summary card, steps, speed, heart rate and a
 * route map. The session arrives as JSON in the intent and is deserialized in OnCreate into
 * _SportModeListItem, which Reload, OnMapReady and OnMapClick all read. Reload fills in the text
 * right away and loads location entries on a background task. It then switches, on the UI thread,
 * to either the map with the route distance or the no-GPS views. The window fade transitions
 * report to this class, which hides the content card while a transition runs and shows it
 * afterwards unless back was pressed. The activity lifecycle callbacks are forwarded to the
 * MapView.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AndroidX.CardView.Widget;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using Com.Mapbox.Mapboxsdk.Maps;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// AdjustPan pans the window over the soft keyboard instead of resizing the layout.
    /// </summary>
    [Activity(WindowSoftInputMode = (SoftInput.AdjustPan))]
    public class SportModeDetailActivity : BaseActivity, IOnMapReadyCallback, MapboxMap.IOnMapClickListener, Transition.ITransitionListener
    {
        private NativeDashboardViewModel _ViewModel;

        private SportModeView _SportModeView;

        private SportModeListItem _SportModeListItem;

        private TextView _SpeedTextView;

        private TextView _StepsTextView;

        private FixedMaterialButton _EditButton;

        private CardView _ContentCardView;

        private CardView _MapCardView;

        private HeartRateCardView _HeartRateCardView;

        private MapView _MapView;

        private TextView _NoGpsTextView;

        private FixedMaterialButton _NoGpsButton;

        private LinearLayout _SportModeDetailLinearLayout;

        private FixedMaterialButton _CancelButton;

        private CardView _CancelCardView;

        private ImageView _NoGPSRecorded;

        /// <summary>
        /// Location entries from the background load. They are null until the load finishes or when
        /// it fails, and are handed to the full map screen on a map click.
        /// </summary>
        List<LocationEntry> _Entries;

        /// <summary>
        /// Set by OnBackPressed so that the exit transition clears the content card instead of
        /// showing it again.
        /// </summary>
        private bool _BackPressed;

        public static void StartActivity(SportModeView sportModeView, SportModeListItem sportModeListItem)
        {
            Intent intent = new Intent(Application.Context, typeof(SportModeDetailActivity));

            // Null properties are omitted and default values kept; OnCreate deserializes this same
            // extra.
            string json = JsonConvert.SerializeObject(sportModeListItem, Formatting.None,
            new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include });

            intent.PutExtra("SportModeListItem", json);

            // With a source view, that view is paired under the name sportModeView for a
            // shared-element scene transition; without one, the screen opens with a plain start.
            if (sportModeView != null)
            {
                AndroidX.Core.Util.Pair pair1 = new AndroidX.Core.Util.Pair(sportModeView, "sportModeView");

                AndroidX.Core.App.ActivityOptionsCompat activityOptionsCompat = AndroidX.Core.App.ActivityOptionsCompat.MakeSceneTransitionAnimation(CrossCurrentActivity.Current.Activity, pair1);

                CrossCurrentActivity.Current.Activity.StartActivity(intent, activityOptionsCompat.ToBundle());
            }
            else
            {
                CrossCurrentActivity.Current.Activity.StartActivity(intent);
            }
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.SportModeDetail,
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
                // Excluding the top bar and the system bar backgrounds keeps them from fading
                // along with the content.
                fade.ExcludeTarget(CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById(Resource.Id.TopAppBar), true);
                fade.ExcludeTarget(global::Android.Resource.Id.NavigationBarBackground, true);
                fade.ExcludeTarget(global::Android.Resource.Id.StatusBarBackground, true);
                // This class's transition callbacks drive the visibility of the content card.
                fade.AddListener(this);

                Window.EnterTransition = fade;
                Window.ExitTransition = fade;
            }

            // Shared elements are drawn in the window overlay while the transition runs.
            Window.SharedElementsUseOverlay = true;

            base.OnCreate(savedInstanceState);

            _SportModeDetailLinearLayout = (LinearLayout)FindViewById(Resource.Id.SportModeDetailLinearLayout);

            _SportModeView = (SportModeView)FindViewById(Resource.Id.SportModeView);
            // The embedded summary card is flattened, with no elevation, no rounded corners and no
            // compat padding, so it blends into this screen.
            _SportModeView.GetCardView().CardElevation = 0;
            _SportModeView.GetCardView().Radius = 0;
            _SportModeView.GetCardView().UseCompatPadding = false;
            _SportModeView.GetCardView().PreventCornerOverlap = false;
            _SpeedTextView = (TextView)FindViewById(Resource.Id.SpeedTextView);
            Style.StyleLabel(_SpeedTextView);
            _SpeedTextView.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 18);
            _SpeedTextView.SetTextColor(global::Android.Graphics.Color.Rgb(145, 161, 177));
            _StepsTextView = (TextView)FindViewById(Resource.Id.StepsTextView);
            Style.StyleLabel(_StepsTextView);
            _StepsTextView.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 18);
            _StepsTextView.SetTextColor(global::Android.Graphics.Color.Rgb(145, 161, 177));

            _EditButton = FindViewById<FixedMaterialButton>(Resource.Id.EditButton);
            _EditButton.Post(() => Style.StyleButton_Invert_WithBorder(_EditButton, _EditButton.Height / 2));
            _EditButton.Text = Loc.GetString("misc_edit");

            _ContentCardView = (CardView)FindViewById(Resource.Id.ContentCardView);
            _ContentCardView.CardBackgroundColor = global::Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

            _HeartRateCardView = (HeartRateCardView)FindViewById(Resource.Id.HeartRateCardView);
            _HeartRateCardView.GetCardView().CardElevation = 0;
            // The no-heart-rate button opens an info message. Its action navigates to weekly
            // workout goal selection with a fresh NewDeviceViewModel that carries the current
            // registration.
            _HeartRateCardView.NoHRButtonClicked = () =>
            {
                ShowInfoMessageView(Loc.GetString("sport_mode_detail_nohr_title"), Loc.GetString("sport_mode_detail_nohr_message_text"), InfoMessageType.Positive, Loc.GetString("settings_weekly_workout_goal"), () =>
                {
                    NewDeviceViewModel newDeviceViewModel = new NewDeviceViewModel(false);
                    newDeviceViewModel.Registration = ContextService.Instance.Registration;
                    NavigationService.Instance.ShowNewDeviceWeeklyWorkoutGoalSelection(newDeviceViewModel);
                }, null);
            };
            _MapCardView = (CardView)FindViewById(Resource.Id.MapCardView);
            _MapCardView.CardBackgroundColor = global::Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
            _MapView = (MapView)FindViewById(Resource.Id.MapView);
            // The MapView gets OnCreate with the saved state before the map is requested;
            // OnMapReady is called back once the map is available.
            _MapView.OnCreate(savedInstanceState);
            _MapView.GetMapAsync(this);

            _NoGpsTextView = (TextView)FindViewById(Resource.Id.NoGpsTextView);
            Style.StyleLabel(_NoGpsTextView);
            _NoGpsTextView.Text = Loc.GetString("sport_mode_detail_no_gps");
            // The no-GPS text starts hidden, and Reload shows it only when no location entries are
            // found.
            _NoGpsTextView.Visibility = ViewStates.Gone;
            _NoGpsTextView.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 20);
            _NoGpsTextView.SetTextColor(global::Android.Graphics.Color.White);

            _NoGpsButton = FindViewById<FixedMaterialButton>(Resource.Id.NoGPSButton);

            _NoGPSRecorded = (ImageView)FindViewById(Resource.Id.NoGpsRecorded);

            _CancelButton = FindViewById<FixedMaterialButton>(Resource.Id.CancelButton);
            _CancelButton.SetBackgroundColor(global::Android.Graphics.Color.Transparent);

            _CancelCardView = (CardView)FindViewById(Resource.Id.CancelCardView);
            _CancelCardView.CardBackgroundColor = global::Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_BUTTON_BACKGROUND);

            // Reload runs last because it writes to the views found above.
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

            // Handlers are attached here and detached in OnPause, so each resume adds them once.
            _CancelButton.Click += _CancelButton_Click;

            _NoGpsButton.Click += _NoGpsButton_Click;

            HideKeyboard();
        }

        protected override void OnPause()
        {
            _MapView.OnPause();

            _CancelButton.Click -= _CancelButton_Click;

            _NoGpsButton.Click -= _NoGpsButton_Click;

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
            // The card is hidden and the flag set before base.OnBackPressed, so both are in place
            // when the exit transition starts.
            _ContentCardView.Visibility = ViewStates.Gone;

            _BackPressed = true;

            base.OnBackPressed();
        }

        private void _CancelButton_Click(object sender, EventArgs e)
        {
            // Cancel takes the same path as the back key, including the exit transition handling.
            OnBackPressed();
        }

        private void _NoGpsButton_Click(object sender, EventArgs e)
        {
            ShowInfoMessageView(Loc.GetString("sport_mode_detail_nogps_title"), Loc.GetString("sport_mode_detail_nogps_message_text"), InfoMessageType.Positive, "", null, null);
        }

        private void Reload()
        {
            _SportModeView.Reload(_SportModeListItem);

            // SportModeView is still reloaded with a null item; every later step needs the item.
            if (_SportModeListItem == null)
                return;

            _StepsTextView.Text = _SportModeListItem.TotalSteps.ToString() + " " + Loc.GetString("misc_steps");

            // Speed is shown with two decimals and group separators in the current culture, so
            // 12.345 shows as 12.35 followed by the unit text.
            _SpeedTextView.Text = String.Format("{0:N2}", _SportModeListItem.SpeedValue) + " " + _SportModeListItem.SpeedUnitsDisplayText;

            // Entries are fetched off the UI thread. Any exception is swallowed and treated like
            // an empty list, which leads to the no-GPS views.
            Task.Run(async () =>
            {
                try
                {
                    _Entries = await _SportModeListItem.GetLocationEntriesAsync();
                }
                catch (Exception)
                {
                    _Entries = null;
                }

                if (_Entries != null && _Entries.Count > 0)
                {
                    // Distance is computed on the background thread, and only the result is passed
                    // to the UI thread.
                    double totalDistance = _Entries.Distance();

                    RunOnUiThread(() =>
                    {
                        _SportModeView.SetDistance(totalDistance);
                        _NoGPSRecorded.Visibility = ViewStates.Invisible;
                        _NoGpsTextView.Visibility = ViewStates.Gone;
                        _NoGpsButton.Visibility = ViewStates.Gone;
                        _MapView.Visibility = ViewStates.Visible;
                        _MapCardView.CardBackgroundColor = global::Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
                    });
                }
                else
                {
                    // With no entries, the map is hidden and the no-GPS image, text and info
                    // button take its place on a darker card.
                    RunOnUiThread(() =>
                    {
                        _NoGPSRecorded.Visibility = ViewStates.Visible;
                        _MapCardView.CardBackgroundColor = global::Android.Content.Res.ColorStateList.ValueOf(global::Android.Graphics.Color.Rgb(28, 41, 54));
                        _NoGpsTextView.Visibility = ViewStates.Visible;
                        _NoGpsButton.Visibility = ViewStates.Visible;
                        _MapView.Visibility = ViewStates.Gone;
                    });
                }
            });

            // Heart rate reloads immediately, without waiting for the location task.
            _HeartRateCardView.Reload(_ViewModel, false, false);
        }

        public void OnMapReady(MapboxMap p0)
        {
            p0.AddOnMapClickListener(this);

            // Route drawing is passed the stored item rather than _Entries, so it does not wait on
            // the background load.
            DrawMapBoxLines(p0, _SportModeListItem);
        }

        public bool OnMapClick(Com.Mapbox.Mapboxsdk.Geometry.LatLng p0)
        {
            // Opens the full map screen with the map view and whatever _Entries holds at that
            // moment; returning true marks the click as handled.
            NavigationService.Instance.ShowSportModeDetailMap(_SportModeListItem, _MapView, _Entries);

            return (true);
        }

        public void OnTransitionCancel(Transition transition)
        {
        }

        public void OnTransitionEnd(Transition transition)
        {
            // After the enter transition the card becomes visible; after the exit transition it
            // stays hidden.
            if (!_BackPressed)
                _ContentCardView.Visibility = ViewStates.Visible;
        }

        public void OnTransitionPause(Transition transition)
        {
        }

        public void OnTransitionResume(Transition transition)
        {
        }

        public void OnTransitionStart(Transition transition)
        {
            // The card is hidden at the start of every transition, and on exit its child views are
            // also removed.
            _ContentCardView.Visibility = ViewStates.Gone;

            if (_BackPressed)
                _ContentCardView.RemoveAllViews();
        }
    }
}
