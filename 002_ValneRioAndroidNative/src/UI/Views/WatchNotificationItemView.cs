/*
 * Shows one notification entry as a rounded card holding either an icon or a player's initials,
 * chosen by the entry's type, and reports the entry when its button is clicked. Initialize
 * inflates the layout and styles the button and label once. Reload rebuilds the card's look from
 * scratch for each item; until it is called, a click passes null.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Button;
using Google.Android.Material.Card;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.AndroidNative.UI.Views
{
    public class WatchNotificationItemView : FrameLayout
    {
        public WatchNotificationItemView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public WatchNotificationItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public WatchNotificationItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        MaterialCardView _CardView;
        FixedMaterialButton _Button;
        ImageView _ImageView;
        TextView _TextView;

        //events
        public event EventHandler<WatchNotificationItem> ItemSelected;

        #region Initialize

        /// <summary>
        /// Entry shown by the last Reload; the click handler passes it on unchanged.
        /// </summary>
        WatchNotificationItem _Item;

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            Inflate(Context, Resource.Layout.layout_view_notification_item, this);

            _CardView = FindViewById<MaterialCardView>(Resource.Id.l_item_notification);
            _ImageView = FindViewById<ImageView>(Resource.Id.iv_item_notification);
            _Button = FindViewById<FixedMaterialButton>(Resource.Id.btn_item_notification);
            Style.StyleButton_Invert(_Button);

            _TextView = FindViewById<TextView>(Resource.Id.tv_item_notification);
            Style.StyleLabel(_TextView);
            _TextView.SetTextColor(Color.Rgb(145, 161, 176));
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Added on attach and removed on detach so re-attaching does not register the handler
            // twice.
            _Button.Click += _Button_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _Button.Click -= _Button_Click;
        }

        private void _Button_Click(object sender, EventArgs e)
        {
            ItemSelected?.Invoke(this, _Item);
        }

        #endregion

        #region Public Methods

        public void Reload(WatchNotificationItem item)
        {
            _Item = item;

            // Each call first hides both views and restores neutral colours and elevation, so
            // nothing from a previously shown entry carries over when the view is reused; types
            // outside the switch end up with neither icon nor text.
            _ImageView.Visibility = ViewStates.Gone;
            _ImageView.SetColorFilter(Color.Rgb(145, 161, 176));

            _TextView.Visibility = ViewStates.Gone;
            _TextView.SetTextColor(Color.Rgb(145, 161, 176));

            _CardView.CardElevation = Extensions.dpToPx(4);

            switch (item.ItemType)
            {
                case WatchNotificationItemType.Grid:
                    // Grid entries lie flat and use a darker tint than the other icons.
                    _CardView.CardElevation = 0;
                    _ImageView.SetImageResource(Resource.Drawable.watch_grid);
                    _ImageView.Visibility = ViewStates.Visible;
                    _ImageView.SetColorFilter(Color.Rgb(48, 68, 88));
                    break;
                case WatchNotificationItemType.Player:
                    _TextView.Visibility = ViewStates.Visible;

                    // Initials are the first letter of each name joined by a space; e.g. a first
                    // name starting with J and a surname starting with K give "J K". With an empty
                    // surname, Trim removes the trailing space, leaving "J".
                    string text = string.IsNullOrEmpty(item.FirstName)
                           ? string.Empty
                           : item.FirstName.Substring(0, 1) + " ";

                    text += string.IsNullOrEmpty(item.Surname)
                        ? string.Empty
                        : item.Surname.Substring(0, 1);

                    _TextView.Text = text.Trim();
                    break;
                case WatchNotificationItemType.Carry:
                    _ImageView.SetImageResource(Resource.Drawable.watch_drive_ped);
                    _ImageView.Visibility = ViewStates.Visible;
                    break;
                case WatchNotificationItemType.Shot:
                    _ImageView.SetImageResource(Resource.Drawable.watch_hit);
                    _ImageView.Visibility = ViewStates.Visible;
                    break;
                case WatchNotificationItemType.Discipline:
                    _ImageView.SetImageResource(Resource.Drawable.watch_card);
                    _ImageView.Visibility = ViewStates.Visible;
                    break;
                case WatchNotificationItemType.FitnessTest:
                    _ImageView.SetImageResource(Resource.Drawable.watch_fitness_test);
                    _ImageView.Visibility = ViewStates.Visible;
                    break;
            }

            // Selection overrides whichever tint the type set, for both icon and text.
            if (item.Selected == true)
            {
                _ImageView.SetColorFilter(Color.Rgb(3, 188, 152));
                _TextView.SetTextColor(Color.Rgb(3, 188, 152));
            }

            // A fresh drawable with 25dp corners replaces the card background on every call.
            var radius = Extensions.dpToPx(25);
            GradientDrawable shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            shape.SetCornerRadius(radius);

            if (item.ItemType == WatchNotificationItemType.Grid)
            {
                shape.SetColor(Color.Rgb(24, 34, 44));
                // The grid outline is dashed, 8dp dashes with 8dp gaps, on a darker fill; every
                // other type gets a solid 1dp outline.
                shape.SetStroke(Extensions.dpToPx(1), Color.Rgb(48, 68, 88), Extensions.dpToPx(8), Extensions.dpToPx(8));
            }
            else
            {
                shape.SetColor(Color.Rgb(19, 27, 36));
                shape.SetStroke(Extensions.dpToPx(1), Color.Rgb(145, 161, 176));
            }

            _CardView.Background = shape;
        }

        #endregion
    }
}
