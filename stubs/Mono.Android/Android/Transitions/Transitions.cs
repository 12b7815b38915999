// Stand-in for Android.Transitions: transitions keep their settings; windows switch without animating.
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Graphics;
using Android.Views;

namespace Android.Transitions
{
    public abstract partial class Transition : Java.Lang.Object
    {
        public abstract partial class EpicenterCallback : Java.Lang.Object
        {
            public abstract Rect OnGetEpicenter(Transition transition);
        }

        public partial interface ITransitionListener : Android.Runtime.IJavaObject
        {
            void OnTransitionCancel(Transition transition);

            void OnTransitionEnd(Transition transition);

            void OnTransitionPause(Transition transition);

            void OnTransitionResume(Transition transition);

            void OnTransitionStart(Transition transition);
        }

        /// <summary>
        /// Exclusions are only recorded and nothing here reads them, where Android leaves excluded
        /// views out of the animation.
        /// </summary>
        readonly List<object> _ExcludedTargets = new List<object>();
        readonly List<ITransitionListener> _Listeners = new List<ITransitionListener>();

        public Transition AddListener(ITransitionListener listener)
        {
            _Listeners.Add(listener);
            return this;
        }

        public Transition RemoveListener(ITransitionListener listener)
        {
            _Listeners.Remove(listener);
            return this;
        }

        // Runs the transition as the window shows or leaves: no frames, start now and end after its duration.
        internal void Play()
        {
            foreach (var listener in _Listeners.ToArray())
            {
                listener.OnTransitionStart(this);
            }
            // The end is posted to the main Looper, so it fires only while that Looper runs, and
            // listeners never get pause, resume or cancel calls.
            new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
            {
                foreach (var listener in _Listeners.ToArray())
                {
                    listener.OnTransitionEnd(this);
                }
            }, Duration < 0 ? 300 : Duration);
        }

        public long Duration { get; private set; } = -1;

        public ITimeInterpolator Interpolator { get; private set; }

        public TransitionPropagation Propagation { get; set; }

        public EpicenterCallback Epicenter { get; private set; }

        public Transition SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public Transition SetInterpolator(ITimeInterpolator interpolator)
        {
            Interpolator = interpolator;
            return this;
        }

        public void SetEpicenterCallback(EpicenterCallback epicenterCallback) => Epicenter = epicenterCallback;

        public Transition ExcludeTarget(View target, bool exclude) => Exclude(target, exclude);

        public Transition ExcludeTarget(int targetId, bool exclude) => Exclude(targetId, exclude);

        Transition Exclude(object target, bool exclude)
        {
            if (target != null)
            {
                _ExcludedTargets.Remove(target);
                if (exclude)
                {
                    _ExcludedTargets.Add(target);
                }
            }
            return this;
        }
    }

    public partial class Fade : Transition
    {
    }

    public partial class Slide : Transition
    {
        public GravityFlags SlideEdge { get; set; } = GravityFlags.Bottom;
    }

    public abstract partial class TransitionPropagation : Java.Lang.Object
    {
    }

    public partial class SidePropagation : TransitionPropagation
    {
        public float PropagationSpeed { get; private set; } = 3f;

        public GravityFlags Side { get; private set; } = GravityFlags.Bottom;

        public void SetPropagationSpeed(float propagationSpeed) => PropagationSpeed = propagationSpeed;

        public void SetSide(GravityFlags side) => Side = side;
    }
}
