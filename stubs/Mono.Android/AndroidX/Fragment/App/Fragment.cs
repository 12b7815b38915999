// Stand-in for AndroidX.Fragment.App.Fragment: a piece of a screen with its own view and lifecycle.
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class Fragment : Java.Lang.Object
    {
        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public FragmentActivity Activity => FragmentManager?.Host;

        public Context Context => FragmentManager?.Host;

        public Resources Resources => RequireContext().Resources;

        public View View { get; internal set; }

        internal bool IsResumed { get; set; }

        public string Tag { get; internal set; }

        public FragmentManager FragmentManager { get; internal set; }

        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>Attach, create and build the view (what FragmentManager does when a fragment is added).</summary>
        internal View PerformCreateView(FragmentManager manager, ViewGroup container)
        {
            // All steps run at once with a null saved state; AndroidX also calls OnAttach first
            // and moves the fragment in step with its host's lifecycle, whereas here the fragment
            // ends up resumed even when the activity is not.
            FragmentManager = manager;
            OnCreate(null);
            View = OnCreateView(LayoutInflater.From(manager.Host), container, null);
            if (View != null)
            {
                OnViewCreated(View, null);
            }
            OnStart();
            IsResumed = true;
            OnResume();
            return View;
        }

        internal void PerformRemove()
        {
            if (IsResumed)
            {
                IsResumed = false;
                OnPause();
                OnStop();
            }
            if (View != null)
            {
                OnDestroyView();
            }
            OnDestroy();
            View = null;
            FragmentManager = null;
        }
    }
}
