// Stand-in for Android.App.Activity: one screen, run by the host's activity stack on the UI thread.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public partial class Activity : ContextWrapper
    {
        Window _Window;
        Intent _Intent;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public virtual Intent Intent
        {
            get => _Intent;
            set => _Intent = value;
        }

        public virtual Window Window => _Window ?? (_Window = new Window(this));

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public Application Application => Android.App.Application.Context as Application;

        public virtual string Title { get; set; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        internal int _ThemeId;

        internal Result _ResultCode = Result.Canceled;

        internal Intent _ResultData;

        internal Activity _ResultTo;

        internal int _RequestCode = -1;

        internal bool _NoHistory;

        /// <summary>
        /// Only records the resource id in this stub; Android applies the theme to the activity's
        /// context.
        /// </summary>
        public override void SetTheme(int resid)
        {
            _ThemeId = resid;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application?.DispatchLifecycle(c => c.OnActivityCreated(this, savedInstanceState));
        }

        protected virtual void OnStart()
        {
            Application?.DispatchLifecycle(c => c.OnActivityStarted(this));
        }

        protected virtual void OnResume()
        {
            Application?.DispatchLifecycle(c => c.OnActivityResumed(this));
        }

        protected virtual void OnPause()
        {
            Application?.DispatchLifecycle(c => c.OnActivityPaused(this));
        }

        protected virtual void OnStop()
        {
            Application?.DispatchLifecycle(c => c.OnActivityStopped(this));
        }

        protected virtual void OnDestroy()
        {
            Application?.DispatchLifecycle(c => c.OnActivityDestroyed(this));
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
            Application?.DispatchLifecycle(c => c.OnActivitySaveInstanceState(this, outState));
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void SetContentView(int layoutResID)
        {
            Window.SetContentView(LayoutInflater.Inflate(layoutResID, null, false));
        }

        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            Window.SetContentView(view);
        }

        public virtual View FindViewById(int id) => Window.FindViewById(id);

        /// <summary>The view in this activity's window that has the focus, or null.</summary>
        public View CurrentFocus => Focused(Window.DecorView);

        static View Focused(View view)
        {
            if (view.IsFocused)
            {
                return view;
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var found = Focused(group.GetChildAt(i));
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public T FindViewById<T>(int id) where T : View => Window.FindViewById(id) as T;

        public void RunOnUiThread(Action action)
        {
            if (Looper.MyLooper() == Looper.MainLooper)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }

        public override void StartActivity(Intent intent) => Host.ActivityHost.StartActivity(this, intent, -1, null);

        public override void StartActivity(Intent intent, Bundle options) => Host.ActivityHost.StartActivity(this, intent, -1, options);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Host.ActivityHost.StartActivity(this, intent, requestCode, null);

        public virtual void StartActivityForResult(Intent intent, int requestCode, Bundle options) => Host.ActivityHost.StartActivity(this, intent, requestCode, options);

        public void SetResult([GeneratedEnum] Result resultCode)
        {
            _ResultCode = resultCode;
            _ResultData = null;
        }

        public void SetResult([GeneratedEnum] Result resultCode, Intent data)
        {
            _ResultCode = resultCode;
            _ResultData = data;
        }

        public virtual void Finish() => Host.ActivityHost.Finish(this);

        /// <summary>
        /// Finishes at once in this stub; Android first runs the activity's exit transition and
        /// then finishes it.
        /// </summary>
        public virtual void FinishAfterTransition() => Finish();

        /// <summary>
        /// Ignored in this stub; Android plays these two animations for the transition that
        /// follows.
        /// </summary>
        public virtual void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        /// <summary>
        /// Empty in this stub; Android rebuilds the options menu.
        /// </summary>
        public virtual void InvalidateOptionsMenu()
        {
        }

        public void RequestPermissions(string[] permissions, int requestCode) => Host.ActivityHost.RequestPermissions(this, permissions, requestCode);

        /// <summary>
        /// Always false in this stub; Android returns true once the user has denied the permission
        /// without asking not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        internal bool IsStarted { get; private set; }

        internal bool IsResumed { get; private set; }

        // Host entry points: the protected lifecycle, called by Host.ActivityHost in Android's order.
        internal void PerformCreate(Bundle state) => OnCreate(state);

        internal void PerformStart()
        {
            if (!IsStarted)
            {
                IsStarted = true;
                OnStart();
            }
        }

        internal void PerformResume()
        {
            if (!IsResumed)
            {
                IsResumed = true;
                OnResume();
            }
        }

        internal void PerformPause()
        {
            if (IsResumed)
            {
                IsResumed = false;
                OnPause();
            }
        }

        internal void PerformStop()
        {
            PerformPause();
            if (IsStarted)
            {
                IsStarted = false;
                OnStop();
            }
        }

        internal void PerformDestroy() => OnDestroy();

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }
}
