// Stand-in for Android.Views.Animations: view animations do no frame work; they end after their offset and duration (finite ones) or when cleared.
using System;
using Android.Animation;
using Android.OS;

namespace Android.Views.Animations
{
    public partial interface IInterpolator : ITimeInterpolator
    {
    }

    public partial class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => input;
    }

    public partial class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => 1f - (1f - input) * (1f - input);
    }

    public partial class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => (float)(System.Math.Cos((input + 1) * System.Math.PI) / 2.0) + 0.5f;
    }

    public partial class OvershootInterpolator : Java.Lang.Object, IInterpolator
    {
        readonly float _Tension;

        public OvershootInterpolator() : this(2f)
        {
        }

        public OvershootInterpolator(float tension)
        {
            _Tension = tension;
        }

        public float GetInterpolation(float input)
        {
            input -= 1f;
            return input * input * ((_Tension + 1) * input + _Tension) + 1f;
        }
    }

    public partial class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1f;
    }

    public enum Dimension
    {
        Absolute = 0,
        RelativeToSelf = 1,
        RelativeToParent = 2
    }

    public enum RepeatMode
    {
        Restart = 1,
        Reverse = 2
    }

    public abstract partial class Animation : Java.Lang.Object
    {
        public partial class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }

        public partial class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }

        int _Run;

        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public long Duration { get; set; }

        public long StartOffset { get; set; }

        public bool FillAfter { get; set; }

        public int RepeatCount { get; set; }

        public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;

        public IInterpolator Interpolator { get; set; }

        public bool HasStarted { get; private set; }

        public bool HasEnded { get; private set; }

        internal void Run()
        {
            var run = ++_Run;
            HasStarted = true;
            HasEnded = false;
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            // RepeatCount -1 or int.MaxValue never ends without Cancel, while a finite count ends
            // after StartOffset + Duration × (RepeatCount + 1), e.g. 100 + 300 × 2 = 700 ms.
            if (RepeatCount >= 0 && RepeatCount < int.MaxValue)
            {
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    if (run == _Run)
                    {
                        Finish();
                    }
                }, StartOffset + Duration * (RepeatCount + 1L));
            }
        }

        public void Cancel()
        {
            if (HasStarted && !HasEnded)
            {
                Finish();
            }
        }

        // No frames run: the end is applied once (interpolated time 1) when the animation ends.
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        void Finish()
        {
            _Run++;
            HasEnded = true;
            // The end is applied whatever FillAfter says, where Android returns a view without
            // FillAfter to its unanimated state.
            ApplyTransformation(1f, new Transformation());
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }
    }

    public partial class AlphaAnimation : Animation
    {
        /// <summary>
        /// With no ApplyTransformation override the view's alpha is never changed, unlike Android's
        /// AlphaAnimation.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            FromAlpha = fromAlpha;
            ToAlpha = toAlpha;
        }

        public float FromAlpha { get; }

        public float ToAlpha { get; }
    }

    public partial class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees)
        {
            FromDegrees = fromDegrees;
            ToDegrees = toDegrees;
        }

        /// <summary>
        /// The pivot arguments are ignored, where Android rotates around that pivot.
        /// </summary>
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) : this(fromDegrees, toDegrees)
        {
        }

        public float FromDegrees { get; }

        public float ToDegrees { get; }
    }
}
