// Stand-in for Mono.Android's Java.Lang.Object: the managed peer of a Java object.
// The JNI side (handles, peers, dispatch) lives in this folder. An object made with the parameterless
// constructor is its own Java side and costs only a handle number until its Handle is read; one made from a
// handle wraps the Java object behind it, and GetObject finds that peer again.
using System;
using Android.Runtime;
using Java.Interop.StandIn;

namespace Java.Lang
{
    public partial class Object : IJavaObject, Java.Interop.IJavaPeerable, IDisposable
    {
        static Java.Interop.JniPeerMembers _ObjectMembers;

        IntPtr _Handle;

        // True when _Handle is a VM reference to another Java object (a wrapper), false when this object is its own Java side.
        bool _Wraps;

        // True once this object's own handle is entered in the VM, which happens the first time Handle is read.
        bool _Published;

        public Object()
        {
            _Handle = JavaVM.NextHandle();
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
                SetHandle(handle, transfer);
        }

        public IntPtr Handle
        {
            get
            {
                if (!_Wraps && !_Published && _Handle != IntPtr.Zero)
                {
                    JavaVM.Publish(_Handle, this);
                    _Published = true;
                }
                return _Handle;
            }
        }

        public virtual Java.Interop.JniPeerMembers JniPeerMembers => _ObjectMembers ?? (_ObjectMembers = new XAPeerMembers("java/lang/Object", typeof(Object)));

        protected virtual IntPtr ThresholdClass => JniPeerMembers.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => typeof(Object);

        /// <summary>Binds this peer to the Java object behind value; DoNotTransfer keeps a reference of its own.</summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            var javaObject = JavaVM.Deref(value);
            _Handle = transfer == JniHandleOwnership.DoNotTransfer ? JavaVM.NewRef(javaObject) : value;
            _Wraps = true;
            JavaVM.Bind(javaObject, this);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return (T)JavaVM.GetObject(handle, transfer, typeof(T));
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return (T)JavaVM.GetObject(handle, transfer, typeof(T));
        }

        public void Dispose()
        {
            Dispose(true);
            if (_Handle == IntPtr.Zero)
                return;
            if (_Wraps)
            {
                JavaVM.Unbind(JavaVM.Deref(_Handle), this);
                JavaVM.DeleteRef(_Handle);
            }
            else if (_Published)
                JavaVM.DeleteRef(_Handle);
            _Handle = IntPtr.Zero;
        }

        protected virtual void Dispose(bool disposing)
        {
        }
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
