/*
 * Turns a view click into a back press on the activity it was built with. It derives from
 * Java.Lang.Object so Android can hold it as a Java click listener. The activity is kept only as a
 * weak reference, and the back press runs inside a callback that is handed to WeakUtil.Execute
 * together with that reference.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Button;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.NavigationView;
using Google.Android.Material.TextField;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.Events;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using System.Runtime;
using ValneRio.Core.NetStandard.Models;
using Android.Graphics.Drawables;
using Java.Lang;
using FFImageLoading;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using System.Net.Http;

namespace ValneRio.AndroidNative.UI.Activities
{
    public class BackNavigationListener : Java.Lang.Object, View.IOnClickListener
    {
        WeakReference<Activity> activityRef;

        public BackNavigationListener(Activity activity)
        {
            this.activityRef = new WeakReference<Activity>(activity);
        }

        public void OnClick(View v)
        {
            WeakUtil.Execute(this.activityRef, (activity) =>
            {
                // Goes through the activity's own back handling, the same entry point the system
                // back key uses.
                activity.OnBackPressed();

                return true;
            });
        }
    }
}
