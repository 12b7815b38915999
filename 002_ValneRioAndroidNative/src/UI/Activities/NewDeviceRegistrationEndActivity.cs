/*
 * Shows the last screen of the new-device registration flow: a title, a subtitle and one button.
 * The view model comes in as a JSON intent extra. Pressing the button registers through it, stores
 * a true flag under the OpenCalmenix setting for the current user in file storage, and opens the
 * dashboard. The click handler is attached only between OnResume and OnPause.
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
using ValneRio.Core.NetStandard.Services;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceRegistrationEndActivity : BaseActivity
    {
        private NewDeviceViewModel _ViewModel;

        private FixedMaterialButton _NextButton;
        private TextView _TitleTextView;
        private TextView _DescriptionTextView;

        /// <summary>
        /// Serializes the view model to compact JSON without null members and starts this screen
        /// from the activity CrossCurrentActivity reports as current.
        /// </summary>
        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            Intent intent = new Intent(Android.App.Application.Context, typeof(NewDeviceRegistrationEndActivity));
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
                ContentViewId = Resource.Layout.activity_new_device_registration_end,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Rebuilt from the extra before anything else uses it; the click handler relies on it
            // for RegisterAsync.
            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 32);
            _TitleTextView.Text = Loc.GetString("registration_end_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.descriptionTextView);
            Style.StyleLabel_PageSubTitle(_DescriptionTextView);
            _DescriptionTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
            _DescriptionTextView.Text = Loc.GetString("registration_end_subtitle");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            // Waits until after layout so the button's real height is known; half of it is passed,
            // e.g. 96 px gives 48.
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });

            // Unlike the other two screens, the label here does not depend on
            // NewDeviceRegistration.
            _NextButton.Text = Loc.GetString("misc_next");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Attached only while the screen is in front; OnPause removes it again.
            _NextButton.Click += _NextButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _NextButton.Click -= _NextButton_Click;
        }

        async private void _NextButton_Click(object sender, EventArgs e)
        {
            // Registration must finish before the flag is stored and the dashboard opens; if it
            // throws, neither happens.
            await _ViewModel.RegisterAsync();

            // The same file-storage write as the cloud access screen: the OpenCalmenix setting
            // name as key, stored per user id, with the text true.
            DataStorageService.Instance.DataStorageFactory.Save(Core.NetStandard.Interfaces.DataStorageType.File,
                        ContextService.Instance.UserId, 
                        Core.NetStandard.Interfaces.DataStorageSettings.OpenCalmenix.ToString(), 
                        "true");

            // This screen does not branch on NewDeviceRegistration; it always moves on to the
            // dashboard.
            NavigationService.Instance.ShowDashboard(true);
        }
    }
}
