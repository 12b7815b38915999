// Stand-in for Android.Views.View: keeps its state, raises its events on the host's input; no drawing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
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

        public View(Context context)
        {
            Context = context;
        }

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

        public Java.Lang.Object GetTag(int key) => _KeyedTags != null && _KeyedTags.TryGetValue(key, out var value) ? value : null;

        public void SetTag(int key, Java.Lang.Object tag) => (_KeyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;

        public virtual ViewStates Visibility
        {
            get => _Visibility;
            set => _Visibility = value;
        }

        public virtual bool Enabled
        {
            get => _Enabled;
            set => _Enabled = value;
        }

        public virtual bool Clickable { get; set; }

        public virtual bool Selected { get; set; }

        public IViewParent Parent { get; internal set; }

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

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

        public int ScrollX { get; set; }

        public int ScrollY { get; set; }

        public virtual void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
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

        public bool Post(Action action)
        {
            return new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(action);
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            return new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(action, delayMillis);
        }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;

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
            if (ReadAttribute(attrs, "clickable") == "true")
            {
                Clickable = true;
            }
        }
    }
}
