/*
 * Shows a title and subtitle page in the new-device setup flow and, when Next is tapped, passes on
 * to gender selection the NewDeviceViewModel it received as JSON in the "ViewModel" intent extra,
 * unchanged. The click handler is attached in OnResume and removed in OnPause, so taps are handled
 * only while the page is in front.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Runtime;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.UI.Dialog;
using ValneRio.AndroidNative.Utils;
using Plugin.CurrentActivity;
using Android.Net;
using ValneRio.Core.NetStandard;
using ValneRio.Core.NetStandard.Models;
using Newtonsoft.Json;
using Java.Interop;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceTellUsAboutYouActivity : BaseActivity
    {
        NewDeviceViewModel _ViewModel;
        FixedMaterialButton _NextButton;
        TextView _TitleTextView;
        TextView _DescriptionTextView;

        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var intent = new Intent(Application.Context, typeof(NewDeviceTellUsAboutYouActivity));
            // Null properties are omitted from the JSON and default values kept; OnCreate
            // deserializes the same key.
            intent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            // Launched from the foreground activity as tracked by CrossCurrentActivity.
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_NoActionBar,
                ContentViewId = Resource.Layout.activity_new_device_tell_us_about_you,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Reads back the JSON written by StartActivity; the view model is only passed on,
            // never changed here.
            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.txtTitle);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_tell_us_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.txtDescription);
            Style.StyleLabel_PageSubTitle(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString("registration_tell_us_subtitle");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.btnNext);
            // Posted so the button has its laid-out height; half of it becomes the corner radius
            // for rounded ends.
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });
            _NextButton.Text = Loc.GetString("misc_next");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Paired with the removal in OnPause so the handler is attached at most once.
            _NextButton.Click += _NextButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _NextButton.Click -= _NextButton_Click;
        }

        private void _NextButton_Click(object sender, EventArgs e)
        {
            // Goes straight to gender selection with the same view model.
            NavigationService.Instance.ShowNewDeviceGenderSelection(_ViewModel);
        }
    }
}
