/*
 * Binds discovered device cards to the base adapter. Each card shows the device name, a shortened
 * form of DeviceId and, for SC1 and SC2 devices, a chevron icon. Card and text colours come from
 * the shared Style values.
 */
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content.Res;
using System;
using Android.Runtime;
using Android.Content;
using ValneRio.AndroidNative.Objects;
using AndroidX.CardView.Widget;

namespace ValneRio.AndroidNative.Adapters
{
    public class NewDevicePairingListAdapter : BaseRecyclerViewAdapter<DeviceItem>
    {
        public NewDevicePairingListAdapter() : base()
        {
        }

        protected NewDevicePairingListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override int GetItemAxmlResourceId(int viewType) => Resource.Layout.new_device_card;

        protected override void OnBindView(DeviceItem item, View rootView, int position)
        {
            try
            {
                rootView.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);

                TextView tempTextView;

                tempTextView = rootView.FindViewById<TextView>(Resource.Id.tvName);
                tempTextView.SetText(item.DeviceName, TextView.BufferType.Normal);
                tempTextView.SetTextColor(Style.COLOR_CARD_TEXT_TITLE);
                tempTextView.Dispose();

                tempTextView = rootView.FindViewById<TextView>(Resource.Id.tvMACaddress);
                var rawMac = item.DeviceId;
                // Removes the fixed prefix from DeviceId and keeps the remaining text; a null
                // DeviceId stays null.
                var shortMac = rawMac?.Replace("00000000-0000-0000-0000-", "");
                tempTextView.SetText(shortMac, TextView.BufferType.Normal);
                tempTextView.SetTextColor(Style.COLOR_TEXT_NORMAL);
                tempTextView.Dispose();

                var tempImageView = rootView.FindViewById<ImageView>(Resource.Id.ivIcon);
                // Only SC1 and SC2 set an image here; for other device types the image view is
                // left as it is.
                switch (item.DeviceType)
                {
                    case DeviceType.SC1:
                        tempImageView.SetImageResource(Resource.Drawable.ic_chevron_right_24px);
                        break;
                    case DeviceType.SC2:
                        tempImageView.SetImageResource(Resource.Drawable.ic_chevron_right_24px);
                        break;
                }
                tempImageView.Dispose();

                var cardView = rootView.FindViewById<CardView>(Resource.Id.card_view);
                cardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
            }
            catch (Exception) { }
        }

        protected override void OnItemSelected(DeviceItem item, View rootView)
        {
            base.OnItemSelected(item, rootView);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
