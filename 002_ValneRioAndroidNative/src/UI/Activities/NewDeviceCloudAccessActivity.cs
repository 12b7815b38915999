/*
 * Shows one confirmation screen in the new-device flow. Its button registers through the view
 * model, then stores a true flag under the OpenCalmenix setting for the current user. The view
 * model arrives as a JSON string in the intent extra and is rebuilt in OnCreate.
 * NewDeviceRegistration sets the button label and decides where the click leads: back to the
 * caller or on to the registration end screen. The click handler is attached only between OnResume
 * and OnPause.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Widget;
using ValneRio.Core.NetStandard.ViewModels;
using Android.Views;
using Newtonsoft.Json;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.Slider;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Pans the window instead of resizing it when the soft keyboard opens.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceCloudAccessActivity : BaseActivity
    {
        private NewDeviceViewModel _ViewModel;

        private FixedMaterialButton _NextButton;
        private TextView _TitleTextView;

        /// <summary>
        /// Serializes the view model to compact JSON, dropping null members but keeping members
        /// that hold default values, and passes it as the ViewModel extra. The intent is started
        /// from the activity that CrossCurrentActivity reports as current, so this screen opens on
        /// top of it.
        /// </summary>
        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            Intent intent = new Intent(Android.App.Application.Context, typeof(NewDeviceCloudAccessActivity));
            intent.PutExtra("ViewModel", Newtonsoft.Json.JsonConvert.SerializeObject(viewModel, Newtonsoft.Json.Formatting.None,
                                                                new JsonSerializerSettings
                                                                {
                                                                    NullValueHandling = NullValueHandling.Ignore,
                                                                    DefaultValueHandling = DefaultValueHandling.Include,
                                                                }));
            var context = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            context.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_NoActionBar,
                ContentViewId = Resource.Layout.activity_new_device_cloud_access,
                ActivityTitle = "",
                HideActionBar = true
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Rebuilt from the JSON extra, so this is a separate instance from the one the
            // starting screen serialized. Changes made here stay in this activity unless passed on
            // again, as the click handler does through NavigationService.
            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 32);
            _TitleTextView.Text = Loc.GetString("registration_cloud_access_title");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            // Height is known only after layout, so styling waits on the view's message queue;
            // half the laid-out height is passed, e.g. a 96 px button gives 48.
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });

            // In the new-device flow the screen leads on to another one, so the label reads next;
            // otherwise the screen only closes, so it reads ok.
            if (_ViewModel.NewDeviceRegistration)
                _NextButton.Text = Loc.GetString("misc_next");
            else
                _NextButton.Text = Loc.GetString("misc_ok");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Paired with the removal in OnPause, so the handler is attached once each time the
            // screen comes to the front and does not fire while another screen is on top.
            _NextButton.Click += _NextButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _NextButton.Click -= _NextButton_Click;
        }

        async private void _NextButton_Click(object sender, EventArgs e)
        {
            // Registration completes before the flag is written or the screen changes; if
            // RegisterAsync throws, neither later step runs.
            await _ViewModel.RegisterAsync();

            DataStorageService.Instance.DataStorageFactory.Save(Core.NetStandard.Interfaces.DataStorageType.File,
                        ContextService.Instance.UserId,
                        Core.NetStandard.Interfaces.DataStorageSettings.OpenCalmenix.ToString(),
                        "true");

            // Outside the new-device flow the screen simply closes, returning to whatever started
            // it; inside it, the same view model is carried on to the registration end screen.
            if (!_ViewModel.NewDeviceRegistration)
                Finish();
            else
                NavigationService.Instance.ShowNewDeviceRegistrationEnd(_ViewModel);
        }
    }
}
