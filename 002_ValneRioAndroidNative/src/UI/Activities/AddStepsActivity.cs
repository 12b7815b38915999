/*
 * Shows a dialog-styled screen where the user enters a step count for a chosen date and time, then
 * records it through BLEService. StartActivity passes the date as an invariant "dd.MM.yyyy" string
 * extra, which OnCreate parses back to preselect the date picker, while the time picker starts at
 * the current hour and minute. Button and keyboard handlers are attached in OnResume and detached
 * in OnPause, so input is handled only while the screen is in the foreground. Invalid input shows
 * a toast and flashes the field's background through a ValueAnimator whose frames arrive via this
 * class's IAnimatorUpdateListener implementation.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Animation;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using Plugin.CurrentActivity;
using Google.Android.Material.TextField;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.AndroidNative.UI.Adapter;
using ValneRio.Services;
using ValneRio.Core.NetStandard.Models;
using System.Collections.Concurrent;
using static Google.Android.Material.Chip.Chip;
using Debug = System.Diagnostics.Debug;
using ValneRio.Core.NetStandard.Services;
using ValneRio.AndroidNative.Devices;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class AddStepsActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        private TextView _TitleTextView;

        private FixedMaterialButton _AddButton;

        private FixedMaterialButton _CancelButton;

        private DatePickerView _DatePicker;

        private TimePickerView _TimePicker;

        private TextInputLayout _StepsTextInputLayout;

        private TextInputEditText _StepsEditText;

        /// <summary>
        /// Flash animation for the last validation failure; a new one replaces it on each failure.
        /// </summary>
        private ValueAnimator _Animator;

        /// <summary>
        /// Field being flashed; cleared when the animation ends so later updates stop recoloring
        /// it.
        /// </summary>
        private TextInputEditText _ErrorTextInputEditText;

        public static void StartActivity(DateTime dateTime)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(AddStepsActivity));
            // The format must match the ParseExact in OnCreate, and invariant culture keeps it
            // independent of the device locale; the time of day is dropped here.
            intent.PutExtra("DateTime", dateTime.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));
            (Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as Context).StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.ValneRioTheme_Dialog,
                ContentViewId = Resource.Layout.activity_add_steps,
                ActivityTitle = "",
                HideActionBar = false,
                HideBackButton = false,
                ShowModalDialogBackButton = true
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _CancelButton = FindViewById<FixedMaterialButton>(Resource.Id.CancelButton);
            // Post defers styling until after layout so Height is measured; half the height gives
            // pill-shaped corners, e.g. a 48 px button gets a 24 px radius.
            _CancelButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_CancelButton, _CancelButton.Height / 2);
            });
            _CancelButton.Text = Loc.GetString("misc_cancel_capital");

            _AddButton = FindViewById<FixedMaterialButton>(Resource.Id.AddButton);
            _AddButton.Post(() =>
            {
                Style.StyleButton_Gradient((Button)_AddButton, _AddButton.Height / 2);
            });
            _AddButton.Text = Loc.GetString("misc_add");

            _DatePicker = FindViewById<DatePickerView>(Resource.Id.DatePickerView);
            _DatePicker.Reload(Loc.GetString("misc_date"), Loc.GetString("misc_select_date"), "{0:d}", "");
            // The parsed date has a midnight time component; the time of day comes from the
            // separate time picker.
            _DatePicker.SelectedDate = DateTime.ParseExact(Intent.GetStringExtra("DateTime"), "dd.MM.yyyy", CultureInfo.InvariantCulture);

            _TimePicker = FindViewById<TimePickerView>(Resource.Id.TimePickerView);
            _TimePicker.Reload(Loc.GetString("misc_time"), Loc.GetString("misc_select_time"), "{0:hh\\:mm}", "");
            var now = DateTime.Now;
            // Seconds are zeroed because only hours and minutes are shown and recorded.
            _TimePicker.SelectedTime = new TimeSpan(now.Hour, now.Minute, 0);

            _StepsTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.StepsTextInputLayout);
            _StepsEditText = FindViewById<TextInputEditText>(Resource.Id.StepsTextInputEditText);
            // This limits the keyboard to digits, but AddStepsAsync still parses and range-checks
            // the text.
            _StepsEditText.InputType = Android.Text.InputTypes.ClassNumber;
            _StepsTextInputLayout.Post(() =>
            {
                Style.StyleTextInputLayout(_StepsTextInputLayout, _StepsTextInputLayout.Height / 2);
            });
            _StepsEditText.Post(() =>
            {
                Style.StyleTextInputEditText(_StepsEditText, _StepsEditText.Height / 2);
            });
            _StepsTextInputLayout.Hint = Loc.GetString("add_steps_hint");

            _TitleTextView = FindViewById<TextView>(Resource.Id.TitleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("add_steps_title");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Paired with the removals in OnPause so a pause and resume cycle never attaches the
            // handlers twice.
            _AddButton.Click += _AddStepsButton_Click;
            _CancelButton.Click += _CancelButton_Click;
            _StepsEditText.EditorAction += _StepsEditText_EditorAction;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _AddButton.Click -= _AddStepsButton_Click;
            _CancelButton.Click -= _CancelButton_Click;
            _StepsEditText.EditorAction -= _StepsEditText_EditorAction;
        }

        private async void _StepsEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done action submits; other IME actions are ignored.
            if (e.ActionId == ImeAction.Done)
            {
                await AddStepsAsync();
            }
        }

        private async void _AddStepsButton_Click(object sender, EventArgs e)
        {
            await AddStepsAsync();
        }

        private void _CancelButton_Click(object sender, EventArgs e)
        {
            HideKeyboard();
            Finish();
        }

        /// <summary>
        /// Validates in order: empty text, text that is not an int (e.g. "12a", or "3000000000"
        /// which overflows int), then values of zero or less. Each failure shows its own toast,
        /// flashes the field and returns before anything is recorded.
        /// </summary>
        private async Task AddStepsAsync()
        {
            if (string.IsNullOrEmpty(_StepsEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_steps_validation_empty"), ToastMessageViewType.Animated);
                StartAnimation(_StepsEditText);
                return;
            }
            int numberOfSteps = 0;
            if (!int.TryParse(_StepsEditText.Text, out numberOfSteps))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_steps_validation_number"), ToastMessageViewType.Animated);
                StartAnimation(_StepsEditText);
                return;
            }
            if (numberOfSteps <= 0)
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_steps_validation_greater"), ToastMessageViewType.Animated);
                StartAnimation(_StepsEditText);
                return;
            }

            // Both pickers are given values in OnCreate, so Value has a selection unless the user
            // can clear it.
            DateTime date = _DatePicker.SelectedDate.Value;
            TimeSpan time = _TimePicker.SelectedTime.Value;

            // The date and time are combined as local time and then converted to UTC before
            // recording.
            DateTime dateTime = new DateTime(date.Year, date.Month, date.Day, time.Hours, time.Minutes, 0, DateTimeKind.Local);
            dateTime = dateTime.ToUniversalTime();

            // Steps are recorded as a five-minute interval starting at the chosen time; the screen
            // closes only after this await completes.
            await BLEService.Instance.RecordSteps(numberOfSteps, dateTime, dateTime.AddMinutes(5));

            HideKeyboard();
            Finish();
        }

        private void StartAnimation(TextInputEditText textInputEditText)
        {
            if (textInputEditText == null) return;
            // Cancelling a running animator raises its AnimationEnd, which resets the previous
            // field's color and clears _ErrorTextInputEditText before it is set again below.
            _Animator?.Cancel();
            _ErrorTextInputEditText = textInputEditText;
            // Interpolates ARGB from the card background to the chart primary color.
            _Animator = ValueAnimator.OfArgb((int)Style.COLOR_CARD_BACKGROUND, (int)Style.COLOR_CHART_PRIMARY);
            _Animator.AddUpdateListener(this);
            // Reverse with one repeat plays forward then back, 2000 ms each way, so the field
            // returns to the background color.
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = 1;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(2000);
            _Animator.SetInterpolator(new DecelerateInterpolator());
            _Animator.Start();
        }

        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            // Unsubscribes from whichever animator _Animator holds, which is the one ending
            // because a new animator is assigned only after the old one is cancelled.
            _Animator.AnimationEnd -= _Animator_AnimationEnd;

            // Only a GradientDrawable background can be recolored here; other background types are
            // left unchanged.
            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null && _ErrorTextInputEditText.Background is GradientDrawable gradientDrawable)
            {
                gradientDrawable.SetColor((int)Style.COLOR_CARD_BACKGROUND);
            }

            _ErrorTextInputEditText = null;
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            // OfArgb yields each frame's color as a boxed ARGB int.
            int animatedValue = (int)animation.AnimatedValue;
            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null && _ErrorTextInputEditText.Background is GradientDrawable gradientDrawable)
            {
                gradientDrawable.SetColor((int)new Color(animatedValue));
            }
        }
    }
}
