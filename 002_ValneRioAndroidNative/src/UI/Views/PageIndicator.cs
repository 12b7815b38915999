/*
 * Defines a view that shows which ViewPager page is current. It is itself a page-change listener,
 * binds to a pager, optionally at a starting position, can forward page events to another
 * listener, and is refreshed when the page set changes.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Java.Interop;
using Java.Lang;
using ValneRio.AndroidNative.Utils;
using Exception = Java.Lang.Exception;

namespace ValneRio.AndroidNative.UI.Views {
	public interface PageIndicator : ViewPager.IOnPageChangeListener {
		void SetViewPager(ViewPager view);
		void SetViewPager(ViewPager view, int initialPosition);
		void SetCurrentItem(int item);
		void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);
		void NotifyDataSetChanged();
	}
}
