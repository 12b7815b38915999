// Stand-in for Android.App.Application: the app's process-wide context and activity lifecycle callbacks.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public partial class Application : ContextWrapper
    {
        static Context _Context;

        internal readonly List<IActivityLifecycleCallbacks> _LifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The running application (set by the host before OnCreate).</summary>
        public static Context Context
        {
            get => _Context;
            internal set => _Context = value;
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_LifecycleCallbacks)
            {
                _LifecycleCallbacks.Add(callback);
            }
        }

        internal void DispatchLifecycle(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] callbacks;
            lock (_LifecycleCallbacks)
            {
                callbacks = _LifecycleCallbacks.ToArray();
            }
            foreach (var callback in callbacks)
            {
                call(callback);
            }
        }

        public partial interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityDestroyed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityStarted(Activity activity);

            void OnActivityStopped(Activity activity);
        }
    }

}
