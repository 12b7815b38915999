// Stand-in for the smaller Android.Views types: tree observer, property animator, motion events, menus, soft input.
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.OS;
using Android.Runtime;

namespace Android.Views
{
    public partial interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);

        IMenuItem FindItem(int id);

        IMenuItem GetItem(int index);

        int Size();

        void Clear();
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }

        int GroupId { get; }

        int Order { get; }

        Java.Lang.ICharSequence TitleFormatted { get; }

        bool IsChecked { get; }

        IMenuItem SetChecked(bool @checked);
    }

    public partial class ViewTreeObserver : Java.Lang.Object
    {
        public partial interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }

        readonly List<IOnGlobalLayoutListener> _GlobalLayoutListeners = new List<IOnGlobalLayoutListener>();

        public event EventHandler GlobalLayout;

        /// <summary>
        /// Always true in this stub; Android's observer reports false once it has been merged into
        /// another one, after which it must be fetched again from the view.
        /// </summary>
        public bool IsAlive => true;

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _GlobalLayoutListeners.Add(listener);

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _GlobalLayoutListeners.Remove(listener);

        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => _GlobalLayoutListeners.Remove(listener);

        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in _GlobalLayoutListeners.ToArray())
            {
                listener.OnGlobalLayout();
            }
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }

        internal void Merge(ViewTreeObserver other)
        {
            _GlobalLayoutListeners.AddRange(other._GlobalLayoutListeners);
            GlobalLayout += other.GlobalLayout;
        }
    }

    public partial class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View _View;
        readonly List<Action<View>> _Changes = new List<Action<View>>();
        long _Duration = 300;
        long _StartDelay;
        Action _EndAction;
        Animator.IAnimatorListener _Listener;
        int _Run;

        internal ViewPropertyAnimator(View view)
        {
            _View = view;
        }

        ViewPropertyAnimator Change(Action<View> change)
        {
            _Changes.Add(change);
            return this;
        }

        public ViewPropertyAnimator Alpha(float value) => Change(v => v.Alpha = value);

        public ViewPropertyAnimator Rotation(float value) => Change(v => v.Rotation = value);

        public ViewPropertyAnimator TranslationX(float value) => Change(v => v.TranslationX = value);

        public ViewPropertyAnimator TranslationY(float value) => Change(v => v.TranslationY = value);

        public ViewPropertyAnimator SetDuration(long duration)
        {
            _Duration = duration;
            return this;
        }

        public ViewPropertyAnimator SetStartDelay(long startDelay)
        {
            _StartDelay = startDelay;
            return this;
        }

        /// <summary>
        /// The interpolator is ignored here; Android uses it to shape the animation's progress.
        /// </summary>
        public ViewPropertyAnimator SetInterpolator(ITimeInterpolator interpolator) => this;

        public ViewPropertyAnimator SetListener(Animator.IAnimatorListener listener)
        {
            _Listener = listener;
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Action action)
        {
            _EndAction = action;
            return this;
        }

        public void Start()
        {
            var changes = _Changes.ToArray();
            var endAction = _EndAction;
            var run = ++_Run;
            _Changes.Clear();
            _EndAction = null;
            // Unlike Android, which moves the properties frame by frame, this stub sets every
            // queued value at once after start delay plus duration. The listener gets only
            // OnAnimationEnd, with a null animator, and no start call.
            new Handler(Looper.MainLooper).PostDelayed(() =>
            {
                if (run != _Run)
                {
                    return;
                }
                foreach (var change in changes)
                {
                    change(_View);
                }
                _Listener?.OnAnimationEnd(null);
                endAction?.Invoke();
            }, _StartDelay + _Duration);
        }

        public void Cancel()
        {
            // Android's cancel also calls the listener's onAnimationCancel; here the pending run
            // is only dropped.
            _Run++;
            _Changes.Clear();
            _EndAction = null;
        }
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        AdjustUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        Fullscreen = 1024,
        TranslucentStatus = 67108864,
        TranslucentNavigation = 134217728,
        DrawsSystemBarBackgrounds = int.MinValue
    }

    public enum FeedbackConstants
    {
        LongPress = 0,
        VirtualKey = 1,
        KeyboardTap = 3,
        ClockTick = 4,
        ContextClick = 6
    }

    [Flags]
    public enum FeedbackFlags
    {
        IgnoreViewSetting = 1,
        IgnoreGlobalSetting = 2
    }

    [Flags]
    public enum ImportantForAutofill
    {
        Auto = 0,
        Yes = 1,
        No = 2,
        YesExcludeDescendants = 4,
        NoExcludeDescendants = 8
    }

    public partial class KeyEvent : Java.Lang.Object
    {
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4
    }

    public partial class MotionEvent : Java.Lang.Object
    {
        float _X, _Y;

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent { Action = action, _X = x, _Y = y };

        public MotionEventActions Action { get; private set; }

        public float GetX() => _X;

        public float GetY() => _Y;

        /// <summary>
        /// Same as GetX in this stub; Android gives the raw screen coordinate, not one relative to
        /// the view.
        /// </summary>
        public float RawX => _X;

    }
}
