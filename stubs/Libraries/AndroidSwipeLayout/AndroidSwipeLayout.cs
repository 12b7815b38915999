// Stand-in for AndroidSwipeLayout (SwipeLayout, Adapters.RecyclerSwipeAdapter): a row whose surface is its last child, kept open or closed; no swiping is drawn.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidSwipeLayout
{
    public partial class SwipeLayout : FrameLayout
    {
        public enum Status
        {
            Middle,
            Open,
            Close
        }

        public SwipeLayout(Context context) : base(context)
        {
        }

        public SwipeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SwipeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected SwipeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool SwipeEnabled { get; set; } = true;

        public Status OpenStatus { get; private set; } = Status.Close;

        public View SurfaceView => ChildCount > 0 ? GetChildAt(ChildCount - 1) : null;

        /// <summary>
        /// Only the status changes here: the smooth argument is ignored and no view moves, while
        /// the library slides the surface closed, animated when smooth is true.
        /// </summary>
        public void Close(bool smooth) => OpenStatus = Status.Close;
    }
}

namespace AndroidSwipeLayout.Adapters
{
    public abstract partial class RecyclerSwipeAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        protected RecyclerSwipeAdapter()
        {
        }

        protected RecyclerSwipeAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int GetSwipeLayoutResourceId(int position);
    }
}
