// Stand-in for Mono.Android's Java.IO.ISerializable.
using System;
using Android.Runtime;

namespace Java.IO
{
    [Register("java/io/Serializable")]
    public partial interface ISerializable : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
    {
    }
}
