/*
 * Lets the user enter a distance for a chosen date and time and records it as a step count.
 * StartActivity passes only the date, as a day.month.year string extra; OnCreate parses it back
 * into the date picker, and the time picker starts at the current hour and minute. The add button
 * and the keyboard Done action both call AddDistanceAsync, which checks the text, converts the
 * distance to steps, records them over a five-minute window and then closes the screen. Each
 * failed check shows a toast and flashes the field's background through StartAnimation,
 * OnAnimationUpdate and _Animator_AnimationEnd, which share the _Animator and
 * _ErrorTextInputEditText fields.
 */
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Services;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// AdjustResize shrinks the window when the soft keyboard opens, so the distance field and the
    /// buttons can stay on screen.
    /// </summary>
    [Activity(MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AddDistanceActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        TextView _TitleTextView;
        FixedMaterialButton _AddButton;
        FixedMaterialButton _CancelButton;
        DatePickerView _DatePicker;
        TimePickerView _TimePicker;
        Google.Android.Material.TextField.TextInputLayout _DistanceTextInputLayout;
        Google.Android.Material.TextField.TextInputEditText _DistanceEditText;
        /// <summary>
        /// The flash animator currently running, if any; StartAnimation replaces it on every failed
        /// check.
        /// </summary>
        ValueAnimator _Animator;
        /// <summary>
        /// The field being recolored by the flash, or null once the flash has ended.
        /// </summary>
        Google.Android.Material.TextField.TextInputEditText _ErrorTextInputEditText;

        #region StartActivity
        public static void StartActivity(DateTime dateTime) // cannot use name "Start" because of interface!!
        {
            Intent intent = new Intent(Application.Context, typeof(AddDistanceActivity));
            // Only day, month and year pass through the intent, so any time of day in dateTime is
            // dropped. The invariant culture is used here and in OnCreate's ParseExact, so both
            // sides agree on the format whatever the device locale.
            intent.PutExtra("DateTime", dateTime.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture));
            // The intent is started from whatever activity the plugin reports as current, so that
            // activity must exist when this is called.
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
        #endregion StartActivity

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings()
            {
                ThemeId = Resource.Style.MyMaterialTheme,
                ContentViewId = Resource.Layout.layout_add_distance,
                ActivityTitle = "",
                HideActionBar = false,
                HideBackButton = false,
                ShowModalDialogBackButton = true
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _CancelButton = FindViewById<FixedMaterialButton>(Resource.Id.cancelButton);
            // Post runs the styling after the button has been laid out, when Height holds its
            // measured size; half the height as the radius gives the button fully rounded ends.
            _CancelButton.Post(() => Style.StyleButton_Invert_WithBorder(_CancelButton, _CancelButton.Height / 2));
            _CancelButton.Text = Loc.GetString("misc_cancel_capital");

            _AddButton = FindViewById<FixedMaterialButton>(Resource.Id.approveButton);
            _AddButton.Post(() => Style.StyleButton_Gradient(_AddButton, _AddButton.Height / 2));
            _AddButton.Text = Loc.GetString("misc_add");

            _DatePicker = FindViewById<DatePickerView>(Resource.Id.datePicker);
            _DatePicker.Reload(Loc.GetString("misc_date"), Loc.GetString("misc_select_date"), "{0:d}", "");
            // ParseExact throws if the extra is missing or not in dd.MM.yyyy form, so this screen
            // has to be opened through StartActivity.
            _DatePicker.SelectedDate = DateTime.ParseExact(Intent.GetStringExtra("DateTime"), "dd.MM.yyyy", CultureInfo.InvariantCulture);

            _TimePicker = FindViewById<TimePickerView>(Resource.Id.timePicker);
            _TimePicker.Reload(Loc.GetString("misc_time"), Loc.GetString("misc_select_time"), "{0:hh\\:mm}", "");
            var now = DateTime.Now;
            // Seconds are left at zero; AddDistanceAsync also builds the final time from hours and
            // minutes only.
            _TimePicker.SelectedTime = new TimeSpan(now.Hour, now.Minute, 0);

            _DistanceTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.distanceTextInputLayout);
            _DistanceEditText = FindViewById<TextInputEditText>(Resource.Id.distanceEditText);
            // ClassNumber with NumberFlagDecimal allows digits and a decimal separator on the soft
            // keyboard, but TryParse below still checks the text.
            _DistanceEditText.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
            _DistanceTextInputLayout.Post(() => Style.StyleTextInputLayout(_DistanceTextInputLayout, _DistanceTextInputLayout.Height / 2));
            _DistanceEditText.Post(() => Style.StyleTextInputEditText(_DistanceEditText, _DistanceEditText.Height / 2));
            
            _DistanceTextInputLayout.Hint = Loc.GetString("add_distance_hint");

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("add_distance_title");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and detached in OnPause, so each one is attached once
            // while the screen is visible and no taps are handled while it is paused.
            _AddButton.Click += _AddDistanceButton_Click;
            _CancelButton.Click += _CancelButton_Click;
            _DistanceEditText.EditorAction += _DistanceEditText_EditorAction;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _AddButton.Click -= _AddDistanceButton_Click;
            _CancelButton.Click -= _CancelButton_Click;
            _DistanceEditText.EditorAction -= _DistanceEditText_EditorAction;
        }

        /// <summary>
        /// Only the Done action records the distance; other editor actions such as Next are
        /// ignored.
        /// </summary>
        private async void _DistanceEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                await AddDistanceAsync();
            }
        }

        private async void _AddDistanceButton_Click(object sender, EventArgs e)
        {
            await AddDistanceAsync();
        }

        private void _CancelButton_Click(object sender, EventArgs e)
        {
            HideKeyboard();
            Finish();
        }

        private async Task AddDistanceAsync()
        {
            // The checks run in order (empty, not a number, not positive), and the first one that
            // fails shows its toast, flashes the field and stops.
            if (string.IsNullOrEmpty(_DistanceEditText.Text))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_distance_validation_empty"), Core.NetStandard.Models.ToastMessageViewType.Rectangle, Core.NetStandard.Models.ToastMessageViewStyle.Warning);
                StartAnimation(_DistanceEditText);
                return;
            }
            float distance = 0;
            // float.TryParse uses the current culture, so whether a comma or a dot is accepted as
            // the decimal separator depends on the device locale.
            if (!float.TryParse(_DistanceEditText.Text, out distance))
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_distance_validation_number"), Core.NetStandard.Models.ToastMessageViewType.Rectangle, Core.NetStandard.Models.ToastMessageViewStyle.Warning);
                StartAnimation(_DistanceEditText);
                return;
            }
            // Zero and negative values are rejected, so only distances above zero are recorded.
            if (distance <= 0)
            {
                MainApplication.Instance.ShowToast(Loc.GetString("add_distance_validation_greater"), Core.NetStandard.Models.ToastMessageViewType.Rectangle, Core.NetStandard.Models.ToastMessageViewStyle.Warning);
                StartAnimation(_DistanceEditText);
                return;
            }

            DateTime date = _DatePicker.SelectedDate.Value;
            TimeSpan time = _TimePicker.SelectedTime.Value;

            // The picked date and time are joined as local time with seconds at zero and then
            // converted to UTC for recording.
            DateTime when = new DateTime(date.Year, date.Month, date.Day, time.Hours, time.Minutes, 0, DateTimeKind.Local);
            when = when.ToUniversalTime();

            // The distance is multiplied by 1000, divided by STRIDE_FACTOR and truncated to a
            // whole step count. For example, with an input of 2.5 and a factor of 0.8 this is 2500
            // / 0.8 = 3125 steps. The steps cover the five minutes that start at the chosen time.
            // The keyboard is hidden and the screen closed only after the call completes.
            await BLEService.Instance.RecordSteps((int)(distance * 1000f / Core.NetStandard.Services.HealthDataService.STRIDE_FACTOR), when, when.AddMinutes(5));

            HideKeyboard();
            Finish();
        }

        private void StartAnimation(Google.Android.Material.TextField.TextInputEditText textInputEditText)
        {
            if (textInputEditText == null)
            {
                return;
            }
            // The old animator is cancelled before the fields are reassigned, so any end handler
            // that the cancel raises still refers to the old animator and target.
            _Animator?.Cancel();
            _ErrorTextInputEditText = textInputEditText;
            // The animator interpolates ARGB colors from the card background color to the chart
            // primary color.
            _Animator = ValueAnimator.OfArgb((int)(Style.COLOR_CARD_BACKGROUND), (int)(Style.COLOR_CHART_PRIMARY));
            _Animator.AddUpdateListener(this);
            // With Reverse mode and one repeat, the color goes to the highlight in 2000 ms and
            // back in another 2000 ms, about four seconds in all.
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = 1;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(2000);
            _Animator.SetInterpolator(new Android.Views.Animations.DecelerateInterpolator());
            _Animator.Start();
        }

        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            // Each flash uses a new animator, so the handler is removed from this one once it has
            // ended.
            _Animator.AnimationEnd -= _Animator_AnimationEnd;
            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null)
            {
                GradientDrawable background = _ErrorTextInputEditText.Background as GradientDrawable;
                if (background != null)
                {
                    // The background color is reset when the flash ends, including a flash ended
                    // early by a cancel.
                    background.SetColor((int)Style.COLOR_CARD_BACKGROUND);
                }
            }
            _ErrorTextInputEditText = null;
        }

        /// <summary>
        /// Called for every frame of the flash; the animated value is a packed ARGB int, and it is
        /// applied only when the field's background is a GradientDrawable.
        /// </summary>
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            int animatedValue = (int)animation.AnimatedValue;
            if (_ErrorTextInputEditText != null && _ErrorTextInputEditText.Background != null)
            {
                GradientDrawable background = _ErrorTextInputEditText.Background as GradientDrawable;
                if (background != null)
                {
                    background.SetColor(new Android.Graphics.Color(animatedValue));
                }
            }
        }
    }
}
