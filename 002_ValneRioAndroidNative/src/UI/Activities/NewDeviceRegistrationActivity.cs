/*
 * Collects name, surname, email, watch serial number, age, country and an email-updates choice for
 * a device registration. The view model arrives as a JSON intent extra, and Reload copies its
 * Registration values into the fields on every resume. The form is copied back into Registration
 * before leaving for the country selector and again once the next button's checks pass. The chosen
 * country returns through OnActivityResult and reaches the field through the Reload in the
 * OnResume that follows. A failed check shows a toast and flashes that field's background with a
 * color animator, which the activity drives as its own update listener.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Views;
using ValneRio.Core.NetStandard.ViewModels;
using Android.Widget;
using ValneRio.AndroidNative.Utils;
using ValneRio.AndroidNative.UI.Views;
using Newtonsoft.Json;
using Android.Animation;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.Utils;
using Android.Graphics.Drawables;
using Google.Android.Material.TextField;
using Android.Content.Res;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.Slider;
using Android.Graphics;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Keeps the soft keyboard hidden when the screen appears, so no field takes input until it is
    /// tapped.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.StateHidden)]
    public class NewDeviceRegistrationActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        /// <summary>
        /// Both source and sink for the form: Reload reads Registration from it, and the handlers
        /// write the typed values back before navigating.
        /// </summary>
        private NewDeviceViewModel _ViewModel;

        private FixedMaterialButton _SkipButton;
        private FixedMaterialButton _NextButton;
        private TextView _TitleTextView;

        private TextInputLayout _FirstNameTextInputLayout;
        private TextInputEditText _FirstNameEditText;
        private TextInputLayout _SurnameTextInputLayout;
        private TextInputEditText _SurnameEditText;
        private TextInputLayout _EmailTextInputLayout;
        private TextInputEditText _EmailEditText;
        private TextInputLayout _WatchSerialNumberTextInputLayout;
        private TextInputEditText _WatchSerialNumberEditText;
        private TextInputLayout _AgeTextInputLayout;
        private TextInputEditText _AgeEditText;
        private TextInputLayout _CountryTextInputLayout;
        private TextInputEditText _CountryEditText;
        private CheckBox _EmailUpdateCheckBox;
        private TextView _TermsAndConditionsTextView;
        private FixedMaterialButton _QuestionButton;
        private View _CountryButton;

        /// <summary>
        /// Same launch path as the other new-device screens. The view model is serialized to JSON
        /// without null members, and the screen is started from the current foreground activity.
        /// </summary>
        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            Intent intent = new Intent(Android.App.Application.Context, typeof(NewDeviceRegistrationActivity));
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
                ContentViewId = Resource.Layout.activity_new_device_registration,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A new instance rebuilt from the extra; it must exist before OnResume because Reload
            // reads its Registration.
            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_form_title");

            _FirstNameTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.firstNameTextInputLayout);
            _FirstNameEditText = FindViewById<TextInputEditText>(Resource.Id.firstNameEditText);
            _FirstNameTextInputLayout.Hint = Loc.GetString("registration_form_name");
            // Each field is first styled with 0, then styled again in the posted blocks below once
            // layout has given it a height.
            Style.StyleTextInputLayout(_FirstNameTextInputLayout, 0);
            Style.StyleTextInputEditText(_FirstNameEditText, 0);

            _SurnameTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.surnameTextInputLayout);
            _SurnameTextInputLayout.Hint = Loc.GetString("registration_form_surname");
            _SurnameEditText = FindViewById<TextInputEditText>(Resource.Id.surnameEditText);
            Style.StyleTextInputLayout(_SurnameTextInputLayout, 0);
            Style.StyleTextInputEditText(_SurnameEditText, 0);

            _EmailTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.emailTextInputLayout);
            _EmailEditText = FindViewById<TextInputEditText>(Resource.Id.emailEditText);
            _EmailTextInputLayout.Hint = Loc.GetString("registration_form_email");
            Style.StyleTextInputLayout(_EmailTextInputLayout, 0);
            Style.StyleTextInputEditText(_EmailEditText, 0);
            // Adding the email variation to the text class gives an email-oriented keyboard. It
            // does not check the value; that happens when next is pressed.
            _EmailEditText.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationEmailAddress;

            _WatchSerialNumberTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.watchSerialNumberTextInputLayout);
            _WatchSerialNumberEditText = FindViewById<TextInputEditText>(Resource.Id.watchSerialNumberEditText);
            _WatchSerialNumberTextInputLayout.Hint = Loc.GetString("registration_form_serial_number");
            Style.StyleTextInputLayout(_WatchSerialNumberTextInputLayout, 0);
            Style.StyleTextInputEditText(_WatchSerialNumberEditText, 0);  

            _AgeTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.ageTextInputLayout);
            _AgeEditText = FindViewById<TextInputEditText>(Resource.Id.ageEditText);
            _AgeTextInputLayout.Hint = Loc.GetString("registration_form_age");
            Style.StyleTextInputLayout(_AgeTextInputLayout, 0);
            Style.StyleTextInputEditText(_AgeEditText, 0);
            // Limits the keyboard to numbers, though the age is still stored as text in
            // Registration.Age.
            _AgeEditText.InputType = Android.Text.InputTypes.ClassNumber;

            _CountryTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.countryTextInputLayout);
            _CountryEditText = FindViewById<TextInputEditText>(Resource.Id.countryEditText);
            _CountryTextInputLayout.Hint = Loc.GetString("registration_form_country");
            Style.StyleTextInputLayout(_CountryTextInputLayout, 0);
            Style.StyleTextInputEditText(_CountryEditText, 0);
            // Tapping this view opens the country selector; its background tint is set to
            // transparent.
            _CountryButton = FindViewById<View>(Resource.Id.countryButton);
            _CountryButton.BackgroundTintList = ColorStateList.ValueOf(Color.Transparent);

            _TermsAndConditionsTextView = FindViewById<TextView>(Resource.Id.termsAndConditionsTextView);
            Style.StyleLabel(_TermsAndConditionsTextView);
            _TermsAndConditionsTextView.Text = Loc.GetString("registration_form_terms_and_conditions");

            // Runs after layout, so Height is real. All six input layouts take half of the
            // first-name layout's height, e.g. 112 px gives 56 for every one.
            _FirstNameTextInputLayout.Post(() =>
            {
                Style.StyleTextInputLayout(_FirstNameTextInputLayout, _FirstNameTextInputLayout.Height / 2);
                Style.StyleTextInputLayout(_SurnameTextInputLayout, _FirstNameTextInputLayout.Height / 2);
                Style.StyleTextInputLayout(_EmailTextInputLayout, _FirstNameTextInputLayout.Height / 2);
                Style.StyleTextInputLayout(_WatchSerialNumberTextInputLayout, _FirstNameTextInputLayout.Height / 2);
                Style.StyleTextInputLayout(_AgeTextInputLayout, _FirstNameTextInputLayout.Height / 2);
                Style.StyleTextInputLayout(_CountryTextInputLayout, _FirstNameTextInputLayout.Height / 2);
            });

            // The same delayed restyle for the edit texts, again using the first-name edit text's
            // height for all six.
            _FirstNameEditText.Post(() =>
            {
                Style.StyleTextInputEditText(_FirstNameEditText, _FirstNameEditText.Height / 2);
                Style.StyleTextInputEditText(_SurnameEditText, _FirstNameEditText.Height / 2);
                Style.StyleTextInputEditText(_EmailEditText, _FirstNameEditText.Height / 2);
                Style.StyleTextInputEditText(_WatchSerialNumberEditText, _FirstNameEditText.Height / 2);
                Style.StyleTextInputEditText(_AgeEditText, _FirstNameEditText.Height / 2);
                Style.StyleTextInputEditText(_CountryEditText, _FirstNameEditText.Height / 2);
            });

            _EmailUpdateCheckBox = FindViewById<CheckBox>(Resource.Id.emailUpdateCheckBox);
            _EmailUpdateCheckBox.SetTextColor(Style.COLOR_TEXT_NORMAL);
            _EmailUpdateCheckBox.ButtonTintList = ColorStateList.ValueOf(Style.COLOR_TEXT_NORMAL);
            _EmailUpdateCheckBox.Text = Loc.GetString("registration_form_email_update");

            _SkipButton = FindViewById<FixedMaterialButton>(Resource.Id.skipButton);
            Style.StyleButton_Invert(_SkipButton, size: 16);
            _SkipButton.Text = Loc.GetString("registration_form_skip");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });

            // In the new-device flow the button leads on to the end screen, so it reads next;
            // otherwise it saves and closes, so it reads save.
            if (_ViewModel.NewDeviceRegistration)
                _NextButton.Text = Loc.GetString("misc_next");
            else
                _NextButton.Text = Loc.GetString("misc_save");

            _QuestionButton = FindViewById<FixedMaterialButton>(Resource.Id.questionButton);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Added here and removed in OnPause, so each handler is attached exactly once while
            // the screen is in front, including after the country selector returns.
            _SkipButton.Click += _SkipButton_Click;
            _NextButton.Click += _NextButton_Click;
            _QuestionButton.Click += _QuestionButton_Click;
            _CountryButton.Click += _CountryButton_Click;
            _AgeEditText.EditorAction += _AgeEditText_EditorAction;

            // Runs on every resume, so the fields always show Registration. Any typed value must
            // be copied into Registration before leaving, or it is overwritten here.
            Reload();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _SkipButton.Click -= _SkipButton_Click;
            _NextButton.Click -= _NextButton_Click;
            _QuestionButton.Click -= _QuestionButton_Click;
            _CountryButton.Click -= _CountryButton_Click;
            _AgeEditText.EditorAction -= _AgeEditText_EditorAction;
        }

        /// <summary>
        /// Android delivers this result before OnResume, so the country written into Registration
        /// here is what Reload then puts into the country field.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only an Ok result from the country selector changes the country, and data is read
            // only in that case; a cancelled selection leaves Registration as it was.
            if (requestCode == CountrySelectorActivity.CountrySelectorResultKey && resultCode == Result.Ok)
            {
                string countryName = data.GetStringExtra("Country");
                _ViewModel.Registration.Country = countryName;
            }

            // Runs for every result, whether or not it matches.
            HideKeyboard();
        }

        /// <summary>
        /// Pressing the keyboard's next action on the age field goes straight to the country
        /// selector. It uses the same save-then-launch steps as the country button.
        /// </summary>
        private void _AgeEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if(e.ActionId == Android.Views.InputMethods.ImeAction.Next)
            {
                // Copied first because the Reload on return rewrites every field from
                // Registration.
                _ViewModel.Registration.FullName = _FirstNameEditText.Text;
                _ViewModel.Registration.Surname = _SurnameEditText.Text;
                _ViewModel.Registration.Age = _AgeEditText.Text;
                _ViewModel.Registration.Country = _CountryEditText.Text;
                _ViewModel.Registration.SerialNumber = _WatchSerialNumberEditText.Text;
                _ViewModel.Registration.Email = _EmailEditText.Text;
                _ViewModel.Registration.KeepMeUpdatedByEmail = _EmailUpdateCheckBox.Checked;

                HideKeyboard();

                CountrySelectorActivity.StartActivityForResult();

                // Left unhandled, so the platform's default handling of the next action still
                // runs.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Saves the whole form into Registration before launching the selector, because the Reload
        /// in OnResume overwrites the fields from it on return. The country typed so far is saved
        /// too and is replaced only if the selector returns Ok.
        /// </summary>
        private void _CountryButton_Click(object sender, EventArgs e)
        {
            _ViewModel.Registration.FullName = _FirstNameEditText.Text;
            _ViewModel.Registration.Surname = _SurnameEditText.Text;
            _ViewModel.Registration.Age = _AgeEditText.Text;
            _ViewModel.Registration.Country = _CountryEditText.Text;
            _ViewModel.Registration.SerialNumber = _WatchSerialNumberEditText.Text;
            _ViewModel.Registration.Email = _EmailEditText.Text;
            _ViewModel.Registration.KeepMeUpdatedByEmail = _EmailUpdateCheckBox.Checked;

            HideKeyboard();

            CountrySelectorActivity.StartActivityForResult();
        }

        private void _QuestionButton_Click(object sender, EventArgs e)
        {
            // Builds a view holding only an image, full width and as tall as the scaled image,
            // which is passed to the info message as extra content.
            ImageView imageView = new ImageView(this);
            imageView.SetImageResource(Resource.Drawable.info_card);
            imageView.SetScaleType(ImageView.ScaleType.CenterInside);
            imageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            ShowInfoMessageView(Loc.GetString("registration_form_info_message_title"), Loc.GetString("registration_form_info_message_text"), Views.InfoMessageType.Positive, string.Empty, null, imageView);
        }

        async private void _NextButton_Click(object sender, EventArgs e)
        {
            // A field may still be flashing from an earlier failed tap. Ending the animator fires
            // its end handler, which resets that field's color and clears the error field before
            // the new checks run.
            if (_ErrorTextInputEditText != null)
                _Animator.End();

            // Checks run in form order and stop at the first failure, so each tap shows one toast
            // and one flashing field. For example, an empty surname with a badly formed email
            // reports only the surname.
            if (string.IsNullOrEmpty(_FirstNameEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("registration_form_name_empty"), Core.NetStandard.Models.ToastMessageViewType.IconAndText, Core.NetStandard.Models.ToastMessageViewStyle.Error, Core.NetStandard.Models.ToastMessageViewDuration.Short);
                StartAnimation(_FirstNameEditText);
                return;
            }

            if (string.IsNullOrEmpty(_SurnameEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("registration_form_surname_empty"), Core.NetStandard.Models.ToastMessageViewType.IconAndText, Core.NetStandard.Models.ToastMessageViewStyle.Error, Core.NetStandard.Models.ToastMessageViewDuration.Short);
                StartAnimation(_SurnameEditText);
                return;
            }

            if (string.IsNullOrEmpty(_EmailEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("registration_form_email_empty"), Core.NetStandard.Models.ToastMessageViewType.IconAndText, Core.NetStandard.Models.ToastMessageViewStyle.Error, Core.NetStandard.Models.ToastMessageViewDuration.Short);
                StartAnimation(_EmailEditText);
                return;
            }

            // Reached only after the empty check above, so EmailCheck always receives non-empty
            // text.
            if (!(_EmailEditText.Text).EmailCheck())
            {
                StartAnimation(_EmailEditText);
                MainApplication.Instance.ShowToast(Loc.GetString("registration_form_email_wrong_format"), Core.NetStandard.Models.ToastMessageViewType.IconAndText, Core.NetStandard.Models.ToastMessageViewStyle.Error, Core.NetStandard.Models.ToastMessageViewDuration.Short);
                return;
            }

            if (string.IsNullOrEmpty(_WatchSerialNumberEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("registration_form_serial_number_empty"), Core.NetStandard.Models.ToastMessageViewType.IconAndText, Core.NetStandard.Models.ToastMessageViewStyle.Error, Core.NetStandard.Models.ToastMessageViewDuration.Short);
                StartAnimation(_WatchSerialNumberEditText);
                return;
            }

            if (string.IsNullOrEmpty(_AgeEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("registration_form_age_empty"), Core.NetStandard.Models.ToastMessageViewType.IconAndText, Core.NetStandard.Models.ToastMessageViewStyle.Error, Core.NetStandard.Models.ToastMessageViewDuration.Short);
                StartAnimation(_AgeEditText);
                return;
            }

            if (string.IsNullOrEmpty(_CountryEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("registration_form_country_empty"), Core.NetStandard.Models.ToastMessageViewType.IconAndText, Core.NetStandard.Models.ToastMessageViewStyle.Error, Core.NetStandard.Models.ToastMessageViewDuration.Short);
                StartAnimation(_CountryEditText);
                return;
            }

            // Reached only when every field is non-empty and the email passed EmailCheck; the
            // checkbox value is copied as it is.
            _ViewModel.Registration.FullName = _FirstNameEditText.Text;
            _ViewModel.Registration.Surname = _SurnameEditText.Text;
            _ViewModel.Registration.Age = _AgeEditText.Text;
            _ViewModel.Registration.Country = _CountryEditText.Text;
            _ViewModel.Registration.SerialNumber = _WatchSerialNumberEditText.Text;
            _ViewModel.Registration.Email = _EmailEditText.Text;
            _ViewModel.Registration.KeepMeUpdatedByEmail = _EmailUpdateCheckBox.Checked;

            _ViewModel.SendRegisterationData();

            // Outside the new-device flow the goals are saved, and the save is awaited before the
            // screen closes back to its caller. Inside the flow, the view model moves on to the
            // end screen.
            if (!_ViewModel.NewDeviceRegistration)
            {
                await _ViewModel.SaveGoalsAsync();
                Finish();
            }
            else
                NavigationService.Instance.ShowNewDeviceRegistrationEnd(_ViewModel);
        }

        /// <summary>
        /// Skipping goes to the end screen without checking or copying the form, so only what
        /// Registration already held travels on.
        /// </summary>
        private void _SkipButton_Click(object sender, EventArgs e)
        {
            NavigationService.Instance.ShowNewDeviceRegistrationEnd(_ViewModel);
        }


        /// <summary>
        /// Fills every field and the checkbox from Registration. It is called from OnResume, so it
        /// also restores the view when the country selector returns.
        /// </summary>
        public void Reload()
        {
            _FirstNameEditText.Text = _ViewModel.Registration.FullName;
            _SurnameEditText.Text = _ViewModel.Registration.Surname;
            _AgeEditText.Text = _ViewModel.Registration.Age;
            _CountryEditText.Text = _ViewModel.Registration.Country;
            _WatchSerialNumberEditText.Text = _ViewModel.Registration.SerialNumber;
            _EmailEditText.Text = _ViewModel.Registration.Email;
            _EmailUpdateCheckBox.Checked = _ViewModel.Registration.KeepMeUpdatedByEmail;
        }

        /// <summary>
        /// The field now flashing. StartAnimation sets it, it is cleared when the animation ends,
        /// and each update paints only this field.
        /// </summary>
        private TextInputEditText _ErrorTextInputEditText;
        /// <summary>
        /// The latest animator; each failed check creates a new one.
        /// </summary>
        private ValueAnimator _Animator;
        /// <summary>
        /// Animates the field's background from the card color to the chart color and back. Reverse
        /// mode with one repeat runs 2000 ms each way, about 4000 ms in all, slowing toward each
        /// end. A null field returns with nothing changed.
        /// </summary>
        private void StartAnimation(TextInputEditText textInputEditText)
        {
            if (textInputEditText == null)
                return;

            _ErrorTextInputEditText = textInputEditText;

            _Animator = ValueAnimator.OfArgb(Style.COLOR_CARD_BACKGROUND, Style.COLOR_CHART_PRIMARY);
            // The activity itself receives each frame through OnAnimationUpdate.
            _Animator.AddUpdateListener(this);
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = 1;
            // The end handler removes itself, so each animator runs its reset once.
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(2000);
            _Animator.SetInterpolator(new Android.Views.Animations.DecelerateInterpolator());
            _Animator.Start();
        }

        /// <summary>
        /// Restores the card background color on the flashed field if its background is a
        /// GradientDrawable. It then clears the error field, so later updates and the next click
        /// see no field in error.
        /// </summary>
        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;

            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null)
            {
                var gradientDrawable = _ErrorTextInputEditText.Background as GradientDrawable;
                if (gradientDrawable != null)
                    gradientDrawable.SetColor(Style.COLOR_CARD_BACKGROUND);
            }

            _ErrorTextInputEditText = null;
        }

        /// <summary>
        /// On each frame, AnimatedValue holds the interpolated ARGB color as an int. It is wrapped
        /// in Color and applied to the flashing field's background when that background is a
        /// GradientDrawable; other background types are left alone.
        /// </summary>
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            int animatedValue = (int)animation.AnimatedValue;

            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null)
            {
                var gradientDrawable = _ErrorTextInputEditText.Background as GradientDrawable;
                if (gradientDrawable != null)
                    gradientDrawable.SetColor(new Color(animatedValue));
            }
        }
    }
}
