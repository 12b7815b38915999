/*
 * Collects one manual heart-rate reading and records it. The launcher passes a day as a string
 * extra; OnCreate parses it into the date picker, starts the time picker at the current hour and
 * minute, and styles the controls. Handlers are attached in OnResume and removed in OnPause. Both
 * the Add button and the keyboard Done action run AddHeartRateAsync, which validates the text,
 * builds a UTC moment from the date and time, records it through BLEService and closes the screen.
 * Invalid input shows a toast and pulses the field's background through the ValueAnimator
 * callbacks.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.Animation;
using Android.Views.Animations;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;
using Xamarin.Essentials;
using Plugin.CurrentActivity;
using Plugin.FilePicker;
using Microcharts;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class AddHeartRateActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        private TextView _TitleTextView;

        private FixedMaterialButton _AddButton;
        private FixedMaterialButton _CancelButton;

        private DatePickerView _DatePicker;
        private TimePickerView _TimePicker;

        private TextInputLayout _HeartRateTextInputLayout;
        private TextInputEditText _HeartRateEditText;
        private ValueAnimator _Animator;

        /// <summary>
        /// StartAnimation and both animator callbacks share this field and _Animator. It remembers
        /// which field's background the update callback tints, and the end handler clears it.
        /// </summary>
        private TextInputEditText _ErrorTextInputEditText;

        /// <summary>
        /// Only the day is passed on. It is written as dd.MM.yyyy with the invariant culture, so
        /// the fifth of March becomes "05.03." followed by the four-digit year, and any time of day
        /// is dropped. OnCreate parses it back with the same format and culture.
        /// </summary>
        public static void StartActivity(DateTime dateTime)
        {
            Intent intent = new Intent(Application.Context, typeof(AddHeartRateActivity));
            intent.PutExtra("DateTime", dateTime.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings()
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_add_heart_rate,
                ActivityTitle = "",
                HideActionBar = false,
                HideBackButton = false,
                ShowModalDialogBackButton = true,
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _CancelButton = FindViewById<FixedMaterialButton>(Resource.Id.cancelButton);
            // Post runs the styling after layout, because Height is still zero before the view is
            // measured. Half the measured height is passed to the style helper, here and for the
            // other posted calls below.
            _CancelButton.Post(() => Style.StyleButton_Invert_WithBorder(_CancelButton, _CancelButton.Height / 2));
            _CancelButton.Text = Loc.GetString("misc_cancel_capital");

            _AddButton = FindViewById<FixedMaterialButton>(Resource.Id.addButton);
            _AddButton.Post(() => Style.StyleButton_Gradient(_AddButton, _AddButton.Height / 2));
            _AddButton.Text = Loc.GetString("misc_add");

            _DatePicker = FindViewById<DatePickerView>(Resource.Id.datePickerView);
            _DatePicker.Reload(Loc.GetString("misc_date"),
                Loc.GetString("misc_select_date"),
                "{0:d}", "");
            // This must use the same format and culture as StartActivity. A missing or differently
            // formatted extra makes ParseExact throw.
            _DatePicker.SelectedDate = DateTime.ParseExact(Intent.GetStringExtra("DateTime"), "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);

            _TimePicker = FindViewById<TimePickerView>(Resource.Id.timePickerView);
            _TimePicker.Reload(Loc.GetString("misc_time"),
                Loc.GetString("misc_select_time"),
                "{0:hh\\:mm}", "");
            // The time is not taken from the launcher. It starts at the current local hour and
            // minute, with seconds set to zero.
            var now = DateTime.Now;
            _TimePicker.SelectedTime = new TimeSpan(now.Hour, now.Minute, 0);

            _HeartRateTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.stepsTextInputLayout);
            _HeartRateEditText = FindViewById<TextInputEditText>(Resource.Id.stepsTextInputEditText);
            // ClassNumber limits the keyboard to digits, but the text is still validated in
            // AddHeartRateAsync.
            _HeartRateEditText.InputType = InputTypes.ClassNumber;
            _HeartRateTextInputLayout.Post(() => Style.StyleTextInputLayout(_HeartRateTextInputLayout, _HeartRateTextInputLayout.Height / 2));
            _HeartRateEditText.Post(() => Style.StyleTextInputEditText(_HeartRateEditText, _HeartRateEditText.Height / 2));
            _HeartRateTextInputLayout.Hint = Loc.GetString("add_heart_rate_hint");

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("add_heart_rate_title");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Handlers are added here and removed in OnPause. Each resume therefore adds one
        /// subscription, and taps are not handled while the screen is paused.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _AddButton.Click += _AddHeartRateButton_Click;
            _CancelButton.Click += _CancelButton_Click;

            _HeartRateEditText.EditorAction += _HeartRateEditText_EditorAction;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _AddButton.Click -= _AddHeartRateButton_Click;
            _CancelButton.Click -= _CancelButton_Click;

            _HeartRateEditText.EditorAction -= _HeartRateEditText_EditorAction;
        }

        /// <summary>
        /// Only the Done action submits; other editor actions are ignored.
        /// </summary>
        private async void _HeartRateEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                await AddHeartRateAsync();
            }
        }

        private async void _AddHeartRateButton_Click(object sender, EventArgs e)
        {
            await AddHeartRateAsync();
        }

        private void _CancelButton_Click(object sender, EventArgs e)
        {
            HideKeyboard();
            Finish();
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, each showing a danger toast and
        /// flashing the field. They reject empty text, text that int.TryParse cannot read (letters,
        /// or a number outside the int range), and values of zero or less. For example, "abc" fails
        /// the second check, "0" fails the third, and "72" passes.
        /// </summary>
        private async Task AddHeartRateAsync()
        {
            if (string.IsNullOrEmpty(_HeartRateEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_heart_rate_validation_empty"), ToastMessageViewType.FullWidth, ToastMessageViewStyle.Danger);
                StartAnimation(_HeartRateEditText);
                return;
            }

            int hr = 0;
            if (!int.TryParse(_HeartRateEditText.Text, out hr))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_heart_rate_validation_number"), ToastMessageViewType.FullWidth, ToastMessageViewStyle.Danger);
                StartAnimation(_HeartRateEditText);
                return;
            }

            if (hr <= 0)
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_heart_rate_validation_greater"), ToastMessageViewType.FullWidth, ToastMessageViewStyle.Danger);
                StartAnimation(_HeartRateEditText);
                return;
            }

            DateTime date = _DatePicker.SelectedDate.Value;
            TimeSpan time = _TimePicker.SelectedTime.Value;
            // The chosen day and minute are read as local time and converted to UTC before
            // recording.
            DateTime scanTime = new DateTime(date.Year, date.Month, date.Day, time.Hours, time.Minutes, 0, DateTimeKind.Local);
            scanTime = scanTime.ToUniversalTime();
            // The reading covers the ten seconds ending at the chosen minute. For example, a
            // chosen time of 08:30 gives local 08:29:50 to 08:30:00 before conversion. The screen
            // closes only after the await completes.
            await BLEService.Instance.RecordHR(0, hr, scanTime.AddSeconds(-10), scanTime);

            HideKeyboard();
            Finish();
        }

        /// <summary>
        /// A running animator is cancelled first. Android ends a cancelled animator, so its end
        /// handler restores the previous field's colour before the new field is stored.
        /// </summary>
        private void StartAnimation(TextInputEditText textInputEditText)
        {
            if(textInputEditText == null)
            {
                return;
            }

            _Animator?.Cancel();
            _ErrorTextInputEditText = textInputEditText;

            // The colour moves from the card background to the chart primary colour over 2000 ms.
            // With RepeatCount 1 and Reverse it then plays back, so one flash lasts about 4000 ms
            // and finishes at the starting colour.
            _Animator = ValueAnimator.OfArgb((int)Style.COLOR_CARD_BACKGROUND, (int)Style.COLOR_CHART_PRIMARY);
            _Animator.AddUpdateListener(this);
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = 1;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(2000);
            _Animator.SetInterpolator(new DecelerateInterpolator());
            _Animator.Start();
        }

        /// <summary>
        /// The handler removes itself from the finished animator. It then sets the background
        /// colour explicitly, in case the last frame stopped short, and forgets the field.
        /// </summary>
        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;

            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null)
            {
                if (_ErrorTextInputEditText.Background is GradientDrawable gradientDrawable)
                {
                    gradientDrawable.SetColor((int)Style.COLOR_CARD_BACKGROUND);
                }
            }

            _ErrorTextInputEditText = null;
        }

        /// <summary>
        /// This runs on every frame, and AnimatedValue holds the packed ARGB int produced by
        /// OfArgb. Only GradientDrawable backgrounds are tinted; any other background is left
        /// unchanged.
        /// </summary>
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            int value = (int)animation.AnimatedValue;

            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null)
            {
                if (_ErrorTextInputEditText.Background is GradientDrawable gradientDrawable)
                {
                    gradientDrawable.SetColor(new Android.Graphics.Color(value));
                }
            }
        }
    }
}
