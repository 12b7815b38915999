/*
 * Shows one device as a card page with its name, a shortened identifier and a picture picked by
 * device type. A click on the card hands the device back through the callback given to the
 * constructor. OnCreateView inflates the layout and OnViewCreated then binds the views. Without an
 * item, only the page background is set.
 */
using System;
using ValneRio.AndroidNative.Helpers;
using ValneRio.AndroidNative.Objects;

using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace ValneRio.AndroidNative.UI.Fragments
{
    public class DeviceFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Receives _Item when the card is clicked; it may be null, and then a click does nothing.
        /// </summary>
        private Action<DeviceItem> _ActionSelected;
        private DeviceItem _Item;
        private Google.Android.Material.Card.MaterialCardView _CardView;
        private ImageView _ImageView;
        private ImageView _ArrowImageView;

        /// <summary>
        /// Leaves _Item null, so OnViewCreated stops right after colouring the background.
        /// </summary>
        public DeviceFragment()
        {

        }
        public DeviceFragment( DeviceItem item, Action<DeviceItem> selected )
        {
            _Item = item;
            _ActionSelected = selected;

        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            view.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);
            
            if(_Item == null )
            {
                return;
            }

            var TitleTextView = view.FindViewById<TextView>(Resource.Id.View_Fragment_Device_TitleTextView);
            TitleTextView.SetText(_Item.DeviceName, TextView.BufferType.Normal);
            // The title is drawn in fully opaque white.
            TitleTextView.SetTextColor(Color.Argb(255, 255, 255, 255));
            TitleTextView.Dispose();

            var DescriptionTextView = view.FindViewById<TextView>(Resource.Id.View_Fragment_Device_DescriptionTextView);
            // Replace removes that fixed prefix wherever it occurs and keeps the rest, so
            // "00000000-0000-0000-0000-1A2B" shows as "1A2B"; a null id stays null.
            var DeviceId = _Item.DeviceId != null ? _Item.DeviceId.Replace("00000000-0000-0000-0000-", "") : _Item.DeviceId;
            DescriptionTextView.SetText(DeviceId, TextView.BufferType.Normal);
            // An alpha of 127 out of 255 draws the description in roughly half-transparent white,
            // below the opaque title.
            DescriptionTextView.SetTextColor(Color.Argb(127, 255, 255, 255));
            DescriptionTextView.Dispose();

            var ImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_Device_ImageView);
            // SC1 and SC2 both get the same wired picture; any other type keeps whatever image the
            // layout defines.
            switch(_Item.DeviceType)
            {
                case DeviceType.SC1:
                    ImageView.SetImageResource(Resource.Drawable.picto_rensavel_wired_L);
                    break;

                case DeviceType.SC2:
                    ImageView.SetImageResource(Resource.Drawable.picto_rensavel_wired_L);
                    break;
            }
            ImageView.Dispose();

            var CrownCardView = view.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.View_Fragment_Device_CardView);
            CrownCardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
            // The click is subscribed each time the view is created, so a new view gets its own
            // single subscription.
            CrownCardView.Click += CardView_Click;

            Reload();
        }

        private void CardView_Click(object sender, EventArgs e)
        {
            // The null-conditional call lets a card built without a callback ignore clicks.
            _ActionSelected?.Invoke(_Item);
        }
        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            return inflater.Inflate(Resource.Layout.View_Fragment_Device, container, attachToRoot: false);

        }
        public void Reload()
        {
        }
    }
}
