/*
 * Turns touch positions into a progress of 0..100 by their angle around the view's centre. It
 * draws a track circle, a progress arc starting at twelve o'clock, and a pointer dot at the arc's
 * end. Down, move and up/cancel touches drive the listener's start, change and stop callbacks.
 * SetProgress is private and called only from MoveTo, so every change comes from touch and reports
 * fromUser as true. The lock compares each new value with the previous one to stop wrapping across
 * the top.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Views
{
    /// <summary>
    /// A round dial turned with a finger: the pointer follows the touch around the circle and the
    /// progress runs 0..max clockwise from the top. With the lock enabled the progress stops at 0
    /// and max; without it, it wraps from max to 0 and back as the pointer passes the top.
    /// </summary>
    public class CircularSeekBarView : View
    {
        public interface OnCircularSeekBarChangeListener
        {
            void onProgressChanged(CircularSeekBarView circularSeekBar, int progress, bool fromUser);

            void onStopTrackingTouch(CircularSeekBarView seekBar);

            void onStartTrackingTouch(CircularSeekBarView seekBar);
        }

        private readonly float _StrokeWidth = Extensions.dpToPx(4);
        private readonly float _PointerRadius = Extensions.dpToPx(12);

        private OnCircularSeekBarChangeListener _Listener;
        private Paint _CirclePaint;
        private Paint _CircleProgressPaint;
        private Paint _PointerPaint;
        /// <summary>
        /// Fixed at 100, so getMax always returns 100 and each progress step covers 3.6 degrees.
        /// </summary>
        private const int _Max = 100;
        private int _Progress;
        /// <summary>
        /// Locking is on unless setLockEnabled(false) is called.
        /// </summary>
        private bool _LockEnabled = true;

        public CircularSeekBarView(Context context) : base(context)
        {
            Initialize();
        }

        public CircularSeekBarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CircularSeekBarView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private void Initialize()
        {
            _CirclePaint = NewPaint(Color.Gray, Paint.Style.Stroke);
            _CircleProgressPaint = NewPaint(Color.White, Paint.Style.Stroke);
            _PointerPaint = NewPaint(Color.White, Paint.Style.Fill);
        }

        private Paint NewPaint(Color color, Paint.Style style)
        {
            var paint = new Paint();
            paint.Color = color;
            paint.AntiAlias = true;
            paint.StrokeWidth = _StrokeWidth;
            paint.SetStyle(style);

            return paint;
        }

        public void setCircleColor(int color)
        {
            _CirclePaint.Color = new Color(color);
            Invalidate();
        }

        public void setCircleProgressColor(int color)
        {
            _CircleProgressPaint.Color = new Color(color);
            Invalidate();
        }

        public void setPointerColor(int color)
        {
            _PointerPaint.Color = new Color(color);
            Invalidate();
        }

        /// <summary>
        /// Affects only later touches; no redraw is needed because the current progress does not
        /// change.
        /// </summary>
        public void setLockEnabled(bool lockEnabled)
        {
            _LockEnabled = lockEnabled;
        }

        public void setOnSeekBarChangeListener(OnCircularSeekBarChangeListener listener)
        {
            _Listener = listener;
        }

        public int getMax()
        {
            return _Max;
        }

        public int getProgress()
        {
            return _Progress;
        }

        private void SetProgress(int progress, bool fromUser)
        {
            // Identical values are dropped, so the listener hears only real changes while the
            // finger moves within one step.
            if (_Progress == progress)
            {
                return;
            }

            _Progress = progress;
            Invalidate();

            _Listener?.onProgressChanged(this, progress, fromUser);
        }

        private float CircleRadius
        {
            // Subtracting the pointer radius keeps the pointer dot inside the view when it sits on
            // the circle's edge.
            get { return Math.Min(Width, Height) / 2f - _PointerRadius; }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _Listener?.onStartTrackingTouch(this);
                    MoveTo(e.GetX(), e.GetY());
                    // Returning true on Down claims the gesture, so the following Move, Up and
                    // Cancel events come here.
                    return true;

                case MotionEventActions.Move:
                    MoveTo(e.GetX(), e.GetY());
                    return true;

                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    _Listener?.onStopTrackingTouch(this);
                    return true;
            }

            return base.OnTouchEvent(e);
        }

        private void MoveTo(float x, float y)
        {
            // Angle clockwise from twelve o'clock, 0..360.
            var degrees = Math.Atan2(x - Width / 2f, Height / 2f - y) * 180 / Math.PI;
            // Atan2 yields -180..180, so touches on the left half come out negative; straight left
            // is -90 and becomes 270.
            if (degrees < 0)
            {
                degrees += 360;
            }

            // A touch straight right of centre (90 degrees) gives 25, straight below (180) gives
            // 50, straight left (270) gives 75; angles just under 360 round to 100, which the
            // modulo keeps as 100.
            var progress = (int)Math.Round(degrees / 360 * _Max) % (_Max + 1);

            // Locked, a jump across the top (from the last quarter to the first or back) holds the
            // progress at the end it came from.
            if (_LockEnabled)
            {
                // With integer thresholds 75 and 25: at 90, a move to 3 holds 100; at 10, a move
                // to 97 holds 0.
                if (_Progress > _Max * 3 / 4 && progress < _Max / 4)
                {
                    progress = _Max;
                }
                else if (_Progress < _Max / 4 && progress > _Max * 3 / 4)
                {
                    progress = 0;
                }
            }

            SetProgress(progress, true);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            var centerX = Width / 2f;
            var centerY = Height / 2f;
            var radius = CircleRadius;
            // Progress 25 sweeps 90 degrees, a quarter of the circle.
            var sweep = 360f * _Progress / _Max;

            canvas.DrawCircle(centerX, centerY, radius, _CirclePaint);
            // A start angle of -90 puts the arc's start at twelve o'clock, because Android
            // measures arc angles clockwise from three o'clock.
            canvas.DrawArc(new RectF(centerX - radius, centerY - radius, centerX + radius, centerY + radius), -90, sweep, false, _CircleProgressPaint);

            // Subtracting 90 turns the sweep into the same clockwise-from-three angle, so progress
            // 25 (sweep 90) gives angle 0 and puts the pointer straight right of centre.
            var pointerAngle = (sweep - 90) * Math.PI / 180;
            canvas.DrawCircle(centerX + radius * (float)Math.Cos(pointerAngle), centerY + radius * (float)Math.Sin(pointerAngle), _PointerRadius, _PointerPaint);
        }
    }
}
