using System;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace ValneRio.AndroidNative
{
    /// <summary>
    /// The Android application of the app: hands itself to MainApplication before any activity
    /// runs, then raises MainApplication's AppStarted when the first activity starts and
    /// AppBackgrounded when the last started one stops.
    /// </summary>
    [Application]
    public class ValneRioApplication : Application, Application.IActivityLifecycleCallbacks
    {
        private int _StartedActivities;

        public ValneRioApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // MainApplication.OnCreate needs Application to be set first (CrossCurrentActivity and
            // Loc read it), and it has to run before the splash loads the stored registration.
            MainApplication.Instance.Application = this;
            MainApplication.Instance.OnCreate();

            RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityStarted(Activity activity)
        {
            // Going from no started activity to one means the app came to the foreground.
            _StartedActivities++;

            if (_StartedActivities == 1)
            {
                MainApplication.Instance.AppStarted?.Invoke();
            }
        }

        public void OnActivityStopped(Activity activity)
        {
            // A switch between two screens starts the new one before the old one stops, so the
            // count reaches zero only when the app leaves the foreground.
            _StartedActivities--;

            if (_StartedActivities == 0)
            {
                MainApplication.Instance.AppBackgrounded?.Invoke();
            }
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }
    }
}
