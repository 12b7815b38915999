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

        internal View DecorView => _Decor;

        public event EventHandler DismissEvent;

        public virtual void SetContentView(View view)
        {
            _Decor.RemoveAllViews();
            _Decor.AddView(view);
        }

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            Host.ScreenHost.AddDialog(this);
            _Decor.DispatchAttachedToWindow();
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

        public virtual void Cancel() => Dismiss();

        /// <summary>The back key while the dialog shows: it is cancelled.</summary>
        internal void OnBackPressed() => Cancel();
    }
}
