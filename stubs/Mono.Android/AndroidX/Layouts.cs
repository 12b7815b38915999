// Stand-in for the AndroidX layout widgets (CardView, ConstraintLayout, CoordinatorLayout, DrawerLayout, SwipeRefreshLayout): they keep their children and settings; nothing is drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.CardView.Widget
{
    public partial class CardView : FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ColorStateList CardBackgroundColor { get; set; }

        public float CardElevation { get; set; }

        public float Radius { get; set; }

        public bool UseCompatPadding { get; set; }

        public bool PreventCornerOverlap { get; set; }

        public int ContentPaddingLeft { get; private set; }

        public int ContentPaddingTop { get; private set; }

        public int ContentPaddingRight { get; private set; }

        public int ContentPaddingBottom { get; private set; }

        public void SetContentPadding(int left, int top, int right, int bottom)
        {
            ContentPaddingLeft = left;
            ContentPaddingTop = top;
            ContentPaddingRight = right;
            ContentPaddingBottom = bottom;
        }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public partial class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public partial class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context)
        {
        }

        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CoordinatorLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CoordinatorLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public partial class DrawerLayout : ViewGroup
    {
        public partial interface IDrawerListener : IJavaObject
        {
            void OnDrawerClosed(View drawerView);

            void OnDrawerOpened(View drawerView);

            void OnDrawerSlide(View drawerView, float slideOffset);

            void OnDrawerStateChanged(int newState);
        }

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public partial class SwipeRefreshLayout : ViewGroup
    {
        float _DownY = float.NaN;

        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler Refresh;

        public bool Refreshing { get; set; }

        // A pull down (touch down, then a move of more than 64 pixels down) starts a refresh, as the user's swipe does.
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _DownY = e.GetY();
                    return true;
                case MotionEventActions.Move:
                    // A refresh fires as soon as a move is more than 64 raw pixels below the down
                    // point, with no lift of the finger and no density scaling; AndroidX starts it
                    // on release past its drag distance. For example, a down at y=100 and a move
                    // to y=170 gives 70 > 64, so Refresh is raised. Resetting _DownY to NaN makes
                    // every later move compare false until the next down, and a move with no
                    // earlier down never fires.
                    if (!Refreshing && e.GetY() - _DownY > 64)
                    {
                        _DownY = float.NaN;
                        Refreshing = true;
                        Refresh?.Invoke(this, EventArgs.Empty);
                    }
                    return true;
            }
            return base.OnTouchEvent(e);
        }
    }
}
