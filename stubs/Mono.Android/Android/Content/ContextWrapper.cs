// Stand-in for Android.Content.ContextWrapper: a Context that hands calls to a base context.
using System;

namespace Android.Content
{
    public partial class ContextWrapper : Context
    {
        Context _BaseContext;

        public ContextWrapper()
        {
        }

        public ContextWrapper(Context @base)
        {
            _BaseContext = @base;
        }

        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public Context BaseContext => _BaseContext;

        protected virtual void AttachBaseContext(Context @base)
        {
            // Android throws if a base is already set; here it is replaced.
            _BaseContext = @base;
        }
    }
}
