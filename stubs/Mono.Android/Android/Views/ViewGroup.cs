// Stand-in for Android.Views.ViewGroup and its layout params: keeps children, passes attach/detach on.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17,
        FillHorizontal = 7,
        FillVertical = 112,
        Fill = 119,
        Start = 8388611,
        End = 8388613
    }

    public partial class ViewGroup : View, IViewParent
    {
        readonly List<View> _Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => _Children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _Children.Count ? _Children[index] : null;

        internal void MoveToFront(View child)
        {
            if (_Children.Remove(child))
            {
                _Children.Add(child);
                RequestLayout();
            }
        }

        public bool ClipChildren { get; private set; } = true;

        public void SetClipChildren(bool clipChildren) => ClipChildren = clipChildren;

        public virtual void AddView(View child) => AddView(child, -1, child.LayoutParameters);

        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));

        /// <summary>
        /// An index past the end appends the child in this stub, whereas Android throws
        /// IndexOutOfBoundsException for an index greater than the child count.
        /// </summary>
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            @params ??= child.LayoutParameters ?? GenerateDefaultLayoutParams();
            child.LayoutParameters = CheckLayoutParams(@params) ? @params : GenerateLayoutParams(@params);
            if (index < 0 || index > _Children.Count)
            {
                _Children.Add(child);
            }
            else
            {
                _Children.Insert(index, child);
            }
            child.Parent = this;
            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
            RequestLayout();
        }

        public virtual void RemoveView(View view)
        {
            RemoveViewAt(_Children.IndexOf(view));
        }

        public virtual void RemoveViewAt(int index)
        {
            if (index < 0 || index >= _Children.Count)
            {
                return;
            }
            var child = _Children[index];
            _Children.RemoveAt(index);
            child.Parent = null;
            child.DispatchDetachedFromWindow();
            RequestLayout();
        }

        public virtual void RemoveAllViews()
        {
            while (_Children.Count > 0)
            {
                RemoveViewAt(_Children.Count - 1);
            }
        }

        // A container wraps its children: the largest one on each axis (with its margins); an empty one keeps the plain size.
        protected internal override int MeasureContent(bool width)
        {
            int size = -1;
            foreach (var child in _Children)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    size = Math.Max(size, Outer(child, width));
                }
            }
            return size < 0 ? base.MeasureContent(width) : size;
        }

        internal static int Outer(View child, bool width)
        {
            var margins = child.LayoutParameters as MarginLayoutParams;
            int extra = margins == null ? 0 : width ? margins.LeftMargin + margins.RightMargin : margins.TopMargin + margins.BottomMargin;
            return (width ? child.Width : child.Height) + extra;
        }

        protected virtual bool CheckLayoutParams(LayoutParams p) => p != null;

        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p;

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        // The host's layout inflater asks the parent for the params of each child read from XML.
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(Context, attrs);

        public override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var child in _Children.ToArray())
            {
                child.DispatchAttachedToWindow();
            }
        }

        public override void DispatchDetachedFromWindow()
        {
            foreach (var child in _Children.ToArray())
            {
                child.DispatchDetachedFromWindow();
            }
            base.DispatchDetachedFromWindow();
        }

        internal override void DispatchLayout()
        {
            base.DispatchLayout();
            foreach (var child in _Children.ToArray())
            {
                if (child.Parent == this)
                {
                    child.DispatchLayout();
                }
            }
        }

        protected override View FindViewTraversal(int id)
        {
            if (id == Id)
            {
                return this;
            }
            foreach (var child in _Children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : this(Size(c, attrs, "layout_width"), Size(c, attrs, "layout_height"))
            {
            }

            public int Width { get; set; }

            public int Height { get; set; }

            internal static string Read(IAttributeSet attrs, string name) => attrs?.GetAttributeValue("http://schemas.android.com/apk/res/android", name);

            internal static int Size(Context c, IAttributeSet attrs, string name)
            {
                var value = Read(attrs, name);
                switch (value)
                {
                    // A missing layout_width or layout_height gives 0 in this stub, whereas
                    // Android throws a RuntimeException asking for the attribute.
                    case null: return 0;
                    case "match_parent":
                    case "fill_parent": return MatchParent;
                    case "wrap_content": return WrapContent;
                }
                return Dimension(c, value);
            }

            /// <summary>
            /// Only dp, dip and sp are scaled, all by density, in this stub; Android scales sp by
            /// the font-scaled density and converts pt, in and mm, which this stub reads as plain
            /// pixels.
            /// </summary>
            internal static int Dimension(Context c, string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return 0;
                }
                var density = c?.Resources?.DisplayMetrics?.Density ?? 1f;
                var unit = value.TrimStart('-', '.', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
                float.TryParse(value.Substring(0, value.Length - unit.Length), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number);
                return (int)Math.Round(unit == "dp" || unit == "dip" || unit == "sp" ? number * density : number);
            }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams margins)
                {
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
                }
            }

            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var all = Dimension(c, Read(attrs, "layout_margin"));
                // Left and right win over start and end in this stub, whereas Android lets an
                // explicit start or end margin take precedence once resolved against the layout
                // direction.
                LeftMargin = Margin(c, attrs, "layout_marginLeft", "layout_marginStart", all);
                TopMargin = Margin(c, attrs, "layout_marginTop", null, all);
                RightMargin = Margin(c, attrs, "layout_marginRight", "layout_marginEnd", all);
                BottomMargin = Margin(c, attrs, "layout_marginBottom", null, all);
            }

            static int Margin(Context c, IAttributeSet attrs, string name, string other, int all)
            {
                var value = Read(attrs, name) ?? (other != null ? Read(attrs, other) : null);
                return value != null ? Dimension(c, value) : all;
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public int MarginStart
            {
                get => LeftMargin;
                set => LeftMargin = value;
            }

            public int MarginEnd
            {
                get => RightMargin;
                set => RightMargin = value;
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
