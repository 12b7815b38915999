/*
 * Shows a title above an optional separator line, with three preset looks that set the background,
 * the title colour and font, and the title height. Every constructor inflates the layout and runs
 * Initialize. Initialize reads the title text and style from XML attributes, then applies the
 * style through SetStyle. Changing HeaderStyle reapplies the look at once. SetStyle hides the
 * separator in every style, so ShowBottomSeparator must be set after any style change for the line
 * to stay visible.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Views
{
	public class HeaderView : LinearLayout
	{
		// Private Properties

		private View _SeparatorView;

		public TextView TitleTextView;

		// Public Properties

		public const int LARGE_SIZE = 48;

		public const int SMALL_BOLD_SIZE = 18;

		public const int SMALL_SIZE = 30;

        private string _Title;

		public string Title { 
			get {
				return _Title;
			}
			set {
				_Title = value;
				
				// Before Initialize has found the text view, the value is only stored; Initialize
				// copies it over if it is non-empty.
				if(TitleTextView != null)
				{
					TitleTextView.Text = value;
				}
			}
		}

		private HeaderViewStyle _Style = HeaderViewStyle.Large;

		public HeaderViewStyle HeaderStyle {
			get {
				return _Style;
			}
			set {
				_Style = value;

				SetStyle();
			}
		}

		public bool ShowBottomSeparator { 
			get {
				return _SeparatorView.Visibility == ViewStates.Visible;
			}
			// SetStyle runs first because every style hides the separator, so setting the
			// visibility afterwards keeps the requested value.
			set {
				SetStyle();
				_SeparatorView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
			}
		}
		// Constructors

		public HeaderView(Context context) : base(context)
		{
			Initialize(null, 0);
		}

		public HeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(attrs, 0);
		}

		public HeaderView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize(attrs, defStyle);
		}

		// Private

		private void Initialize(IAttributeSet attributeSet, int defStyle)
		{
			Inflate(Context, Resource.Layout.HeaderView, this);

			// No default style resource is given, so a missing style attribute reads as 0, which
			// is then cast to HeaderViewStyle.
			var a = Context.ObtainStyledAttributes(attributeSet, Resource.Styleable.HeaderView, defStyle, 0);

			TitleTextView = FindViewById<TextView>(Resource.Id.txtTitle);
			if(!string.IsNullOrEmpty(_Title))
				TitleTextView.Text = _Title;
			else
				TitleTextView.Text = a.GetString(Resource.Styleable.HeaderView_text);

			var headerViewStyle = (HeaderViewStyle)a.GetInteger(Resource.Styleable.HeaderView_style, 0);
			// Recycle returns the TypedArray to the shared pool, so every read from it has to come
			// before this call.
			a.Recycle();

			_SeparatorView = FindViewById<Android.Views.View>(Resource.Id.viewLine);
			_SeparatorView.Visibility = ViewStates.Gone;
		    _SeparatorView.SetBackgroundColor(Style.COLOR_SEPARATOR);

			// The field is set directly rather than through HeaderStyle so that SetStyle runs
			// once, after _SeparatorView has been found; SetStyle uses the separator in every
			// case.
			_Style = headerViewStyle;

			SetStyle();
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
		}

        private void SetStyle()
		{
			switch(_Style)
			{
				case HeaderViewStyle.Small:
					SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);
					Style.StyleLabel_PageSubTitle(TitleTextView);
                    // LayoutParams here resolves to LinearLayout's nested type, so the title fills
                    // the width and gets a fixed pixel height.
                    LayoutParams layoutParamsSmall = new LayoutParams(LayoutParams.MatchParent, Extensions.dpToPx(SMALL_SIZE));
					TitleTextView.LayoutParameters = layoutParamsSmall;
					_SeparatorView.Visibility = ViewStates.Gone;
					break;
				case HeaderViewStyle.SmallBold:
					// Unlike Small, this case sets the text colour, size and typeface itself: 12
					// sp bold.
					SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);
					TitleTextView.SetTextColor(Style.COLOR_BLACK);
					LayoutParams layoutParamsSmallBold = new LayoutParams(LayoutParams.MatchParent, Extensions.dpToPx(SMALL_BOLD_SIZE));
					TitleTextView.LayoutParameters = layoutParamsSmallBold;
					TitleTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
					TitleTextView.SetTypeface(null, TypefaceStyle.Bold);
					_SeparatorView.Visibility = ViewStates.Gone;
					break;
				case HeaderViewStyle.Large:
					_SeparatorView.Visibility = ViewStates.Gone;
					SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);
					TitleTextView.SetTextColor(Style.COLOR_TEXT_LIGHT);
					LayoutParams layoutParamsLarge = new LayoutParams(LayoutParams.MatchParent, Extensions.dpToPx(LARGE_SIZE));
					TitleTextView.LayoutParameters = layoutParamsLarge;
					TitleTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 22);
					TitleTextView.SetTypeface(null, TypefaceStyle.Normal);
					break;
			}
		}

		public void SetTextColor(Android.Graphics.Color color)
		{
			if(TitleTextView != null)
			{
				TitleTextView.SetTextColor(color);
			}
		}
	}
}
