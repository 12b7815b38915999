// Stand-in for Mono.Android's Java.Lang.String, Java.Lang.Boolean and Java.Lang.ICharSequence: peers of Java strings and booleans in the stand-in VM.
using System;
using Android.Runtime;
using Java.Interop.StandIn;

namespace Java.Lang
{
    [Register("java/lang/CharSequence")]
    public partial interface ICharSequence : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
    {
    }

    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed partial class String : Object, ICharSequence
    {
        public String(string value) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            SetHandle(JavaVM.NewRef(value ?? ""), JniHandleOwnership.TransferLocalRef);
        }

        public String(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int Length() => ToString().Length;

        public override string ToString() => (string)JavaVM.Deref(Handle);
    }

    [Register("java/lang/Boolean", DoNotGenerateAcw = true)]
    public sealed partial class Boolean : Object
    {
        public Boolean(bool value) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            SetHandle(JavaVM.NewRef(value), JniHandleOwnership.TransferLocalRef);
        }

        public Boolean(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public bool BooleanValue() => (bool)JavaVM.Deref(Handle);

        public override string ToString() => BooleanValue() ? "true" : "false";
    }
}

namespace Java.Lang.Reflect
{
    // The namespace exists for the bindings' using directives; no member of it is called.
    static partial class NamespaceAnchor
    {
    }
}
