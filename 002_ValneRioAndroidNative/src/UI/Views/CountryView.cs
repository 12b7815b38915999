/*
 * Shows a country's name as one row of a selection list. Initialize inflates the row and styles
 * its single label once, and Reload then puts the given country's name on it.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using WLib;
using WLib.WLibAndroid;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.AndroidNative.UI.Views
{
    public class CountryView: LinearLayout
    {
        TextView _NameTextView;

        Country _Country = null;

        public CountryView(Context context) : base(context)
        {
            Initialize();
        }

        public CountryView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CountryView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Must run before Reload, which writes to the label found here.
        /// </summary>
        private void Initialize()
        {
            Inflate(Context, Resource.Layout.row_country, this);

            _NameTextView = FindViewById<TextView>(Resource.Id.nameTextView);
            // Long names are cut at the end with an ellipsis, not wrapped.
            _NameTextView.Ellipsize = TextUtils.TruncateAt.End;
            Style.StyleLabel(_NameTextView);
            _NameTextView.Typeface = Style.BoldFont;
            _NameTextView.SetTextColor(Style.COLOR_CARD_TEXT_TITLE);
            _NameTextView.SetTextSize(ComplexUnitType.Sp, 12f);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// A null country throws here, because there is no guard; the country is kept along with
        /// its name on the label.
        /// </summary>
        public void Reload(Country country)
        {
            _Country = country;

            _NameTextView.Text = country.Name;
        }
    }
}
