/*
 * Lists the header text styles: two small variants and one large.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ValneRio.AndroidNative.UI.Views {
	public enum HeaderViewStyle {
		Small,
		SmallBold,
		Large
	}
}
