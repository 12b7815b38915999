/*
 * Shows a labelled button that displays the current choice. Tapping it opens a bottom sheet
 * holding a NumberPicker over the item titles and a Done button. Reload must run first: it
 * supplies the items minus any excludes, the function that turns an item into its display title,
 * and the labels, and it arranges the title and value labels. The sheet, picker and button are
 * rebuilt on every open and cleared when the sheet closes. Done copies the wheel position into
 * SelectedIndex, raises ItemSelected and closes the sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;

namespace ValneRio.AndroidNative.UI.Views
{
    public class PickerView : LinearLayout
    {
        private FixedMaterialButton _PickerButton;
        private TextView _PickerTitleTextView;
        private TextView _PickerValueTextView;

        public event EventHandler ItemSelected;

        /// <summary>
        /// Holds the items after excludes are removed; SelectedIndex and the wheel value are both
        /// indexes into this array.
        /// </summary>
        private object[] _Items;
        /// <summary>
        /// Wraps the caller's typed title function, casting each stored object back to T before
        /// calling it.
        /// </summary>
        private Func<object, string> _GetTitleFunc;
        private string _Title;
        private string _SheetTitle;

        // Dialog
        private BottomSheetDialog _BottomSheetDialog;
        private FixedMaterialButton _DoneButton;
        private NumberPicker _NumberPicker;

        public bool ForceAlignRight;
        /// <summary>
        /// Starts at 0, so the first item counts as selected until something changes it;
        /// SelectedItem sets -1 when no item matches.
        /// </summary>
        private int _SelectedIndex;

        public PickerView(Android.Content.Context context) : base(context)
        {
            Initialize();
        }

        public PickerView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PickerView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// The setter returns early on an unchanged value, so the label refreshes only on a real
        /// change. It never raises ItemSelected; only Done does.
        /// </summary>
        public int SelectedIndex { get { return _SelectedIndex; } set { if (_SelectedIndex == value) { return; } _SelectedIndex = value; ReloadSelectedItem(); } }
        /// <summary>
        /// The getter returns null for an index outside the array. The setter finds the first item
        /// that Equals the value: with items [A, B, C], setting B gives index 1. A null value or no
        /// match sets -1.
        /// </summary>
        public object SelectedItem { get { if (_Items != null && _SelectedIndex >= 0 && _SelectedIndex < _Items.Length) { return _Items[_SelectedIndex]; } else { return null; } } set { if (value != null) { var index = 0; foreach (var item in _Items) { if (item.Equals(value)) { SelectedIndex = index; return; } index++; } } SelectedIndex = -1; } }

        private void Initialize()
        {
            Inflate(Context, Resource.Layout.view_picker, this);

            _PickerButton = FindViewById<FixedMaterialButton>(Resource.Id.viewpicker_button);
            Style.StyleButton_Invert(_PickerButton, 0, 16);

            _PickerTitleTextView = FindViewById<TextView>(Resource.Id.viewpicker_label_title);
            _PickerTitleTextView.SetTextColor(Style.COLOR_TEXT_LIGHT);
            _PickerTitleTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 18f);

            _PickerValueTextView = FindViewById<TextView>(Resource.Id.viewpicker_label_value);
            Style.StyleLabel_Value(_PickerValueTextView);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // The handler is added on attach and removed on detach, so the pair stays balanced and
            // a view that is attached again is not subscribed twice.
            _PickerButton.Click += _PickerButton_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _PickerButton.Click -= _PickerButton_Click;
        }

        private void _PickerButton_Click(object sender, EventArgs e)
        {
            OpenDialog();
        }

        private void _DoneButton_Click(object sender, EventArgs e)
        {
            // The index is stored before ItemSelected is raised, so handlers that read
            // SelectedItem already see the new choice.
            SelectedIndex = _NumberPicker.Value;
            ItemSelected?.Invoke(this, EventArgs.Empty);
            _BottomSheetDialog.Dismiss();
            DismissDialog();
        }

        /// <summary>
        /// Handles a sheet closed without Done, such as by swiping it down or tapping outside, so
        /// its references are still cleared.
        /// </summary>
        private void Dialog_DismissEvent(object sender, EventArgs e)
        {
            DismissDialog();
        }

        public void OpenDialog()
        {
            // Handlers are removed from any previous sheet and button before they are replaced, so
            // an old sheet cannot call back into the new state.
            if (_BottomSheetDialog != null)
            {
                _BottomSheetDialog.DismissEvent -= Dialog_DismissEvent;
            }

            if (_DoneButton != null)
            {
                _DoneButton.Click -= _DoneButton_Click;
            }

            // The sheet layout takes its layout parameters from this view but is not attached to
            // it (attachToRoot is false), because the dialog owns it.
            var view = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.view_picker_sheet, this, false);
            _BottomSheetDialog = new BottomSheetDialog(MainApplication.Instance.CurrentActivity);
            _BottomSheetDialog.SetContentView(view);
            _BottomSheetDialog.Show();
            _BottomSheetDialog.DismissEvent += Dialog_DismissEvent;

            _NumberPicker = view.FindViewById<NumberPicker>(Resource.Id.viewpickersheet_numberpicker);
            // MinValue 0 and MaxValue Length - 1 map wheel values one to one onto _Items indexes;
            // for example, 3 items give the range 0 to 2. Wrapping is off, so scrolling stops at
            // the ends.
            _NumberPicker.WrapSelectorWheel = false;
            _NumberPicker.MinValue = 0;
            _NumberPicker.MaxValue = _Items.Length - 1;
            var values = _Items.Select(i => _GetTitleFunc(i)).ToArray();
            _NumberPicker.SetDisplayedValues(values);
            _NumberPicker.Value = _SelectedIndex;

            var sheetTitleTextView = view.FindViewById<TextView>(Resource.Id.viewpickersheet_label_title);
            // The sheet title is hidden entirely when no sheet title was given.
            if (string.IsNullOrEmpty(_SheetTitle)) { sheetTitleTextView.Visibility = ViewStates.Gone; } else { Style.StyleLabel_Caption(sheetTitleTextView); sheetTitleTextView.Text = _SheetTitle; }

            _DoneButton = view.FindViewById<FixedMaterialButton>(Resource.Id.viewpickersheet_donebutton);
            Style.StyleButton_Gradient(_DoneButton);
            _DoneButton.Click += _DoneButton_Click;
            _DoneButton.Text = Utils.Loc.GetString("misc_done");
        }

        /// <summary>
        /// Unsubscribes both handlers and drops the sheet, button and picker, so the next
        /// OpenDialog starts from fresh instances.
        /// </summary>
        private void DismissDialog()
        {
            _BottomSheetDialog.DismissEvent -= Dialog_DismissEvent;
            _DoneButton.Click -= _DoneButton_Click;
            _BottomSheetDialog = null;
            _DoneButton = null;
            _NumberPicker = null;
        }

        private void ReloadSelectedItem()
        {
            // The value label shows the selected item's title through the wrapped title function.
            var selectedItem = SelectedItem;
            _PickerValueTextView.Text = selectedItem != null ? _GetTitleFunc(selectedItem) : string.Empty;
        }

        /// <summary>
        /// Excludes are matched with default equality, and List.Remove takes out only the first
        /// occurrence of each. For example, items [A, B, A] with excludes [A] leave [B, A].
        /// </summary>
        public void Reload<T>(string title, string sheetTitle, T[] items, Func<T, string> getTitleFunc, T[] excludes)
        {
            _SheetTitle = sheetTitle;
            _GetTitleFunc = (arg) => { return getTitleFunc((T)arg); };

            if (excludes != null && excludes.Any())
            {
                var itemsCopy = items.ToList();
                foreach (var exclude in excludes)
                {
                    if (itemsCopy.Contains(exclude))
                    {
                        itemsCopy.Remove(exclude);
                    }
                }
                // OfType copies the items into an object array, and it skips null items along the
                // way.
                this._Items = itemsCopy.OfType<object>().ToArray();
            }
            else
            {
                this._Items = items.OfType<object>().ToArray();
            }

            LayoutParams layoutParams = null;
            // Without a title, the title label is hidden and the value fills the row, aligned
            // right or left depending on ForceAlignRight. With a title, the value is right-aligned
            // beside it.
            if (string.IsNullOrEmpty(title))
            {
                _PickerTitleTextView.Visibility = ViewStates.Gone;
                layoutParams = new LayoutParams(LayoutParams.MatchParent, _PickerValueTextView.LayoutParameters.Height);
                if (ForceAlignRight)
                {
                    _PickerValueTextView.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
                }
                else
                {
                    _PickerValueTextView.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                }
            }
            else
            {
                _PickerTitleTextView.Visibility = ViewStates.Visible;
                Style.StyleLabel_Caption(_PickerTitleTextView);
                layoutParams = new LayoutParams(LayoutParams.MatchParent, _PickerValueTextView.LayoutParameters.Height);
                _PickerValueTextView.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
            }

            // Weight 1 lets the value label take the row's remaining width while keeping its
            // existing height.
            layoutParams.Weight = 1f;
            _PickerValueTextView.LayoutParameters = layoutParams;

            _PickerTitleTextView.Text = title;
            ReloadSelectedItem();
        }

    }
}
