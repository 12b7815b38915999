// Stand-in for AndroidX.Fragment.App.FragmentActivity: an activity that holds fragments.
using System;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        FragmentManager _SupportFragmentManager;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// This stub builds the manager on first read and then keeps it, while AndroidX creates an
        /// activity's fragment manager when the activity is constructed.
        /// </summary>
        public FragmentManager SupportFragmentManager => _SupportFragmentManager ?? (_SupportFragmentManager = new FragmentManager(this));

        public virtual void SupportFinishAfterTransition() => FinishAfterTransition();

    }
}

namespace AndroidX.Activity
{
    public partial class ComponentActivity : AndroidX.Core.App.ComponentActivity
    {
        public ComponentActivity()
        {
        }

        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}

namespace AndroidX.Core.App
{
    public partial class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity()
        {
        }

        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
