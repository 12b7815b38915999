/*
 * Drawer toggle for a BaseActivity whose toolbar icon is a BadgeDrawerArrowDrawable tinted with
 * the navigation content colour. Each time the drawer opens or closes, it asks the activity to
 * rebuild its options menu. When the drawer opens, it hides the soft keyboard first.
 */
using System;
using Android.App;
using Android.Runtime;
using ValneRio.Core.NetStandard.Services;
using Android.Graphics;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Graphics.Drawable;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.DrawerLayout.Widget;

namespace ValneRio.AndroidNative.UI.Activities
{
    public class BadgeActionBarDrawerToggle : ActionBarDrawerToggle
    {
        private BaseActivity _BaseActivity;

        public BadgeActionBarDrawerToggle(BaseActivity activity, DrawerLayout layout, Toolbar toolbar, int openRes, int closeRes) : base(activity, layout, toolbar, openRes, closeRes)
        {
            _BaseActivity = activity;

            // Replaces the toggle's default arrow drawable, so the badge dot is painted over the
            // hamburger icon.
            DrawerArrowDrawable = new BadgeDrawerArrowDrawable(activity);
            DrawerArrowDrawable.Color = Style.COLOR_NAVIGATION_CONTENT;
        }

        /// <summary>
        /// Constructor the Xamarin runtime uses when it wraps an instance that already exists on
        /// the Java side.
        /// </summary>
        protected BadgeActionBarDrawerToggle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnDrawerClosed(View drawerView)
        {
            base.OnDrawerClosed(drawerView);

            this._BaseActivity.InvalidateOptionsMenu();
        }

        public override void OnDrawerOpened(View drawerView)
        {
            this._BaseActivity.HideKeyboard();

            base.OnDrawerOpened(drawerView);

            this._BaseActivity.InvalidateOptionsMenu();
        }
    }
}
