// Stand-in for Mono.Android's Java.Util.HashSet and Java.Util.TreeSet: peers of Java sets in the stand-in VM.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop.StandIn;

namespace Java.Util
{
    [Register("java/util/HashSet", DoNotGenerateAcw = true)]
    public partial class HashSet : Java.Lang.Object
    {
        public HashSet() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            SetHandle(JavaVM.NewRef(new HashSet<object>()), JniHandleOwnership.TransferLocalRef);
        }

        protected HashSet(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        HashSet<object> Items => (HashSet<object>)JavaVM.Deref(Handle);

        public virtual bool Add(Java.Lang.Object item) => Items.Add(JavaVM.ToJava(item));

        public virtual bool Contains(Java.Lang.Object item) => Items.Contains(JavaVM.ToJava(item));

        public virtual bool Remove(Java.Lang.Object item) => Items.Remove(JavaVM.ToJava(item));

        public virtual int Size() => Items.Count;
    }

    /// <summary>A sorted set; elements are ordered by their text (as Java's natural order does for strings and UUIDs).</summary>
    [Register("java/util/TreeSet", DoNotGenerateAcw = true)]
    public partial class TreeSet : Java.Lang.Object
    {
        /// <summary>
        /// Java's natural order compares numbers by value, and TreeSet rejects null and
        /// non-Comparable elements. Here every element, null included, is compared by its text with
        /// ordinal comparison, so 10 sorts before 9.
        /// </summary>
        internal static readonly IComparer<object> NaturalOrder = Comparer<object>.Create((a, b) => string.CompareOrdinal(a?.ToString(), b?.ToString()));

        public TreeSet() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            SetHandle(JavaVM.NewRef(new SortedSet<object>(NaturalOrder)), JniHandleOwnership.TransferLocalRef);
        }

        protected TreeSet(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        SortedSet<object> Items => (SortedSet<object>)JavaVM.Deref(Handle);

        public virtual bool Add(Java.Lang.Object item) => Items.Add(JavaVM.ToJava(item));

        public virtual bool Contains(Java.Lang.Object item) => Items.Contains(JavaVM.ToJava(item));

        public virtual int Size() => Items.Count;
    }
}
