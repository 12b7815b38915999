// Stand-in for Plugin.CurrentActivity: tracks the app's foreground activity through the activity lifecycle callbacks.
using System;
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public partial interface ICurrentActivity
    {
        Activity Activity { get; set; }

        void Init(Application application);
    }

    public static partial class CrossCurrentActivity
    {
        static readonly Lazy<ICurrentActivity> _Current = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current => _Current.Value;
    }

    public partial class CurrentActivityImplementation : Java.Lang.Object, ICurrentActivity, Application.IActivityLifecycleCallbacks
    {
        WeakReference<Activity> _Activity;
        Application _Application;

        public Activity Activity
        {
            get => _Activity != null && _Activity.TryGetTarget(out var activity) ? activity : null;
            set => _Activity = value == null ? null : new WeakReference<Activity>(value);
        }

        public void Init(Application application)
        {
            if (_Application != null)
            {
                return;
            }
            _Application = application;
            application.RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;

        public void OnActivityStarted(Activity activity) => Activity = activity;

        public void OnActivityResumed(Activity activity) => Activity = activity;

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
            if (Activity == activity)
            {
                Activity = null;
            }
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }
    }
}
