using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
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
    /// Body weight step of the set-up, also opened from the settings' body measurements: the
    /// weight is typed in the user's unit (kg or lbs) and kept in kilograms. Both go on to the
    /// height; editing saves first.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustResize)]
    public class NewDeviceWeightSelectionActivity : BaseActivity
    {
        private const double _PoundsPerKilogram = 2.20462;

        private NewDeviceViewModel _ViewModel;

        private TextView _TitleTextView;
        private EditText _WeightEditText;
        private TextView _WeightUnitTextView;
        private FixedMaterialButton _NextButton;

        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var intent = new Android.Content.Intent(Application.Context, typeof(NewDeviceWeightSelectionActivity));
            // The view model travels as JSON in the extra "ViewModel", as on every set-up screen.
            intent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_NoActionBar,
                ContentViewId = Resource.Layout.activity_new_device_weight_selection,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false,
            };
        }

        private bool InPounds
        {
            get { return _ViewModel.Registration.WeightUnits == WeightUnits.Lbs; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_weight_title");

            _WeightEditText = FindViewById<EditText>(Resource.Id.weightEditText);
            _WeightEditText.InputType = Android.Text.InputTypes.ClassNumber;
            _WeightEditText.Hint = Loc.GetString("registration_weight_hint");

            _WeightUnitTextView = FindViewById<TextView>(Resource.Id.weightUnitTextView);
            Style.StyleLabel(_WeightUnitTextView);
            _WeightUnitTextView.Text = InPounds ? "lbs" : "kg";

            // A weight already stored is shown in the user's unit; none leaves the field empty.
            if (_ViewModel.Registration.Weight > 0)
            {
                var weight = InPounds ? Math.Round(_ViewModel.Registration.Weight * _PoundsPerKilogram) : _ViewModel.Registration.Weight;
                _WeightEditText.Text = weight.ToString();
            }

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            _NextButton.Post(() => { Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2); });
            _NextButton.Text = Loc.GetString(_ViewModel.NewDeviceRegistration ? "misc_next" : "misc_save");
        }

        protected override void OnResume()
        {
            base.OnResume();

            _NextButton.Click += _NextButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _NextButton.Click -= _NextButton_Click;
        }

        private async void _NextButton_Click(object sender, EventArgs e)
        {
            var text = _WeightEditText.Text?.Trim();

            // An empty field, a non-number and a weight of zero or less are refused with a toast.
            if (string.IsNullOrEmpty(text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("registration_weight_empty"), ToastMessageViewType.RegistrationValidation, ToastMessageViewStyle.Error);
                return;
            }

            if (!int.TryParse(text, out var weight) || weight <= 0)
            {
                MainApplication.Instance.ShowToast(Loc.GetString("registration_weight_wrong"), ToastMessageViewType.RegistrationValidation, ToastMessageViewStyle.Error);
                return;
            }

            HideKeyboard();

            _ViewModel.Registration.Weight = InPounds ? (int)Math.Round(weight / _PoundsPerKilogram) : weight;

            // Editing goes on to the height too (the rest of the body measurements), which saves
            // and closes in its turn; the weight is saved here and this screen closes.
            NavigationService.Instance.ShowNewDeviceHeightSelection(_ViewModel);

            if (!_ViewModel.NewDeviceRegistration)
            {
                await _ViewModel.SaveGoalsAsync();
                Finish();
            }
        }
    }
}
