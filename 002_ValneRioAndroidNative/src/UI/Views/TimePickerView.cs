/*
 * A form field that shows a chosen time of day and, when its button is tapped, opens a bottom
 * sheet with a 24-hour TimePicker and a Done button. The sheet, its Done button and its picker are
 * built anew on each tap and kept in fields only while the sheet is open; DismissDialog unhooks
 * their handlers and clears those fields. Done copies the hour and minute into SelectedTime,
 * rewrites the field text and raises TimeSelected. Reload supplies the hint, sheet title, format
 * string and empty-value text.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using Google.Android.Material.TextField;
using ValneRio.AndroidNative.Utils;
using System;

namespace ValneRio.AndroidNative.UI.Views
{
    public class TimePickerView : LinearLayout
    {
        private FixedMaterialButton _PickerButton;
        private TextInputLayout _TitleTextInputLayout;
        private TextInputEditText _TitleEditText;

        private string _Title;
        private string _SheetTitle;
        private string _TimeFormat;

        private BottomSheetDialog _BottomSheetDialog;
        private FixedMaterialButton _DoneButton;
        private TimePicker _TimePicker;
        /// <summary>
        /// Text shown while no time is selected; stays empty until Reload passes a value.
        /// </summary>
        private string _NullText = "";

        private TimeSpan? _SelectedTime;
        public TimeSpan? SelectedTime
        {
            get { return _SelectedTime; }
            // Setting null clears the field text but leaves an open picker where it was.
            set
            {
                _SelectedTime = value;
                UpdateSelectedTimeText();

                // _TimePicker is non-null only while a sheet is open, so this pushes the new value
                // into a visible picker.
                if (_TimePicker != null && value.HasValue)
                {
                    _TimePicker.Hour = value.Value.Hours;
                    _TimePicker.Minute = value.Value.Minutes;
                }
            }
        }

        public event EventHandler TimeSelected;

        public TimePickerView(Context context) : base(context)
        {
            Initialize();
        }

        public TimePickerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TimePickerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Shared by all three constructors; the inflated layout must contain the picker button,
        /// text layout and edit text, or the later style calls get null views.
        /// </summary>
        private void Initialize()
        {
            Inflate(Context, Resource.Layout.view_time_picker, this);

            _PickerButton = FindViewById<FixedMaterialButton>(Resource.Id.control_picker_button);
            Style.StyleButton_Invert(_PickerButton);

            _TitleTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.control_time_textinputview_title);
            _TitleEditText = FindViewById<TextInputEditText>(Resource.Id.control_time_edittext_title);

            // Post runs after the first layout pass, so Height holds the measured value instead of
            // 0 when half of it is passed to the style call.
            _TitleTextInputLayout.Post(() => { Style.StyleTextInputLayout(_TitleTextInputLayout, _TitleTextInputLayout.Height / 2); });
            _TitleEditText.Post(() => { Style.StyleTextInputEditText(_TitleEditText, _TitleEditText.Height / 2); });
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Subscribing on attach and unsubscribing on detach keeps exactly one handler across
            // repeated re-attaching.
            _PickerButton.Click += _PickerButton_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _PickerButton.Click -= _PickerButton_Click;
        }

        private void _PickerButton_Click(object sender, EventArgs e)
        {
            // Unhooks a previous sheet so its late dismiss cannot call DismissDialog and clear the
            // fields of the sheet built below.
            if (_BottomSheetDialog != null) { _BottomSheetDialog.DismissEvent -= Dialog_DismissEvent; }
            if (_DoneButton != null) { _DoneButton.Click -= _DoneButton_Click; }

            // Inflating against this view supplies layout params, but attachToRoot is false
            // because the view goes into the dialog.
            View dialogView = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.dialog_timepicker, this, false);

            _BottomSheetDialog = new BottomSheetDialog(MainApplication.Instance.CurrentActivity);
            _BottomSheetDialog.SetContentView(dialogView);
            _BottomSheetDialog.Show();
            _BottomSheetDialog.DismissEvent += Dialog_DismissEvent;

            _TimePicker = dialogView.FindViewById<TimePicker>(Resource.Id.dialog_timepicker);
            _TimePicker.SetIs24HourView(Java.Lang.Boolean.True);
            // Without a stored time the picker keeps its own starting time.
            if (_SelectedTime.HasValue)
            {
                _TimePicker.Hour = _SelectedTime.Value.Hours;
                _TimePicker.Minute = _SelectedTime.Value.Minutes;
            }

            TextView titleView = dialogView.FindViewById<TextView>(Resource.Id.dialog_timepicker_title);
            if (string.IsNullOrEmpty(_SheetTitle))
            {
                titleView.Visibility = ViewStates.Gone;
            }
            else
            {
                Style.StyleLabel_Caption(titleView);
                titleView.Text = _SheetTitle;
            }

            _DoneButton = dialogView.FindViewById<FixedMaterialButton>(Resource.Id.control_dialog_done);
            Style.StyleButton_Gradient(_DoneButton);
            _DoneButton.Click += _DoneButton_Click;
            _DoneButton.Text = Utils.Loc.GetString("misc_done");
        }

        private void _DoneButton_Click(object sender, EventArgs e)
        {
            // Seconds are always zero; a picker at 7:05 gives 07:05:00.
            _SelectedTime = new TimeSpan(_TimePicker.Hour, _TimePicker.Minute, 0);
            UpdateSelectedTimeText();

            // Raised after the text update, so listeners already see the new SelectedTime.
            TimeSelected?.Invoke(this, EventArgs.Empty);

            _BottomSheetDialog.Dismiss();
            DismissDialog();
        }

        /// <summary>
        /// Covers sheets closed by swipe, back or an outside tap, where Done never runs.
        /// </summary>
        private void Dialog_DismissEvent(object sender, EventArgs e)
        {
            DismissDialog();
        }

        private void DismissDialog()
        {
            _BottomSheetDialog.DismissEvent -= Dialog_DismissEvent;
            _DoneButton.Click -= _DoneButton_Click;

            _BottomSheetDialog = null;
            _DoneButton = null;
            _TimePicker = null;
        }

        public void Reload(string title, string sheetTitle, string timeFormat, string nullText = "")
        {
            _SheetTitle = sheetTitle;
            _TimeFormat = timeFormat;
            _NullText = nullText;

            // An empty or null title leaves the current hint in place.
            if (!string.IsNullOrEmpty(title))
            {
                _TitleEditText.Hint = title;
                _TitleTextInputLayout.Hint = title;
            }

            UpdateSelectedTimeText();
        }

        /// <summary>
        /// Cases are checked in order: no value shows the null text, a zero span always shows the
        /// literal "0:00" whatever the format, and any other value is formatted as argument 0, e.g.
        /// "{0:hh\\:mm}" with 7h30m gives "07:30". With no format set, a non-zero value leaves the
        /// text unchanged.
        /// </summary>
        private void UpdateSelectedTimeText()
        {
            if (!_SelectedTime.HasValue)
            {
                _TitleEditText.Text = _NullText;
                return;
            }

            if (_SelectedTime.Value.Ticks == 0)
            {
                _TitleEditText.Text = "0:00";
                return;
            }

            if (_TimeFormat != null)
            {
                _TitleEditText.Text = string.Format(_TimeFormat, _SelectedTime.Value);
            }
        }
    }
}
