// Stand-in for Android.Animation: animators do no frame work; after their delay and duration they deliver the end value and end events on the UI thread.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Animation
{
    public partial interface ITimeInterpolator : IJavaObject
    {
        float GetInterpolation(float input);
    }

    public enum ValueAnimatorRepeatMode
    {
        Restart = 1,
        Reverse = 2
    }

    public abstract partial class Animator : Java.Lang.Object
    {
        public partial interface IAnimatorListener : IJavaObject
        {
            void OnAnimationCancel(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationRepeat(Animator animation);

            void OnAnimationStart(Animator animation);
        }

        readonly List<IAnimatorListener> _Listeners = new List<IAnimatorListener>();
        int _Run;

        public event EventHandler AnimationStart;

        public event EventHandler AnimationEnd;

        public event EventHandler AnimationCancel;

        public long Duration { get; set; } = 300;

        public long StartDelay { get; set; }

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Always the same as IsRunning here, while Android's IsRunning stays false during the
        /// start delay, when IsStarted is already true.
        /// </summary>
        public bool IsStarted => IsRunning;

        public ITimeInterpolator Interpolator { get; set; }

        public void SetInterpolator(ITimeInterpolator value) => Interpolator = value;

        public void AddListener(IAnimatorListener listener) => _Listeners.Add(listener);

        public void RemoveListener(IAnimatorListener listener) => _Listeners.Remove(listener);

        public void RemoveAllListeners()
        {
            _Listeners.Clear();
            AnimationStart = null;
            AnimationEnd = null;
            AnimationCancel = null;
        }

        protected virtual long TotalDuration => Duration;

        public virtual void Start()
        {
            var run = ++_Run;
            IsRunning = true;
            foreach (var listener in _Listeners.ToArray())
            {
                listener.OnAnimationStart(this);
            }
            AnimationStart?.Invoke(this, EventArgs.Empty);
            // OnAnimationRepeat is never called in this stub, while Android calls it at each
            // repetition.
            if (TotalDuration >= 0)
            {
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    if (run == _Run && IsRunning)
                    {
                        End();
                    }
                }, StartDelay + TotalDuration);
            }
        }

        public virtual void End()
        {
            // Ending an animator that is not running does nothing here, while Android's
            // ValueAnimator then starts it, sets the end value and sends the start and end events.
            if (!IsRunning)
            {
                return;
            }
            OnEndValue();
            Finish();
        }

        public virtual void Cancel()
        {
            if (!IsRunning)
            {
                return;
            }
            foreach (var listener in _Listeners.ToArray())
            {
                listener.OnAnimationCancel(this);
            }
            AnimationCancel?.Invoke(this, EventArgs.Empty);
            Finish();
        }

        void Finish()
        {
            IsRunning = false;
            _Run++;
            foreach (var listener in _Listeners.ToArray())
            {
                listener.OnAnimationEnd(this);
            }
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnEndValue()
        {
        }
    }

    public partial class ValueAnimator : Animator
    {
        public const int Infinite = -1;

        public partial interface IAnimatorUpdateListener : IJavaObject
        {
            void OnAnimationUpdate(ValueAnimator animation);
        }

        public partial class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }

        readonly List<IAnimatorUpdateListener> _UpdateListeners = new List<IAnimatorUpdateListener>();
        object[] _Values;

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { _Values = Array.ConvertAll(values, v => (object)v) };

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { _Values = Array.ConvertAll(values, v => (object)v) };

        public static ValueAnimator OfArgb(params int[] values) => OfInt(values);

        public int RepeatCount { get; set; }

        public ValueAnimatorRepeatMode RepeatMode { get; set; } = ValueAnimatorRepeatMode.Restart;

        public Java.Lang.Object AnimatedValue { get; private set; }

        public float AnimatedFraction { get; private set; }

        public ValueAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public void AddUpdateListener(IAnimatorUpdateListener listener) => _UpdateListeners.Add(listener);

        public void RemoveUpdateListener(IAnimatorUpdateListener listener) => _UpdateListeners.Remove(listener);

        public void RemoveAllUpdateListeners()
        {
            _UpdateListeners.Clear();
            Update = null;
        }

        protected override long TotalDuration => RepeatCount < 0 ? -1 : Duration * (RepeatCount + 1L);

        public override void Start()
        {
            SetValue(_Values[0], 0f);
            base.Start();
        }

        protected override void OnEndValue()
        {
            var reversed = RepeatMode == ValueAnimatorRepeatMode.Reverse && RepeatCount % 2 == 1;
            SetValue(reversed ? _Values[0] : _Values[_Values.Length - 1], reversed ? 0f : 1f);
        }

        void SetValue(object value, float fraction)
        {
            AnimatedValue = value is float f ? new Java.Lang.Float(f) : new Java.Lang.Integer((int)value);
            AnimatedFraction = fraction;
            foreach (var listener in _UpdateListeners.ToArray())
            {
                listener.OnAnimationUpdate(this);
            }
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }
    }
}
