// Stand-in for Android.Widget's layouts (LinearLayout, FrameLayout, RelativeLayout, ScrollView): children and params only.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (attrs != null && ReadAttribute(attrs, "orientation") == "vertical")
            {
                Orientation = Orientation.Vertical;
            }
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs, defStyleAttr)
        {
        }

        public LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Orientation Orientation { get; set; }

        // Along its orientation a LinearLayout wraps the sum of its children; across it, the largest.
        protected internal override int MeasureContent(bool width)
        {
            if (width != (Orientation == Orientation.Horizontal))
            {
                return base.MeasureContent(width);
            }
            int size = -1;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility != ViewStates.Gone)
                {
                    size = Math.Max(size, 0) + Outer(child, width);
                }
            }
            return size < 0 ? base.MeasureContent(width) : size;
        }

        // A 0dp child with a weight gets its share of the room the other children leave.
        internal int WeightedShare(View child, bool width)
        {
            // Android also honours a weightSum set on the layout; here the total is always the sum
            // of the visible zero-size children's weights.
            var weight = (child.LayoutParameters as LayoutParams)?.Weight ?? 0;
            if (weight <= 0 || width != (Orientation == Orientation.Horizontal) || Wraps(width))
            {
                return weight > 0 ? child.MeasureContent(width) : 0;
            }
            int used = 0;
            float total = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var other = GetChildAt(i);
                var lp = other.LayoutParameters as LayoutParams;
                if (other.Visibility == ViewStates.Gone)
                {
                    continue;
                }
                if (lp != null && lp.Weight > 0 && other.SizeSpec(width) == 0)
                {
                    total += lp.Weight;
                    used += width ? lp.LeftMargin + lp.RightMargin : lp.TopMargin + lp.BottomMargin;
                }
                else
                {
                    used += Outer(other, width);
                }
            }
            return (int)(Math.Max(0, (width ? Width : Height) - used) * weight / total);
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(Orientation == Orientation.Vertical ? MatchParent : WrapContent, WrapContent);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        const int MatchParent = ViewGroup.LayoutParams.MatchParent;
        const int WrapContent = ViewGroup.LayoutParams.WrapContent;

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams linear)
                {
                    Weight = linear.Weight;
                    Gravity = linear.Gravity;
                }
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                // Only layout_weight is read here, and an unreadable value gives 0. Android also
                // reads layout_gravity, which in this stub stays -1 when params are inflated.
                float.TryParse(Read(attrs, "layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var weight);
                Weight = weight;
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams frame)
                {
                    Gravity = frame.Gravity;
                }
            }

            /// <summary>
            /// Android reads layout_gravity from the attributes; this stub reads none, so Gravity
            /// stays -1.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public partial class RelativeLayout : ViewGroup
    {
        /// <summary>
        /// Android's relative positioning rules and its RelativeLayout.LayoutParams are not
        /// provided by this stub.
        /// </summary>
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool FullScroll(FocusSearchDirection direction)
        {
            // Android smooth-scrolls, moves focus and returns whether it handled the move. Here
            // the view jumps at once and always reports true. For example, a child 1500 high in a
            // view 600 high scrolls to 900, and a child shorter than the view scrolls to 0.
            ScrollTo(0, direction == FocusSearchDirection.Down ? Math.Max(0, (GetChildAt(0)?.Height ?? 0) - Height) : 0);
            return true;
        }
    }
}
