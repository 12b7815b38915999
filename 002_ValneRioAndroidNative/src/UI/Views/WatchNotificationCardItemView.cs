/*
 * Shows one numbered slot of a watch-notification setup as a tappable card: a position number plus
 * a short label for the contact, app or call/SMS filter assigned there. Initialize inflates the
 * layout and styles the card, button and labels once; Reload is then called with each item to fill
 * the text and rebuild the card background. The button's Click is hooked only while the view is
 * attached to a window and is relayed as ItemSelected carrying the last item passed to Reload.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using Google.Android.Material.Card;

using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.AndroidNative.UI.Views
{
    public class WatchNotificationCardItemView : LinearLayout
    {
        private MaterialCardView _CardView;
        private FixedMaterialButton _Button;
        private TextView _HourTextView;
        private TextView _NameTextView;

        public event EventHandler<WatchNotificationItem> ItemSelected;

        /// <summary>
        /// Holds the item from the latest Reload and is null until Reload is first called, so a
        /// click before that raises ItemSelected with null.
        /// </summary>
        private WatchNotificationItem _Item;

        public WatchNotificationCardItemView(Context context) : base(context)
        {
            this.Initialize(null, 0);
        }

        public WatchNotificationCardItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Initialize(attrs, 0);
        }

        public WatchNotificationCardItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.Initialize(attrs, defStyle);
        }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            // Init
            Inflate(Context, Resource.Layout.CardItemWatchNotification, this);

            // Find controls
            _CardView = FindViewById<MaterialCardView>(Resource.Id.cardView);
            _CardView.SetBackgroundColor(Color.ParseColor("#131b24ff"));

            _Button = FindViewById<FixedMaterialButton>(Resource.Id.button);
            Style.StyleButton_Invert(_Button, 0, 16);

            _HourTextView = FindViewById<TextView>(Resource.Id.hourTextView);
            Style.StyleLabel(_HourTextView);

            _NameTextView = FindViewById<TextView>(Resource.Id.nameTextView);
            Style.StyleLabel(_NameTextView);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            _Button.Click += _Button_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _Button.Click -= _Button_Click;
        }

        private void _Button_Click(object sender, EventArgs e)
        {
            // Passes the stored item rather than reading the labels, so subscribers get the full
            // model of this card.
            ItemSelected?.Invoke(this, _Item);
        }

        public void Reload(WatchNotificationItem item)
        {
            _Item = item;

            // The number label and name visibility are reset at the start of every call because an
            // AddContact item below hides the name and replaces the number, and the view may be
            // reloaded with a different item later.
            _HourTextView.Text = GetHourText(item.ItemPosition);
            _HourTextView.SetTextColor(Color.Rgb(145, 161, 176));
            _NameTextView.Visibility = ViewStates.Visible;

            switch (item.ItemType)
            {
                case WatchNotificationItemType.AddContact:
                    _NameTextView.Visibility = ViewStates.Gone;
                    _HourTextView.Text = "+";
                    break;
                case WatchNotificationItemType.Contact:
                    // Builds first name plus surname initial: FirstName "Ann", Surname "Lee" gives
                    // "Ann " + "L." = "Ann L."; with no surname it is "Ann " and Trim leaves
                    // "Ann"; with no first name it is just "L.".
                    var fullName = string.IsNullOrEmpty(item.FirstName) ? string.Empty : item.FirstName + " ";
                    fullName += string.IsNullOrEmpty(item.Surname) ? string.Empty : item.Surname.Substring(0, 1) + ".";
                    _NameTextView.Text = fullName.Trim();
                    break;
                case WatchNotificationItemType.Twitter:
                    _NameTextView.Text = "Twitter";
                    break;
                case WatchNotificationItemType.Facebook:
                    _NameTextView.Text = "Facebook";
                    break;
                case WatchNotificationItemType.AllCalls:
                    // The call and SMS labels go through localized string lookup, while the social
                    // network names are fixed text.
                    _NameTextView.Text = Loc.GetString("watch_notification_card_all_calls");
                    break;
                case WatchNotificationItemType.AllSMS:
                    _NameTextView.Text = Loc.GetString("watch_notification_card_all_texts");
                    break;
            }

            {
                // A fresh rounded rectangle with a 1 dp outline is built on each Reload and set as
                // the card's background, replacing the plain color set in Initialize; the 25 dp
                // radius is converted to pixels for the current screen density.
                var innerRadius = 25.dpToPx();
                var shape = new GradientDrawable();

                shape.SetShape(ShapeType.Rectangle);
                shape.SetCornerRadius(innerRadius);
                shape.SetColor(Color.Rgb(19, 27, 36));
                shape.SetStroke(1.dpToPx(), Color.Rgb(145,161,176));

                _CardView.Background = shape;
            }
        }

        /// <summary>
        /// Maps the twelve named positions to "1" through "12"; any other value yields an empty
        /// string, leaving the number label blank.
        /// </summary>
        private string GetHourText(WatchNotificationItemPosition itemPosition)
        {
            switch (itemPosition)
            {
                case WatchNotificationItemPosition.One: return "1";
                case WatchNotificationItemPosition.Two: return "2";
                case WatchNotificationItemPosition.Three: return "3";
                case WatchNotificationItemPosition.Four: return "4";
                case WatchNotificationItemPosition.Five: return "5";
                case WatchNotificationItemPosition.Six: return "6";
                case WatchNotificationItemPosition.Seven: return "7";
                case WatchNotificationItemPosition.Eight: return "8";
                case WatchNotificationItemPosition.Nine: return "9";
                case WatchNotificationItemPosition.Ten: return "10";
                case WatchNotificationItemPosition.Eleven: return "11";
                case WatchNotificationItemPosition.Twelve: return "12";
                default: return "";
            }
        }
    }
}
