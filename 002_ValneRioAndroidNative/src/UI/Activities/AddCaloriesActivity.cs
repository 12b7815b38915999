/*
 * Lets the user enter a calorie amount for a chosen date and time and stores it as a step record.
 * StartActivity passes only the day, as a dd.MM.yyyy string. OnCreate parses that string back into
 * the date picker and seeds the time picker with the current hour and minute. The Add button and
 * the keyboard Done action both run AddCaloriesAsync, which validates the text, converts calories
 * to steps and records a five-minute step interval in UTC before closing. Invalid input shows a
 * toast and flashes the field background through a ValueAnimator whose frames arrive at
 * OnAnimationUpdate; the flashed field is held in _ErrorTextInputEditText until the animation
 * ends.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using Google.Android.Material.TextField;
using Android.Graphics;
using Android.Animation;
using Android.Views.Animations;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Services;
using System.Globalization;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// AdjustPan pans the window over the soft keyboard instead of resizing the layout.
    /// </summary>
    [Activity(WindowSoftInputMode = (SoftInput.AdjustPan))]
    public class AddCaloriesActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        private TextView _TitleTextView;

        private FixedMaterialButton _AddButton;

        private FixedMaterialButton _CancelButton;

        private DatePickerView _DatePicker;

        private TimePickerView _TimePicker;

        private TextInputLayout _CaloriesTextInputLayout;

        private TextInputEditText _CaloriesEditText;

        /// <summary>
        /// The current flash animation; it is replaced on each failed validation and read by the
        /// end handler to unsubscribe itself.
        /// </summary>
        private ValueAnimator _Animator;

        /// <summary>
        /// The field whose GradientDrawable background is recolored on each animation frame; it is
        /// set back to null when the animation ends, so later frames change nothing.
        /// </summary>
        private TextInputEditText _ErrorTextInputEditText;

        public static void StartActivity(DateTime dateTime)
        {
            Intent intent = new Intent(Application.Context, typeof(AddCaloriesActivity));

            // Only the calendar day survives this round trip, because the time of day is dropped.
            // The invariant culture keeps the format independent of the device locale so it
            // matches the ParseExact in OnCreate.
            intent.PutExtra("DateTime", dateTime.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));

            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.AddCalories,
                ActivityTitle = "",
                HideActionBar = false,
                HideBackButton = false,
                ShowModalDialogBackButton = true
            };
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _CancelButton = FindViewById<FixedMaterialButton>(Resource.Id.CancelButton);
            // Styling is posted so Height is read after layout, and half the height as corner
            // radius gives fully rounded ends.
            _CancelButton.Post(() => Style.StyleButton_Invert_WithBorder(_CancelButton, _CancelButton.Height / 2));
            _CancelButton.Text = Loc.GetString("misc_cancel_capital");

            _AddButton = FindViewById<FixedMaterialButton>(Resource.Id.AddButton);
            _AddButton.Post(() => Style.StyleButton_Gradient(_AddButton, _AddButton.Height / 2));
            _AddButton.Text = Loc.GetString("misc_add");

            _DatePicker = (DatePickerView)FindViewById(Resource.Id.DatePicker);
            _DatePicker.Reload(Loc.GetString("misc_date"), Loc.GetString("misc_select_date"), "{0:d}", "");
            // This must use the same format string as StartActivity; a missing extra or a
            // different format makes ParseExact throw.
            _DatePicker.SelectedDate = DateTime.ParseExact(Intent.GetStringExtra("DateTime"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
            _TimePicker = (TimePickerView)FindViewById(Resource.Id.TimePicker);
            _TimePicker.Reload(Loc.GetString("misc_time"), Loc.GetString("misc_select_time"), "{0:hh\\:mm}", "");
            var now = DateTime.Now;
            // Seconds are dropped, so a current time of 14:37:52 becomes 14:37:00.
            _TimePicker.SelectedTime = new TimeSpan(now.Hour, now.Minute, 0);
            _CaloriesTextInputLayout = (TextInputLayout)FindViewById(Resource.Id.CaloriesTextInputLayout);
            _CaloriesEditText = (TextInputEditText)FindViewById(Resource.Id.CaloriesTextInputEditText);
            _CaloriesEditText.InputType = InputTypes.ClassNumber;
            _CaloriesTextInputLayout.Post(() => Style.StyleTextInputLayout(_CaloriesTextInputLayout, _CaloriesTextInputLayout.Height / 2));
            _CaloriesTextInputLayout.Hint = Loc.GetString("add_calories_hint");
            _CaloriesEditText.Post(() => Style.StyleTextInputEditText(_CaloriesEditText, _CaloriesEditText.Height / 2));
            _TitleTextView = (TextView)FindViewById(Resource.Id.TitleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("add_calories_title");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Handlers are attached here and detached in OnPause, so each resume adds them once
            // and no taps are handled while paused.
            _AddButton.Click += _AddCaloriesButton_Click;

            _CancelButton.Click += _CancelButton_Click;

            _CaloriesEditText.EditorAction += _CaloriesEditText_EditorAction;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _AddButton.Click -= _AddCaloriesButton_Click;

            _CancelButton.Click -= _CancelButton_Click;

            _CaloriesEditText.EditorAction -= _CaloriesEditText_EditorAction;
        }

        private async void _CaloriesEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Other editor actions are ignored, so only Done submits the value.
            if(e.ActionId == ImeAction.Done)
            {
                await AddCaloriesAsync();
            }
        }

        private async void _AddCaloriesButton_Click(object sender, EventArgs e)
        {
            await AddCaloriesAsync();
        }

        private void _CancelButton_Click(object sender, EventArgs e)
        {
            HideKeyboard();

            this.Finish();
        }

        private async Task AddCaloriesAsync()
        {
            // Checks run in order: empty, not a number, not positive. Each failure shows its own
            // toast, flashes the field and leaves the screen open.
            if (String.IsNullOrEmpty(_CaloriesEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_calories_validation_empty"));

                StartAnimation(_CaloriesEditText);

                return;
            }

            float parsedSteps = 0;

            // float.TryParse uses the current culture, so the accepted decimal separator depends
            // on device settings.
            if (!float.TryParse(_CaloriesEditText.Text, out parsedSteps))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_calories_validation_number"));

                StartAnimation(_CaloriesEditText);

                return;
            }

            if (parsedSteps <= 0)
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_calories_validation_greater"));

                StartAnimation(_CaloriesEditText);

                return;
            }

            // Both pickers are seeded in OnCreate, so Value is expected to be present here.
            DateTime localDate = _DatePicker.SelectedDate.Value;

            TimeSpan localTime = _TimePicker.SelectedTime.Value;

            // The picked date and time are combined as local time with zero seconds. For example,
            // 09:30 picked in a UTC+1 zone becomes an 08:30 UTC start.
            DateTime localDateTime = new DateTime(localDate.Year, localDate.Month, localDate.Day, localTime.Hours, localTime.Minutes, 0, DateTimeKind.Local);

            // The calorie value is divided by ENERGY_MULTIPLIER, and the int cast truncates toward
            // zero, so a quotient of 1999.9 records 1999 steps. The record spans five minutes from
            // this UTC start.
            DateTime localDateStart = localDateTime.ToUniversalTime();

            // Assuming 0.045 kcal per steps.
            await BLEService.Instance.RecordSteps((int)(parsedSteps / HealthDataService.ENERGY_MULTIPLIER), localDateStart, localDateStart.AddMinutes(5));

            HideKeyboard();

            this.Finish();
        }

        private void StartAnimation(TextInputEditText textInputEditText)
        {
            if (textInputEditText == null)
                return;

            // Cancelling first lets an unfinished earlier flash end and restore its field before
            // the target field is replaced.
            _Animator?.Cancel();
            _ErrorTextInputEditText = textInputEditText;

            // This animates packed ARGB ints from the card background to the chart primary color.
            // RepeatCount 1 with Reverse plays forward and then back, so one flash lasts about
            // 4000 ms at the 2000 ms duration.
            _Animator = ValueAnimator.OfArgb((int)Style.COLOR_CARD_BACKGROUND, (int)Style.COLOR_CHART_PRIMARY);

            _Animator.AddUpdateListener(this);
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = 1;
            // Each call creates a fresh animator, so this subscription applies only to it, and the
            // handler removes itself when it runs.
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(2000);
            _Animator.SetInterpolator(new DecelerateInterpolator());
            _Animator.Start();
        }

        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            // The base card color is set explicitly instead of relying on the last frame, which
            // matters when the flash was cancelled midway.
            _Animator.AnimationEnd -= _Animator_AnimationEnd;

            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null)
            {
                Android.Graphics.Drawables.GradientDrawable gradientDrawable = _ErrorTextInputEditText.Background as Android.Graphics.Drawables.GradientDrawable;

                if (gradientDrawable != null)
                    gradientDrawable.SetColor((int)Style.COLOR_CARD_BACKGROUND);
            }

            _ErrorTextInputEditText = null;
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            // OfArgb yields int color values, which are unpacked here into a Color.
            int animatedValue = (int)animation.AnimatedValue;

            // Only GradientDrawable backgrounds are recolored; any other background type is left
            // unchanged.
            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null)
            {
                Android.Graphics.Drawables.GradientDrawable gradientDrawable = _ErrorTextInputEditText.Background as Android.Graphics.Drawables.GradientDrawable;

                if (gradientDrawable != null)
                    gradientDrawable.SetColor(new Color(animatedValue));
            }
        }
    }
}
