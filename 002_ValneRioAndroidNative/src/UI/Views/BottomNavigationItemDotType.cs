/*
 * Declares the dot styles a bottom navigation item can show; Red is the only one defined.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MenuItemImpl = AndroidX.AppCompat.View.Menu.MenuItemImpl;
using AndroidX.CardView.Widget;

namespace ValneRio.AndroidNative.UI.Views {
	public enum BottomNavigationItemDotType {
		Red,
	}
}
