/*
 * Binds menu rows to the base adapter: a title, an optional icon, a hidden badge and an accessory
 * icon. Disabled items use a darker gray title, and an item with icon 0 clears the image.
 * Selection and click handling come unchanged from the base adapter.
 */
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content.Res;
using System;
using Android.Runtime;
using Android.Content;
using AndroidSwipeLayout;

namespace ValneRio.AndroidNative.Adapters
{
    public class MenuListAdapter : BaseRecyclerViewAdapter<MenuItem>
    {
        public MenuListAdapter() : base()
        {
        }

        protected MenuListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override int GetItemAxmlResourceId(int viewType) => Resource.Layout.menu_item;

        protected override void OnBindView(MenuItem item, View rootView, int position)
        {
            try
            {
                rootView.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);
                TextView tempTextView;

                tempTextView = rootView.FindViewById<TextView>(Resource.Id.tvItem);
                // A disabled item is only recoloured here; it can still be clicked and selected.
                tempTextView.SetText(item.Title, TextView.BufferType.Normal);
                if (item.Disabled)
                {
                    tempTextView.SetTextColor(Style.COLOR_GRAY_DARK);
                }
                else
                {
                    tempTextView.SetTextColor(Style.COLOR_TEXT_NORMAL);
                }
                // Dispose releases only the .NET wrapper for the found view; the view stays in the
                // row layout.
                tempTextView.Dispose();

                var tempImageView = rootView.FindViewById<ImageView>(Resource.Id.ivIcon);
                // An Icon of 0 means no icon, so the image is cleared rather than left showing the
                // icon from a recycled row.
                if (item.Icon != 0)
                {
                    tempImageView.SetImageResource(item.Icon);
                }
                else
                {
                    tempImageView.SetImageBitmap(null);
                }
                tempImageView.ImageTintList = ColorStateList.ValueOf(Style.COLOR_TEXT_NORMAL);
                tempImageView.Dispose();

                var tempView = rootView.FindViewById<View>(Resource.Id.badge);
                // The badge is hidden on every bind, so its colour and style take effect only if
                // other code makes it visible.
                tempView.Visibility = ViewStates.Gone;
                tempView.SetBackgroundColor(Style.COLOR_GREEN);
                Style.StyleBadge(tempView);

                var accImageView = rootView.FindViewById<ImageView>(Resource.Id.ivAccessory);
                accImageView.ImageTintList = ColorStateList.ValueOf(Style.COLOR_TEXT_NORMAL);
            }
            catch (Exception) { }
        }

        protected override void OnItemSelected(MenuItem item, View rootView)
        {
            base.OnItemSelected(item, rootView);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
