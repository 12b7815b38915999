// Stand-in for Mono.Android's Java.Lang.Object: the managed peer of a Java object.
// The JNI side (handles, peers, dispatch) lives in this folder.
using System;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    public partial class Object : IJavaObject, Java.Interop.IJavaPeerable, IDisposable
    {
        static long _LastHandle;

        IntPtr _Handle;

        public Object()
        {
            _Handle = new IntPtr(Interlocked.Increment(ref _LastHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            _Handle = handle;
        }

        public IntPtr Handle => _Handle;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            _Handle = value;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.Interop
{
    public partial interface IJavaPeerable
    {
    }
}

namespace Android.Runtime
{
    public partial interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }
}
