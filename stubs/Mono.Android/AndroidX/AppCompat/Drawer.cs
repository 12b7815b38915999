// Stand-in for AndroidX.AppCompat's drawer toggle (ActionBarDrawerToggle) and its arrow drawable (DrawerArrowDrawable): they keep their settings; nothing is drawn.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace AndroidX.AppCompat.Graphics.Drawable
{
    public partial class DrawerArrowDrawable : Android.Graphics.Drawables.Drawable
    {
        public DrawerArrowDrawable(Context context)
        {
        }

        public int Color { get; set; }
    }
}

namespace AndroidX.AppCompat.App
{
    using AndroidX.DrawerLayout.Widget;
    using View = Android.Views.View;

    public partial class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, AndroidX.AppCompat.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            // Only the arrow drawable is made here; the drawer layout, toolbar and description ids
            // are ignored, so unlike AndroidX the toggle never takes over the toolbar's navigation
            // click to open or close the drawer.
            DrawerArrowDrawable = new AndroidX.AppCompat.Graphics.Drawable.DrawerArrowDrawable(activity);
        }

        protected ActionBarDrawerToggle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AndroidX.AppCompat.Graphics.Drawable.DrawerArrowDrawable DrawerArrowDrawable { get; set; }

        public virtual void OnDrawerClosed(View drawerView)
        {
        }

        public virtual void OnDrawerOpened(View drawerView)
        {
        }

        public virtual void OnDrawerSlide(View drawerView, float slideOffset)
        {
        }

        public virtual void OnDrawerStateChanged(int newState)
        {
        }
    }
}
