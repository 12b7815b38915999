/*
 * Lists device contacts with the shared base adapter behaviour. Each row shows the contact through
 * a DeviceContactView, and its checkbox is visible only when the contact's Id is a key in
 * SelectedDeviceContact. Callers update that dictionary and rebind the rows to change which checks
 * appear.
 */
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content.Res;
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Content;
using ValneRio.AndroidNative.Utils;
using AndroidSwipeLayout;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative.Adapters
{
    public class DeviceContactSelectorListAdapter : BaseRecyclerViewAdapter<DeviceContact>
    {
        /// <summary>
        /// Keyed by DeviceContact.Id; only key presence is read when binding.
        /// </summary>
        public Dictionary<string, DeviceContact> SelectedDeviceContact = new Dictionary<string, DeviceContact>();

        public DeviceContactSelectorListAdapter() : base()
        {
        }

        protected DeviceContactSelectorListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override string GetEmptyCellText()
        {
            // Shown in the empty placeholder cell when the item list is empty.
            return Loc.GetString("device_contact_selector_no_data");
        }

        protected override int GetItemAxmlResourceId(int viewType) => Resource.Layout.device_contact_item;

        protected override void OnBindView(DeviceContact item, View rootView, int position)
        {
            try
            {
                rootView.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);

                var deviceContactView = rootView.FindViewById<DeviceContactView>(Resource.Id.deviceContactView);
                deviceContactView.Reload(item);
                deviceContactView.SetCheckBoxVisibility(SelectedDeviceContact.ContainsKey(item.Id) ? ViewStates.Visible : ViewStates.Gone);

                var swipeView = rootView.FindViewById<SwipeLayout>(Resource.Id.swipe);
                // Swiping is turned off for every contact row, so the row layout acts only as a
                // click target.
                swipeView.SwipeEnabled = false;
            }
            catch (Exception e)
            {
                // Binding errors are logged and leave the row partly bound, without stopping the
                // rest of the list.
                LogService.Instance.LogWrite("OnBindView: " + e.ToString());
            }
        }
    }
}
