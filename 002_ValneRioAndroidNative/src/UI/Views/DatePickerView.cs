/*
 * Shows a text field with a picker button. Tapping the button opens a bottom sheet holding a
 * DatePicker and a done button. Confirming copies the picker's date into the selected date,
 * rewrites the field text and raises DateSelected. Reload sets the field hint, the sheet title,
 * the format string and the empty-value text. The sheet's dialog, done button and picker are
 * referenced only while a sheet is open, and DismissDialog unhooks and clears all three.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using Google.Android.Material.TextField;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Views
{
    public class DatePickerView : LinearLayout
    {
        #region Members

        FixedMaterialButton _PickerButton;
        TextInputLayout _TitleTextInputLayout;
        TextInputEditText _TitleEditText;

        string _Title;
        string _SheetTitle;

        string _DateFormat;

        BottomSheetDialog _BottomSheetDialog;
        FixedMaterialButton _DoneButton;
        DatePicker _DatePicker;

        /// <summary>
        /// Null means no date; the field then shows _NullText, which stays empty until Reload sets
        /// it.
        /// </summary>
        DateTime? _SelectedDate;

        string _NullText = "";

        #endregion

        #region Constructors

        public DatePickerView(Context context) : base(context)
        {
            Initialize();
        }

        public DatePickerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DatePickerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        #region Properties

        public event EventHandler DateSelected;

        public DateTime? SelectedDate
        {
            get { return _SelectedDate; }
            // The field text is rewritten at once. The picker is synced only while a sheet is open
            // and the value is non-null, so assigning null leaves an open picker on its old date.
            set
            {
                _SelectedDate = value;

                UpdateSelectedDateText();

                if (_DatePicker != null && value.HasValue)
                {
                    _DatePicker.DateTime = value.Value;
                }
            }
        }

        #endregion

        #region Custom

        void Initialize()
        {
            View view = Inflate(Context, Resource.Layout.DatePickerView, this);

            _PickerButton = FindViewById<FixedMaterialButton>(Resource.Id.pickerButton);
            Style.StyleButton_Invert(_PickerButton, 0, 16);

            _TitleTextInputLayout = FindViewById<TextInputLayout>(Resource.Id.titleTextInputLayout);
            _TitleEditText = FindViewById<TextInputEditText>(Resource.Id.titleEditText);
            // Posted so the styling runs after layout, when Height has its measured value rather
            // than 0. Half that height is passed to the style helper.
            _TitleTextInputLayout.Post(() =>
            {
                Style.StyleTextInputLayout(_TitleTextInputLayout, _TitleTextInputLayout.Height / 2);
            });
            _TitleEditText.Post(() =>
            {
                Style.StyleTextInputEditText(_TitleEditText, _TitleEditText.Height / 2);
            });
        }

        /// <summary>
        /// Hooking the click here and unhooking it on detach keeps a single handler per attach, so
        /// reattaching the view does not open two sheets per tap.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            _PickerButton.Click += _PickerButton_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _PickerButton.Click -= _PickerButton_Click;
        }

        /// <summary>
        /// Handlers still attached to an earlier sheet are removed first, so a new sheet never
        /// gains a second subscription. The layout is inflated with this view as parent only for
        /// layout parameters (attach false), and the dialog is built on the application's current
        /// activity.
        /// </summary>
        void _PickerButton_Click(object sender, EventArgs e)
        {
            if (_BottomSheetDialog != null)
            {
                _BottomSheetDialog.DismissEvent -= Dialog_DismissEvent;
            }

            if (_DoneButton != null)
            {
                _DoneButton.Click -= _DoneButton_Click;
            }

            View view = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.DatePickerSheetView, this, false);
            _BottomSheetDialog = new BottomSheetDialog(MainApplication.Instance.CurrentActivity);
            _BottomSheetDialog.SetContentView(view);
            _BottomSheetDialog.Show();
            _BottomSheetDialog.DismissEvent += Dialog_DismissEvent;

            _DatePicker = view.FindViewById<DatePicker>(Resource.Id.datePicker);
            // With no selected date the picker keeps its own initial date.
            if (_SelectedDate.HasValue)
            {
                _DatePicker.DateTime = _SelectedDate.Value;
            }

            var titleTextView = view.FindViewById<TextView>(Resource.Id.dialogTitleTextView);
            if (String.IsNullOrEmpty(_SheetTitle))
            {
                titleTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                Style.StyleLabel_Caption(titleTextView);
                titleTextView.Text = _SheetTitle;
            }

            _DoneButton = view.FindViewById<FixedMaterialButton>(Resource.Id.doneButton);
            Style.StyleButton_Gradient(_DoneButton);
            _DoneButton.Click += _DoneButton_Click;
            _DoneButton.Text = Loc.GetString("misc_done");
        }

        /// <summary>
        /// The event fires after the field text is updated, so listeners reading SelectedDate see
        /// the new value. DismissDialog then drops the sheet references, so the next tap builds a
        /// new sheet.
        /// </summary>
        void _DoneButton_Click(object sender, EventArgs e)
        {
            _SelectedDate = _DatePicker.DateTime;
            UpdateSelectedDateText();

            DateSelected?.Invoke(this, EventArgs.Empty);

            _BottomSheetDialog.Dismiss();

            DismissDialog();
        }

        void Dialog_DismissEvent(object sender, EventArgs e)
        {
            DismissDialog();
        }

        /// <summary>
        /// Afterwards no dialog, done button or picker is referenced. The SelectedDate setter
        /// relies on _DatePicker being null to skip syncing once the sheet is gone.
        /// </summary>
        void DismissDialog()
        {
            _BottomSheetDialog.DismissEvent -= Dialog_DismissEvent;
            _DoneButton.Click -= _DoneButton_Click;
            _BottomSheetDialog = null;
            _DoneButton = null;
            _DatePicker = null;
        }

        /// <summary>
        /// An empty or null title keeps the existing hints. The other three values are always
        /// replaced, and the field text is recomputed with them.
        /// </summary>
        public void Reload(string title, string sheetTitle, string dateFormat, string nullText = "")
        {
            _SheetTitle = sheetTitle;
            _DateFormat = dateFormat;
            _NullText = nullText;

            if (!String.IsNullOrEmpty(title))
            {
                _TitleEditText.Hint = title;
                _TitleTextInputLayout.Hint = title;
            }

            UpdateSelectedDateText();
        }

        void UpdateSelectedDateText()
        {
            if (!_SelectedDate.HasValue)
            {
                _TitleEditText.Text = _NullText;
                return;
            }

            // The format is a composite string given to String.Format with the date as argument 0,
            // such as "{0:dd.MM.yyyy}". With no format, a non-null date leaves the current text
            // unchanged.
            if (_DateFormat != null)
            {
                _TitleEditText.Text = String.Format(_DateFormat, _SelectedDate);
            }

        }

        #endregion
    }
}
