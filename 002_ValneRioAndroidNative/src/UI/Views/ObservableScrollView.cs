/*
 * A ScrollView that raises ScrollStopped once scrolling comes to rest, including after a fling. It
 * checks ScrollY every 100 ms through a Runnable that posts itself again, and fires the event when
 * two checks in a row see the same position. Checking starts when a finger lifts or the gesture is
 * cancelled, or when the position changes while no finger is down. A flag keeps only one chain of
 * checks running at a time.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Java.Lang;
using Android.Util;
using Microcharts;
using ValneRio.AndroidNative.Utils;
using SkiaSharp;
using View = Android.Views.View;
using SkiaSharp.Views.Android;
using AndroidX.CardView.Widget;

namespace ValneRio.AndroidNative.UI.Views
{
    public class ObservableScrollView : ScrollView, View.IOnTouchListener
    {
        private Runnable scrollerTask = null;
        private int initialPosition;

        /// <summary>
        /// Delay in milliseconds between position checks.
        /// </summary>
        private int newCheck = 100;

        /// <summary>
        /// Set while a check is queued. startScrollerTask returns early while it is set, so
        /// repeated scroll changes do not stack extra chains of checks.
        /// </summary>
        private bool _ScrollerTaskProccessing = false;
        private bool _Touched = false;

        public event EventHandler ScrollStopped;

        public ObservableScrollView(Context context) : base(context)
        {
            Initialize();
        }

        public ObservableScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ObservableScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            //Scroll End Listener
            SetOnTouchListener(this);
            scrollerTask = new Runnable(() =>
            {
                _ScrollerTaskProccessing = true;
                int newPosition = ScrollY;
                // Suppose ScrollY is 500 at start and 620 at the first check. The positions
                // differ, so 620 is stored and another check is queued. If the next check also
                // reads 620, the event fires.
                if (initialPosition - newPosition == 0)
                {
                    _ScrollerTaskProccessing = false;
                    ScrollStopped?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    initialPosition = ScrollY;
                    PostDelayed(scrollerTask, newCheck);
                }
            });
        }

        public void startScrollerTask()
        {
            if (_ScrollerTaskProccessing == true)
            {
                return;
            }

            initialPosition = ScrollY;
            _ScrollerTaskProccessing = true;
            PostDelayed(scrollerTask, newCheck);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
            {
                _Touched = false;
                startScrollerTask();
            }

            if(e.Action == MotionEventActions.Down)
            {
                _Touched = true;
            }

            // Returning false leaves the touch to ScrollView, so normal scrolling still works.
            return false;
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);

            // During a drag the finger keeps the view moving, so checking waits for the Up or
            // Cancel event instead.
            if(!_Touched)
            {
                startScrollerTask();
            }
        }
    }
}
