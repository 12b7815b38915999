// Stand-in for Android.Views.View: keeps its state, raises its events on the host's input; no drawing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// 153: The defStyleAttr and defStyleRes arguments are ignored in this stub, whereas Android
    /// applies the theme and style defaults they name before the XML attributes.
    /// </summary>
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130
    }

    public partial interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        public partial interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        ViewStates _Visibility;
        bool _Enabled = true;
        IOnClickListener _ClickListener;
        Dictionary<int, Java.Lang.Object> _KeyedTags;

        public partial interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public partial interface IOnLayoutChangeListener : IJavaObject
        {
            void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public partial class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
                OldLeft = oldLeft;
                OldTop = oldTop;
                OldRight = oldRight;
                OldBottom = oldBottom;
            }

            public int Left { get; }

            public int Top { get; }

            public int Right { get; }

            public int Bottom { get; }

            public int OldLeft { get; }

            public int OldTop { get; }

            public int OldRight { get; }

            public int OldBottom { get; }
        }

        public partial class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
            {
                V = v;
                ScrollX = scrollX;
                ScrollY = scrollY;
                OldScrollX = oldScrollX;
                OldScrollY = oldScrollY;
            }

            public View V { get; }

            public int ScrollX { get; }

            public int ScrollY { get; }

            public int OldScrollX { get; }

            public int OldScrollY { get; }
        }

        IOnTouchListener _TouchListener;
        List<IOnLayoutChangeListener> _LayoutChangeListeners;
        ViewTreeObserver _Observer;
        Animations.Animation _Animation;
        ViewPropertyAnimator _Animator;
        bool _LayoutRequested = true;
        bool _LayoutPosted;
        int _Right, _Bottom;

        public View(Context context)
        {
            Context = context;
            Clickable = ClickableByDefault;
        }

        // Buttons and text fields take clicks without being told to, as their Android styles make them.
        protected virtual bool ClickableByDefault => false;

        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
            if (attrs != null)
            {
                ApplyAttributes(attrs);
            }
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs, defStyleAttr)
        {
        }

        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; private set; }

        public Android.Content.Res.Resources Resources => Context?.Resources;

        public virtual int Id { get; set; } = NoId;

        public virtual Java.Lang.Object Tag { get; set; }

        /// <summary>
        /// 171: Any int key is accepted in this stub, whereas Android throws
        /// IllegalArgumentException for a key that is not an application-specific resource id.
        /// </summary>
        public Java.Lang.Object GetTag(int key) => _KeyedTags != null && _KeyedTags.TryGetValue(key, out var value) ? value : null;

        public void SetTag(int key, Java.Lang.Object tag) => (_KeyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;

        public virtual ViewStates Visibility
        {
            get => _Visibility;
            set
            {
                if (_Visibility != value)
                {
                    _Visibility = value;
                    RequestLayout();
                }
            }
        }

        public virtual bool Enabled
        {
            get => _Enabled;
            set => _Enabled = value;
        }

        public virtual bool Clickable { get; set; }

        public bool IsFocused { get; private set; }

        /// <summary>
        /// Focus is always granted in this stub and never taken from another view, whereas Android
        /// returns false for a view that cannot take focus (not focusable, not visible or disabled)
        /// and clears the previous focus.
        /// </summary>
        public virtual bool RequestFocus()
        {
            IsFocused = true;
            return true;
        }

        public bool KeepScreenOn { get; set; }

        public bool SaveEnabled { get; set; } = true;

        public virtual float Alpha { get; set; } = 1f;

        public virtual float Rotation { get; set; }

        public virtual float TranslationX { get; set; }

        public virtual float TranslationY { get; set; }

        public Android.Graphics.Drawables.Drawable Background { get; set; }

        public virtual void SetBackgroundColor(Android.Graphics.Color color) => Background = new Android.Graphics.Drawables.ColorDrawable(color);

        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public Android.Content.Res.ColorStateList ForegroundTintList { get; set; }

        public ImportantForAutofill ImportantForAutofill { get; set; }

        public int MinimumHeight { get; private set; }

        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

        public bool HapticFeedbackEnabled { get; set; } = true;

        /// <summary>
        /// No vibration happens in this stub; the result comes only from the view setting and the
        /// IgnoreViewSetting flag.
        /// </summary>
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant, FeedbackFlags flags) => HapticFeedbackEnabled || (flags & FeedbackFlags.IgnoreViewSetting) != 0;

        public virtual void BringToFront()
        {
            if (Parent is ViewGroup parent)
            {
                parent.MoveToFront(this);
            }
        }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        // A plain measure: explicit sizes are kept, match_parent takes the parent's (or the screen's; its content's in a parent sized by its content), wrap_content the content's
        // (a container's children, else a fixed plain size), and 0dp with a weight a share of what its LinearLayout has left.
        public int Width => Size(true);

        public int Height => Size(false);

        /// <summary>
        /// These simply repeat Width and Height in this stub, whereas on Android they hold the last
        /// values set by measure and can differ from the laid-out size.
        /// </summary>
        public int MeasuredWidth => Width;

        public int MeasuredHeight => Height;

        internal int SizeSpec(bool width) => LayoutParameters == null ? (Parent == null ? ViewGroup.LayoutParams.MatchParent : ViewGroup.LayoutParams.WrapContent) : width ? LayoutParameters.Width : LayoutParameters.Height;

        // Sized by its content on this axis: wrap_content, or match_parent in a parent sized by its content (as Android measures a
        // match_parent child of a wrap_content parent: by its own content, without asking the parent again).
        internal bool Wraps(bool width) => Parent is View parent && (SizeSpec(width) == ViewGroup.LayoutParams.WrapContent
            || SizeSpec(width) == ViewGroup.LayoutParams.MatchParent && parent.Wraps(width));

        int Size(bool width)
        {
            int value = SizeSpec(width);
            if (_Visibility == ViewStates.Gone)
            {
                return 0;
            }
            if (value > 0)
            {
                return value;
            }
            if (value == 0)
            {
                return Parent is Android.Widget.LinearLayout linear ? linear.WeightedShare(this, width) : 0;
            }
            if (value == ViewGroup.LayoutParams.MatchParent)
            {
                var metrics = Resources?.DisplayMetrics;
                if (Parent is not View parent)
                {
                    return width ? metrics?.WidthPixels ?? 1080 : metrics?.HeightPixels ?? 2160;
                }
                return parent.Wraps(width) ? MeasureContent(width) : width ? parent.Width : parent.Height;
            }
            return MeasureContent(width);
        }

        protected internal virtual int MeasureContent(bool width) => width ? 300 : Math.Max(120, MinimumHeight);

        /// <summary>
        /// These are fixed at 0 in this stub, whereas on Android they give the view's position
        /// within its parent, so Right and Bottom here equal the width and height.
        /// </summary>
        public int Left => 0;

        public int Top => 0;

        public int Right => Width;

        public int Bottom => Height;

        public virtual void Invalidate()
        {
        }

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public void AddOnLayoutChangeListener(IOnLayoutChangeListener listener) => (_LayoutChangeListeners ??= new List<IOnLayoutChangeListener>()).Add(listener);

        public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener listener) => _LayoutChangeListeners?.Remove(listener);

        public virtual void RequestLayout()
        {
            for (View view = this; view != null; view = view.Parent as View)
            {
                view._LayoutRequested = true;
            }
            var root = RootView;
            if (root.IsAttachedToWindow && !root._LayoutPosted)
            {
                root._LayoutPosted = true;
                Post(() =>
                {
                    root._LayoutPosted = false;
                    if (root.IsAttachedToWindow)
                    {
                        root.DispatchLayout();
                        root.ViewTreeObserver.DispatchOnGlobalLayout();
                    }
                });
            }
        }

        // A layout pass over an attached hierarchy: views whose layout was requested or whose bounds changed run OnLayout and their layout-change listeners.
        internal virtual void DispatchLayout()
        {
            int oldRight = _Right, oldBottom = _Bottom;
            _Right = Width;
            _Bottom = Height;
            var changed = oldRight != _Right || oldBottom != _Bottom;
            if (changed || _LayoutRequested)
            {
                _LayoutRequested = false;
                OnLayout(changed, 0, 0, _Right, _Bottom);
                if (_LayoutChangeListeners != null)
                {
                    foreach (var listener in _LayoutChangeListeners.ToArray())
                    {
                        listener.OnLayoutChange(this, 0, 0, _Right, _Bottom, 0, 0, oldRight, oldBottom);
                    }
                }
                LayoutChange?.Invoke(this, new LayoutChangeEventArgs(0, 0, _Right, _Bottom, 0, 0, oldRight, oldBottom));
            }
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        public ViewTreeObserver ViewTreeObserver
        {
            get
            {
                var root = RootView;
                if (root != this && _Observer != null)
                {
                    root.ViewTreeObserver.Merge(_Observer);
                    _Observer = null;
                }
                return root._Observer ??= new ViewTreeObserver();
            }
        }

        public event EventHandler<TouchEventArgs> Touch;

        public void SetOnTouchListener(IOnTouchListener l) => _TouchListener = l;

        // The host's input: listeners first, then OnTouchEvent, which clicks on the up of a clickable, enabled view.
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_Enabled && _TouchListener != null && _TouchListener.OnTouch(this, e))
            {
                return true;
            }
            if (_Enabled && Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        /// <summary>
        /// A click fires on any Up in this stub, with no earlier Down, pressed state or bounds
        /// check, whereas Android clicks only when the Up ends a press that began on the view, and
        /// also handles long presses.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            var clickable = Clickable || HasOnClickListeners;
            if (_Enabled && clickable && e.Action == MotionEventActions.Up)
            {
                PerformClick();
            }
            return clickable;
        }

        public Animations.Animation Animation => _Animation;

        public void StartAnimation(Animations.Animation animation)
        {
            _Animation = animation;
            animation.Run();
        }

        public void ClearAnimation()
        {
            _Animation?.Cancel();
            _Animation = null;
        }

        public ViewPropertyAnimator Animate() => _Animator ??= new ViewPropertyAnimator(this);

        public virtual bool Selected { get; set; }

        public IViewParent Parent { get; internal set; }

        ViewGroup.LayoutParams _LayoutParameters;

        public virtual ViewGroup.LayoutParams LayoutParameters
        {
            get => _LayoutParameters;
            set
            {
                _LayoutParameters = value;
                RequestLayout();
            }
        }

        public event EventHandler Click;

        public void SetOnClickListener(IOnClickListener l)
        {
            _ClickListener = l;
            Clickable = true;
        }

        public bool HasOnClickListeners => _ClickListener != null || Click != null;

        public virtual bool PerformClick()
        {
            if (!HasOnClickListeners)
            {
                return false;
            }
            _ClickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public int ScrollX { get; private set; }

        public int ScrollY { get; private set; }

        public virtual void ScrollTo(int x, int y)
        {
            int oldX = ScrollX, oldY = ScrollY;
            if (oldX != x || oldY != y)
            {
                ScrollX = x;
                ScrollY = y;
                OnScrollChanged(x, y, oldX, oldY);
                ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, x, y, oldX, oldY));
            }
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        Android.OS.IBinder _WindowToken;

        public Android.OS.IBinder WindowToken => IsAttachedToWindow ? RootView._WindowToken ??= new Android.OS.Binder() : null;

        public bool ScrollbarFadingEnabled { get; set; } = true;

        public bool VerticalScrollBarEnabled { get; set; } = true;

        public bool HorizontalScrollBarEnabled { get; set; } = true;

        protected virtual void OnDraw(Android.Graphics.Canvas canvas)
        {
        }

        public bool IsAttachedToWindow { get; private set; }

        // The host calls DispatchAttachedToWindow() on a content root when it is shown in an activity's
        // window (and DispatchDetachedFromWindow() when it leaves); ViewGroup passes both on to its children,
        // and AddView/RemoveView do the same for views joining or leaving an attached hierarchy.
        public virtual void DispatchAttachedToWindow()
        {
            if (!IsAttachedToWindow)
            {
                IsAttachedToWindow = true;
                OnAttachedToWindow();
                if (Parent == null)
                {
                    RequestLayout();
                }
                List<(Action Action, long Delay)> queued;
                lock (this)
                {
                    queued = _RunQueue;
                    _RunQueue = null;
                }
                foreach (var item in queued ?? new List<(Action, long)>())
                {
                    PostDelayed(item.Action, item.Delay);
                }
            }
        }

        public virtual void DispatchDetachedFromWindow()
        {
            if (IsAttachedToWindow)
            {
                IsAttachedToWindow = false;
                OnDetachedFromWindow();
            }
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        List<(Action Action, long Delay)> _RunQueue;

        // As on Android, actions posted before the view is attached wait and are posted when it attaches (so they run after the first layout).
        public bool Post(Action action) => PostDelayed(action, 0);

        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => PostDelayed(action.Run, delayMillis);

        public bool PostDelayed(Action action, long delayMillis)
        {
            lock (this)
            {
                if (!IsAttachedToWindow)
                {
                    (_RunQueue ??= new List<(Action, long)>()).Add((action, delayMillis));
                    return true;
                }
            }
            return new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(action, delayMillis);
        }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;

        /// <summary>
        /// A view with Id NoId is found for FindViewById(NoId) in this stub, whereas Android's
        /// findViewById returns null for NO_ID.
        /// </summary>
        protected virtual View FindViewTraversal(int id) => id == Id ? this : null;

        public View RootView
        {
            get
            {
                View view = this;
                while (view.Parent is View parent)
                {
                    view = parent;
                }
                return view;
            }
        }

        public static View Inflate(Context context, int resource, ViewGroup root)
        {
            return LayoutInflater.From(context).Inflate(resource, root);
        }

        protected string ReadAttribute(IAttributeSet attrs, string name)
        {
            var value = attrs.GetAttributeValue("http://schemas.android.com/apk/res/android", name);
            if (value != null && value.StartsWith("@string/") && Context != null)
            {
                var id = Resources.GetIdentifier(value.Substring(8), "string", Context.PackageName);
                return id != 0 ? Resources.GetString(id) : value;
            }
            return value;
        }

        /// <summary>
        /// Only visibility, enabled and clickable are read here; Android's View also reads
        /// attributes such as id, padding, alpha and minHeight from XML.
        /// </summary>
        void ApplyAttributes(IAttributeSet attrs)
        {
            switch (ReadAttribute(attrs, "visibility"))
            {
                case "gone": _Visibility = ViewStates.Gone; break;
                case "invisible": _Visibility = ViewStates.Invisible; break;
            }
            if (ReadAttribute(attrs, "enabled") == "false")
            {
                _Enabled = false;
            }
            var clickable = ReadAttribute(attrs, "clickable");
            if (clickable != null)
            {
                Clickable = clickable == "true";
            }
        }
    }
}
