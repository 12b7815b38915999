// Stand-in for Android.App.Dialog: a window over an activity, kept by the host for the screen.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly FrameLayout _Decor;

        public Dialog(Context context)
            : this(context, 0)
        {
        }

        public Dialog(Context context, int themeResId)
        {
            Context = context;
            _Decor = new FrameLayout(context);
        }

        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        internal View DecorView => _Decor;

        internal string TitleText { get; set; }

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        public event EventHandler ShowEvent;

        public virtual void SetTitle(string title)
        {
            TitleText = title;
        }

        public virtual void SetContentView(View view)
        {
            _Decor.RemoveAllViews();
            _Decor.AddView(view);
        }

        public virtual void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, _Decor, false));
        }

        public virtual View FindViewById(int id) => _Decor.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => _Decor.FindViewById(id) as T;

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        bool _Created;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            if (!_Created)
            {
                _Created = true;
                OnCreate(null);
            }
            IsShowing = true;
            Host.ScreenHost.AddDialog(this);
            _Decor.DispatchAttachedToWindow();
            var handler = ShowEvent;
            if (handler != null)
            {
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => handler(this, EventArgs.Empty));
            }
        }

        /// <summary>Hides the dialog; as on Android, DismissEvent is posted, not raised here.</summary>
        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Host.ScreenHost.RemoveDialog(this);
            _Decor.DispatchDetachedFromWindow();
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => DismissEvent?.Invoke(this, EventArgs.Empty));
        }

        public virtual void Cancel()
        {
            if (IsShowing)
            {
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => CancelEvent?.Invoke(this, EventArgs.Empty));
            }
            Dismiss();
        }

        public virtual void Hide()
        {
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            if (Cancelable)
            {
                Cancel();
            }
        }
    }
}
