/*
 * Wraps a row view with no extra state, so binding code finds child views on ItemView itself. The
 * IntPtr constructor lets the Android runtime wrap an existing Java instance.
 */
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;

namespace ValneRio.AndroidNative.Holders
{
    public class SimpleViewHolder : RecyclerView.ViewHolder
    {
        public SimpleViewHolder(View itemView) : base(itemView)
        {
        }

        protected SimpleViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
