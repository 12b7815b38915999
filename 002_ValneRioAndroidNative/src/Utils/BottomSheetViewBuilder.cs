/*
 * Shows a single-choice list in a Material bottom sheet, with one button per item plus a cancel
 * button, and reports the chosen item's index to a callback. The single instance keeps only one
 * dialog, cancel button and set of item buttons at a time. Show unhooks the previous dialog's
 * handlers before it builds a new one. Choosing an item, pressing cancel or dismissing the sheet
 * all end in DismissDialog, which unhooks every handler and clears the dialog and cancel-button
 * fields.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using ValneRio.AndroidNative.UI;
using ValneRio.AndroidNative.UI.Views;
using System;
using System.Collections.Generic;
using System.Text;

namespace ValneRio.AndroidNative.Utils
{
    public class BottomSheetViewBuilder
    {
        #region Singleton

        private BottomSheetViewBuilder()
        {
            Initialize();
        }

        public static BottomSheetViewBuilder Instance { get { return NestedSingleton.singleton; } }

        private class NestedSingleton
        {
            static NestedSingleton()
            {
            }

            internal static readonly BottomSheetViewBuilder singleton = new BottomSheetViewBuilder();
        }

        #endregion

        #region Declarations

        private BottomSheetDialog _BottomSheetDialog;
        private string[] _Items;
        private string _Title;
        private FixedMaterialButton _DoneButton;
        private LinearLayout _ContentLinearLayout;
        private Action<int> _ItemSelectedAction;

        /// <summary>
        /// Item buttons of the current sheet, kept so their Click handlers can be removed later.
        /// </summary>
        List<FixedMaterialButton> _Buttons = new List<FixedMaterialButton>();

        #endregion

        #region Initializations

        private void Initialize()
        {

        }

        #endregion

        #region Public Methods

        public void Show(string title, string[] items, Context context, ViewGroup viewGroup, Action<int> itemSelectedAction)
        {
            _ItemSelectedAction = itemSelectedAction;
            _Title = title;

            // The previous dialog is only unhooked, not dismissed, so closing it later cannot
            // reset the new sheet's state.
            if (_BottomSheetDialog != null)
            {
                _BottomSheetDialog.DismissEvent -= Dialog_DismissEvent;
            }

            if (_DoneButton != null)
            {
                _DoneButton.Click -= _DoneButton_Click;
            }

            var contentView = LayoutInflater.FromContext(context).Inflate(Resource.Layout.bottom_sheet_list_view, viewGroup, false);

            // The dialog attaches to MainApplication's current activity, while the passed context
            // is used only to inflate the layout and create the buttons.
            _BottomSheetDialog = new BottomSheetDialog(MainApplication.Instance.CurrentActivity);
            _BottomSheetDialog.SetContentView(contentView);
            _BottomSheetDialog.Show();
            _BottomSheetDialog.DismissEvent += Dialog_DismissEvent;

            var titleLabel = contentView.FindViewById<TextView>(Resource.Id.titleLabel);
            if (string.IsNullOrEmpty(_Title))
            {
                titleLabel.Visibility = ViewStates.Gone;
            }
            else
            {
                Style.StyleLabel_Caption(titleLabel);
                titleLabel.Text = _Title;
            }

            _DoneButton = contentView.FindViewById<FixedMaterialButton>(Resource.Id.doneButton);
            var doneButton = _DoneButton;
            Style.StyleButton_Gradient(doneButton);
            _DoneButton.Click += _DoneButton_Click;
            // Labeled with the "misc_cancel" string, this button closes the sheet without calling
            // the callback.
            _DoneButton.Text = Loc.GetString("misc_cancel");

            _ContentLinearLayout = contentView.FindViewById<LinearLayout>(Resource.Id.contentLinearLayout);
            var index = 0;

            // Drops the handlers of buttons from an earlier sheet before the new ones are added.
            CleanupButtons();
            foreach (var item in items)
            {
                var button = new FixedMaterialButton(context, null, Resource.Attribute.fixedMaterialButtonStyle);
                Style.StyleButton_Invert(button, 0, 16);
                button.Text = item;
                // Tag stores the item's position, so the third item gets 2, which Button_Click
                // reads back with an int conversion.
                button.Tag = index;
                // Each button fills the width and is 44 dp tall.
                _ContentLinearLayout.AddView(button, new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent, Extensions.dpToPx(44)));
                button.Gravity = GravityFlags.Center;
                button.Click += Button_Click;
                _Buttons.Add(button);

                index++;
            }
        }

        private void CleanupButtons()
        {
            foreach (var button in _Buttons)
            {
                button.Click -= Button_Click;
            }

            _Buttons.Clear();
        }

        #endregion

        #region Private Methods

        private void DismissDialog()
        {
            _BottomSheetDialog.DismissEvent -= Dialog_DismissEvent;
            _DoneButton.Click -= _DoneButton_Click;
            CleanupButtons();
            _BottomSheetDialog = null;
            _DoneButton = null;
        }

        #endregion

        #region Event Handling

        private void Button_Click(object sender, EventArgs e)
        {
            // The callback runs before the sheet closes.
            _ItemSelectedAction?.Invoke((int)((FixedMaterialButton)sender).Tag);
            _BottomSheetDialog.Dismiss();
            // DismissDialog runs right after Dismiss and removes the DismissEvent handler, so the
            // dismiss notification does not run DismissDialog a second time on fields that are
            // already cleared.
            DismissDialog();
        }

        private void _DoneButton_Click(object sender, EventArgs e)
        {
            _BottomSheetDialog.Dismiss();
            DismissDialog();
        }

        private void Dialog_DismissEvent(object sender, EventArgs e)
        {
            // Covers a sheet closed any other way, where no button handler ran.
            DismissDialog();
        }

        #endregion
    }
}
