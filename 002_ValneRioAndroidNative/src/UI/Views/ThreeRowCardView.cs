/*
 * Shows a card with three text rows: a title, a main value and a difference line whose colour
 * follows a CardDifferenceType. Initialize inflates the layout, finds and styles the three labels
 * and sets the card background colour. Reload then fills all three rows in one call. The main
 * value is shown as a spannable string so that only its leading number is enlarged.
 * GetTitleTextView and GetCardView expose the inner views so callers can change them after
 * construction.
 */
using System;
using AndroidX.CardView.Widget;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Newtonsoft.Json;
using static Android.Views.ViewGroup;
using Android.Views;
using ValneRio.AndroidNative.Utils;
using Android.Text.Style;
using Android.Text;
using Microcharts.Droid;
using Microcharts;
using SkiaSharp;
using SkiaSharp.Views.Android;
using AndroidX.CoordinatorLayout.Widget;
using Android.Animation;
using static AndroidX.CoordinatorLayout.Widget.CoordinatorLayout;
using AndroidX.RecyclerView.Widget;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;
using AndroidX.Fragment.App;
using Google.Android.Material.Snackbar;
using ValneRio.AndroidNative.UI.Fragments;
using AndroidX.SwipeRefreshLayout.Widget;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Commands;


namespace ValneRio.AndroidNative.UI.Views
{
    public class ThreeRowCardView : LinearLayout
    {
        #region Properties

        private TextView _TitleTextView;
        private TextView _ValueTextView;
        private TextView _ValueDifferenceTextView;
        private CardView _CardView;

        #endregion

        #region Constructors

        public ThreeRowCardView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public ThreeRowCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public ThreeRowCardView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }


        #endregion

        #region NonPublicMethods

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            var rootView = View.Inflate(Context, Resource.Layout.view_three_row_card, this);

            // The styled attributes are obtained and recycled at once, and no value is read from
            // them.
            TypedArray arr = Context.ObtainStyledAttributes(attributeSet, Resource.Styleable.HeaderView, defStyle, 0);
            arr.Recycle();

            _TitleTextView = FindViewById<TextView>(Resource.Id.viewSleepCard_titleTextView);
            Style.StyleLabel_CardTitle(_TitleTextView);

            _ValueTextView = FindViewById<TextView>(Resource.Id.viewThreeRow_valueTextView);
            Style.StyleLabel_CardValue(_ValueTextView);

            _ValueDifferenceTextView = FindViewById<TextView>(Resource.Id.viewThreeRow_valueDifferenceTextView);
            Style.StyleLabel_CardValueDifference(_ValueDifferenceTextView);

            _CardView = rootView.FindViewById<CardView>(Resource.Id.viewSleepCard_cardView);
            _CardView.CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// Returns the same TextView that Reload writes into. Text a caller sets here is replaced
        /// on the next Reload.
        /// </summary>
        public TextView GetTitleTextView()
        {
            return _TitleTextView;
        }

        public CardView GetCardView()
        {
            return _CardView;
        }

        /// <summary>
        /// The value must not be null, because IndexOf is called on it directly. The difference
        /// colour is chosen from the four listed types, and any other value keeps the last colour
        /// set.
        /// </summary>
        public void Reload(string title, string value, string difference, CardDifferenceType cardDifferenceType)
        {
            SpannableString spanText = new SpannableString(value);
            // The first space splits the number from its unit. For example, in "7.5 km" the index
            // is 3, so only "7.5" is enlarged.
            int separatorIndex = value.IndexOf(" ");

            if (separatorIndex == -1)
            {
                // A value with no space is enlarged in full. An empty string gives a span from 0
                // to 0, so nothing is enlarged.
                separatorIndex = value.Length;
            }

            // The size is 24 scaled pixels, because the second argument marks the value as
            // density-independent. Text after the separator keeps the size set by
            // StyleLabel_CardValue.
            spanText.SetSpan(new AbsoluteSizeSpan(24, true), 0, separatorIndex, SpanTypes.InclusiveInclusive);

            _TitleTextView.Text = title;
            // BufferType.Spannable keeps the size span in the text the TextView holds.
            _ValueTextView.SetText(spanText, TextView.BufferType.Spannable);
            _ValueDifferenceTextView.Text = difference;

            switch (cardDifferenceType)
            {
                case CardDifferenceType.None:
                    {
                        _ValueDifferenceTextView.SetTextColor(Style.COLOR_TEXT_LIGHT);
                        break;
                    }
                case CardDifferenceType.Neutral:
                    {
                        _ValueDifferenceTextView.SetTextColor(Style.COLOR_TEXT_NORMAL);
                        break;
                    }
                case CardDifferenceType.Positive:
                    {
                        _ValueDifferenceTextView.SetTextColor(Style.COLOR_TEXT_POSITIVE);
                        break;
                    }
                case CardDifferenceType.Negative:
                    {
                        _ValueDifferenceTextView.SetTextColor(Style.COLOR_TEXT_NEGATIVE);
                        break;
                    }
                default:
                    break;
            }
        }

        #endregion
    }
}
