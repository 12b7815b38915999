/*
 * Draws an arc progress indicator split across two SkiaSharp canvases, each holding one segment of
 * the arc with a grey track and a coloured fill. A value is mapped from the MinValue..MaxValue
 * range onto the full sweep of the current mode. The resulting angle is split so that the first
 * segment fills before the second one receives any fill. SetCircularValue and the
 * RevertCircularValue setter pick the mode, then either jump to the value or animate it from zero
 * through a ValueAnimator. Each animation frame stores AnimatedValue and repaints both canvases.
 * The paint handlers are subscribed only while the view is attached to a window.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using SkiaSharp;
using SkiaSharp.Views.Android;

using ValneRio.AndroidNative.UI;
using ValneRio.AndroidNative.Utils;

using Android.Graphics;
using Android.Animation;
using Android.Views.Animations;

namespace ValneRio.AndroidNative.UI.Views
{
    public class ProgressView : LinearLayout, ValueAnimator.IAnimatorUpdateListener
    {
        public enum ProgressViewMode
        {
            Circular = 0,
            RevertCircular,
        }

        private SKCanvasView _Progress1CanvasView;
        private SKCanvasView _Progress2CanvasView;

        private SKPaint _CircularPaint;
        private SKShader _Shader;

        /// <summary>
        /// Arc stroke width in pixels. Initialize sets it to 8 dp, or larger on tall screens.
        /// </summary>
        private int _StrokeWidth;

        /// <summary>
        /// Pixels taken off each canvas dimension before the smaller result is used as the side of
        /// the arc's square bounds.
        /// </summary>
        private float _Padding = 42;

        /// <summary>
        /// Re-entrancy flags. _Surface1Invalidating guards Progress2CanvasView_PaintSurface and
        /// _Surface2Invalidating guards Progress1CanvasView_PaintSurface; a paint that finds its
        /// flag already set returns without drawing.
        /// </summary>
        private bool _Surface1Invalidating;
        private bool _Surface2Invalidating;

        private float _LineProgressPadding;

        /// <summary>
        /// Circular angles in degrees. The first segment's track starts here with _SweepAngle1 on a
        /// canvas rotated 150 degrees; the second starts at _StartAngle2 with _SweepAngle2 and no
        /// rotation. The two sweeps add to -265, the full Circular range.
        /// </summary>
        public float _StartAngle1 = -10;
        /// <summary>
        /// Where the primary fill begins in Circular mode. It equals _StartAngle1 except while
        /// StepsProgressView moves it during its sync animation.
        /// </summary>
        public float _ProgressStartAngle1 = -10;
        public float _SweepAngle1 = -245;

        public float _StartAngle2 = -120;
        /// <summary>
        /// RevertCircular angles. The first segment spans 20 degrees from 45; the second spans 235
        /// degrees from 0 on a canvas rotated 75 degrees. Together they give a 255-degree range.
        /// </summary>
        private float _RevertStartAngle1 = 45;
        private float _RevertStartAngle2;
        public float _SweepAngle2 = -20;

        private float _RevertSweepAngle1 = 20;
        private float _RevertSweepAngle2 = 235;

        private ProgressViewMode _Mode;

        private double _MinValue;
        private double _MaxValue;

        /// <summary>
        /// Target of the last SetCircularValue call. The angle mapping reads it only until
        /// AnimatedValue has been set.
        /// </summary>
        private double _CircularValue;

        /// <summary>
        /// double.MinValue means no value has been jumped to or animated yet. The angle methods
        /// compare it with float.MinValue, which is larger, so until then they fall back to the
        /// stored target.
        /// </summary>
        public double AnimatedValue = double.MinValue;
        /// <summary>
        /// True from PlayAnimation until the animator's AnimationEnd fires.
        /// </summary>
        private bool _ValueAnimating;
        private ValueAnimator _ValueAnimator;
        private double _RevertCircularValue;

        public ProgressView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public ProgressView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public ProgressView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        public float LineProgressPadding
        {
            get
            {
                return _LineProgressPadding;
            }
            set
            {
                _LineProgressPadding = value;
            }
        }


        /// <summary>
        /// The setter repaints only _Progress1CanvasView. The value setters that change the mode
        /// also repaint the other canvas, either by jumping or through the animation frames.
        /// </summary>
        public ProgressViewMode Mode
        {
            get
            {
                return _Mode;
            }
            set
            {
                _Mode = value;
                _Progress1CanvasView.Invalidate();
            }
        }

        /// <summary>
        /// Changing the range does not repaint; the new range is used at the next paint, such as
        /// the one a later value change triggers.
        /// </summary>
        public double MinValue
        {
            get
            {
                return _MinValue;
            }
            set
            {
                _MinValue = value;
            }
        }

        public double MaxValue
        {
            get
            {
                return _MaxValue;
            }
            set
            {
                _MaxValue = value;
            }
        }

        /// <summary>
        /// Animated calls always start from 0 rather than from the value currently shown, so the
        /// fill grows again from empty on every call.
        /// </summary>
        public void SetCircularValue(double value, bool animated = true)
        {
            _CircularValue = value;

            var fromValue = (double)0;
            var toValue = value;

            Mode = ProgressViewMode.Circular;

            // Jumps when the value is 0 or animated is false. The second clause always holds,
            // because _CircularValue was just set to value. Ending a running animator also fires
            // its AnimationEnd.
            if (Math.Abs(fromValue - toValue) < 0.000001d && Math.Abs(_CircularValue - toValue) < 0.000001d || animated == false)
            {
                _ValueAnimator?.End();
                AnimatedValue = value;
                _Progress1CanvasView.Invalidate();
                _Progress2CanvasView.Invalidate();

                return;
            }

            // PlayAnimation cancels an animation that is still running and starts again toward
            // the new target.
            PlayAnimation(fromValue, toValue);
        }

        /// <summary>
        /// Unlike SetCircularValue, this setter cannot skip the animation: any non-zero value
        /// animates from 0 over 960 ms.
        /// </summary>
        public double RevertCircularValue
        {
            get
            {
                return _RevertCircularValue;
            }
            // As in SetCircularValue, a zero value here jumps straight to the final state.
            set
            {
                _RevertCircularValue = value;

                var fromValue = (double)0;
                var toValue = value;

                Mode = ProgressViewMode.RevertCircular;

                if (Math.Abs(fromValue - toValue) < 0.000001d && Math.Abs(RevertCircularValue - toValue) < 0.000001d)
                {
                    _ValueAnimator?.End();
                    AnimatedValue = value;
                    _Progress1CanvasView.Invalidate();
                    _Progress2CanvasView.Invalidate();
                    return;
                }

                PlayAnimation(fromValue, toValue);
            }
        }

        /// <summary>
        /// Maps the current value onto the 255-degree Revert range. The value is offset by
        /// MinValue, capped at MaxValue - MinValue and scaled. For example, min 0, max 100 and
        /// value 50 give 0.5 × 255 = 127.5 degrees. Values below MinValue are not capped and give a
        /// negative angle.
        /// </summary>
        private double GetRevertProgressAngle()
        {
            double range = MaxValue - MinValue;
            var vaue = RevertCircularValue;
            if (AnimatedValue > float.MinValue)
            {
                vaue = AnimatedValue;
            }

            vaue -= MinValue;

            if (vaue > range)
            {
                vaue = range;
            }

            var percentage = (vaue) / (range) * 100;

            return (percentage / 100) * (_RevertSweepAngle1 + _RevertSweepAngle2);
        }

        /// <summary>
        /// First Revert segment's share, capped at its 20-degree sweep. For example, 127.5 becomes
        /// 20 and 12 stays 12.
        /// </summary>
        private double GetRevertProgressAngle1()
        {
            var full = GetRevertProgressAngle();
            if (full > _RevertSweepAngle1)
            {
                return _RevertSweepAngle1;
            }
            return full;
        }

        /// <summary>
        /// Remainder past the first segment, used for the second one. For example, 127.5 gives
        /// 107.5, and anything under 20 gives 0.
        /// </summary>
        private double GetRevertProgressAngle2()
        {
            var full = GetRevertProgressAngle();
            if (full < _RevertSweepAngle1)
            {
                return 0;
            }

            return full - _RevertSweepAngle1;
        }

        /// <summary>
        /// StepsProgressView calls this after moving _ProgressStartAngle1 so that both canvases
        /// repaint.
        /// </summary>
        public void InvalidateProgressCanvasViews()
        {
            _Progress1CanvasView.Invalidate();
            _Progress2CanvasView.Invalidate();
        }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            Inflate(Context, Resource.Layout.ProgressView, this);

            _StrokeWidth = 8.dpToPx();
            // Height in pixels divided by density is the screen height in dp. Above 800 dp the
            // stroke grows in proportion: 960 dp gives (int)(1.2 × 10) = 12 dp instead of 8.
            var scaledDensity = (double)Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
            if (scaledDensity > 800)
            {
                int dpSize = (int)((scaledDensity / 800) * 10);
                _StrokeWidth = dpSize.dpToPx();
            }

            _Progress1CanvasView = FindViewById<SKCanvasView>(Resource.Id.Progress1CanvasView);
            _Progress2CanvasView = FindViewById<SKCanvasView>(Resource.Id.Progress2CanvasView);
        }


        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Subscribed here and removed in OnDetachedFromWindow, so each attach adds exactly one
            // handler per canvas.
            _Progress1CanvasView.PaintSurface += Progress1CanvasView_PaintSurface;
            _Progress2CanvasView.PaintSurface += Progress2CanvasView_PaintSurface;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _Progress1CanvasView.PaintSurface -= Progress1CanvasView_PaintSurface;
            _Progress2CanvasView.PaintSurface -= Progress2CanvasView_PaintSurface;
        }

        /// <summary>
        /// Paints the first segment: the track in the empty colour, then the primary-coloured fill
        /// from GetProgressAngle1 or GetRevertProgressAngle1. Any exception ends the paint quietly,
        /// and the finally block always clears _Surface1Invalidating.
        /// </summary>
        private void Progress2CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            try
            {
                if (_Surface1Invalidating)
                {
                    return;
                }
                _Surface1Invalidating = true;

                var info = e.Info;

                var width = info.Width;
                var height = info.Height;

                // The arc fits a centred square whose side is the smaller dimension minus
                // _Padding. For example, a 300×200 px canvas gives side 158 at x 71, y 21.
                var min = Math.Min(width - _Padding, height - _Padding);
                float x = width / 2 - min / 2;
                float y = height / 2 - min / 2;

                var surface = e.Surface;
                var canvas = surface.Canvas;

                canvas.Clear();

                float yy = y + LineProgressPadding;
                float ww = y + min - LineProgressPadding * 2;

                var progress1RectF = new SKRect(x, y, x + min, y + min);
                var progress1SKPaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = SKColor.Parse(Style.COLOR_CHART_EMPTY.ToHexFromColor()),
                    StrokeWidth = _StrokeWidth,
                    StrokeCap = SKStrokeCap.Round,
                    IsAntialias = true
                };

                var mode = Mode;

                switch (mode)
                {
                    case ProgressViewMode.Circular:
                        {
                            using (var path = new SKPath())
                            {
                                path.AddArc(progress1RectF, _StartAngle1, _SweepAngle1);
                                // The rotation applies to the canvas, not the path, and it stays
                                // in effect for the fill drawn later in this handler, so the track
                                // and the fill share the rotated frame.
                                canvas.RotateDegrees(150, info.Width / 2, info.Height / 2);
                                canvas.DrawPath(path, progress1SKPaint);
                            }
                        }
                        break;
                    case ProgressViewMode.RevertCircular:
                        {
                            using (var path = new SKPath())
                            {
                                path.AddArc(progress1RectF, _RevertStartAngle1, _RevertSweepAngle1);
                                canvas.DrawPath(path, progress1SKPaint);
                            }
                        }
                        break;
                }


                //Progress
                progress1SKPaint.Dispose();
                // The shared paint and shader left by the previous paint, from either handler, are
                // disposed before new ones replace them.
                _CircularPaint?.Dispose();
                _Shader?.Dispose();
                progress1RectF = new SKRect(x, y, x + min, y + min);

                {
                    var currentMode = Mode;

                    switch (currentMode)
                    {
                        case ProgressViewMode.Circular:
                            {
                                // This angle is negative and clamped so the segment never sweeps
                                // past _SweepAngle1. The fill starts at _ProgressStartAngle1
                                // rather than _StartAngle1, so the sync animation can slide it.
                                var pp = (float)GetProgressAngle1();

                                _Shader = SKShader.CreateColor(SKColor.Parse(Style.COLOR_CHART_PRIMARY.ToHexFromColor()));

                                _CircularPaint = new SKPaint()
                                {
                                    Style = SKPaintStyle.Stroke,
                                    StrokeWidth = _StrokeWidth,
                                    StrokeCap = SKStrokeCap.Round,
                                    Shader = _Shader,
                                    IsAntialias = true
                                };

                                using (var path = new SKPath())
                                {
                                    path.AddArc(progress1RectF, _ProgressStartAngle1, pp);
                                    canvas.DrawPath(path, _CircularPaint);
                                }
                            }
                            break;
                        case ProgressViewMode.RevertCircular:
                            {
                                var pp = (float)GetRevertProgressAngle1();

                                _Shader = SKShader.CreateColor(SKColor.Parse(Style.COLOR_CHART_PRIMARY.ToHexFromColor()));

                                _CircularPaint = new SKPaint()
                                {
                                    Style = SKPaintStyle.Stroke,
                                    StrokeWidth = _StrokeWidth,
                                    StrokeCap = SKStrokeCap.Round,
                                    Shader = _Shader,
                                    IsAntialias = true
                                };

                                using (var path = new SKPath())
                                {
                                    path.AddArc(progress1RectF, _RevertStartAngle1, pp);
                                    canvas.DrawPath(path, _CircularPaint);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                _Surface1Invalidating = false;
            }
        }

        /// <summary>
        /// Paints the second segment the same way: the track, then the secondary-coloured fill from
        /// GetProgressAngle2 or GetRevertProgressAngle2.
        /// </summary>
        private void Progress1CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            if (_Surface2Invalidating)
            {
                return;
            }
            _Surface2Invalidating = true;

            var info = e.Info;

            var width = info.Width;
            var height = info.Height;

            var min = Math.Min(width - _Padding, height - _Padding);
            float x = width / 2 - min / 2;
            float y = height / 2 - min / 2;

            var surface = e.Surface;
            var canvas = surface.Canvas;

            canvas.Clear();

            var progress1RectF = new SKRect(x, y, x + min, y + min);

            var progress1SKPaint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                StrokeWidth = _StrokeWidth,
                StrokeCap = SKStrokeCap.Round,
                IsAntialias = true
            };

            using (var path = new SKPath())
            {
                if (Mode == ProgressViewMode.Circular)
                {
                    path.AddArc(progress1RectF, _StartAngle2, _SweepAngle2);
                    progress1SKPaint.Color = SKColor.Parse(Style.COLOR_CHART_EMPTY.ToHexFromColor());
                }
                else if (Mode == ProgressViewMode.RevertCircular)
                {
                    path.AddArc(progress1RectF, _RevertStartAngle2, _RevertSweepAngle2);
                    // The 75-degree rotation is set after the path is built but before drawing,
                    // and it applies to every later draw in this paint, including the fill.
                    canvas.RotateDegrees(75, info.Width / 2, info.Height / 2);
                    progress1SKPaint.Color = SKColor.Parse(Style.COLOR_CHART_EMPTY.ToHexFromColor());
                }

                canvas.DrawPath(path, progress1SKPaint);
            }

            //Progress
            progress1RectF = new SKRect(x, y, x + min, y + min);

            progress1SKPaint.Dispose();
            progress1SKPaint = new SKPaint();

            float p = 0;

            if (Mode == ProgressViewMode.Circular)
            {
                // Stays zero until the value passes the first segment; after that it is the excess
                // beyond _SweepAngle1.
                p = (float)GetProgressAngle2();

                progress1SKPaint.Dispose();

                progress1SKPaint = new SKPaint()
                {
                    Style = SKPaintStyle.Stroke,
                    Color = SKColor.Parse(Style.COLOR_CHART_SECONDARY.ToHexFromColor()),
                    StrokeWidth = _StrokeWidth,
                    StrokeCap = SKStrokeCap.Round,
                    IsAntialias = true
                };


                using (var path = new SKPath())
                {
                    if (Mode == ProgressViewMode.Circular)
                    {
                        path.AddArc(progress1RectF, _StartAngle2, p);
                    }
                    else if (Mode == ProgressViewMode.RevertCircular)
                    {
                        path.AddArc(progress1RectF, _RevertStartAngle2, p);
                    }

                    canvas.DrawPath(path, progress1SKPaint);
                }
            }
            else if (Mode == ProgressViewMode.RevertCircular)
            {
                p = (float)GetRevertProgressAngle2();

                // In Revert mode this handler also replaces the shared _CircularPaint and _Shader,
                // so whichever handler ran last owns them.
                _CircularPaint?.Dispose();
                _Shader?.Dispose();

                _Shader = SKShader.CreateColor(SKColor.Parse(Style.COLOR_CHART_SECONDARY.ToHexFromColor()));

                _CircularPaint = new SKPaint()
                {
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = _StrokeWidth,
                    StrokeCap = SKStrokeCap.Round,
                    Shader = _Shader,
                    IsAntialias = true
                };

                using (var path = new SKPath())
                {
                    if (Mode == ProgressViewMode.Circular)
                    {
                        path.AddArc(progress1RectF, _StartAngle2, p);
                    }
                    else if (Mode == ProgressViewMode.RevertCircular)
                    {
                        path.AddArc(progress1RectF, _RevertStartAngle2, p);
                    }

                    canvas.DrawPath(path, _CircularPaint);
                }
            }

            progress1SKPaint.Dispose();
            _Surface2Invalidating = false;
        }

        /// <summary>
        /// Same mapping for Circular over the -265-degree total. Example: min 0, max 100, value 50
        /// gives -132.5 degrees. The range is max minus min, and the value is offset by min.
        /// </summary>
        private double GetProgressAngle()
        {
            double range = MaxValue;
            var vaue = _CircularValue;
            var totalRange = range - MinValue;
            // Before the first set, AnimatedValue is double.MinValue and the stored target is
            // used. After that, the jumped or animated value always wins.
            if (AnimatedValue > float.MinValue)
            {
                vaue = AnimatedValue;
            }

            vaue -= MinValue;

            if (vaue > totalRange)
            {
                // Only the upper end is capped. A value below MinValue gives a positive angle,
                // which GetProgressAngle1 passes through unchanged and GetProgressAngle2 turns
                // into 0.
                vaue = totalRange;
            }

            var percentage = (vaue) / (totalRange) * 100;

            return (percentage / 100) * (_SweepAngle1 + _SweepAngle2);
        }

        /// <summary>
        /// First segment's share, with angles beyond -245 clamped. For example, -265 (value at max)
        /// gives -245, and -132.5 stays as it is.
        /// </summary>
        private double GetProgressAngle1()
        {
            var full = GetProgressAngle();
            if (full < _SweepAngle1)
            {
                return _SweepAngle1;
            }
            return full;
        }

        /// <summary>
        /// Second segment's share: zero while the full angle lies within the first segment,
        /// otherwise the excess. For example, -265 gives -20.
        /// </summary>
        private double GetProgressAngle2()
        {
            var full = GetProgressAngle();
            if (full > _SweepAngle1)
            {
                return 0;
            }

            return full - _SweepAngle1;
        }

        /// <summary>
        /// Each call builds a new animator. A running one is cancelled first; the new one animates
        /// floats from "from" to "to" over 960 ms with deceleration and reports every frame to
        /// OnAnimationUpdate.
        /// </summary>
        public void PlayAnimation(double from, double to)
        {
            if (_ValueAnimating)
            {
                _ValueAnimator?.Cancel();
            }

            _ValueAnimating = true;

            _ValueAnimator = ValueAnimator.OfFloat(new float[] { (float)from, (float)to });
            _ValueAnimator.AddUpdateListener(this);
            _ValueAnimator.AnimationEnd += ValueAnimator_AnimationEnd;
            _ValueAnimator.SetDuration(960);
            _ValueAnimator.SetInterpolator(new DecelerateInterpolator());
            _ValueAnimator.Start();
        }

        private void ValueAnimator_AnimationEnd(object sender, EventArgs e)
        {
            // The flag is cleared only here. A running animation is cancelled by the next
            // PlayAnimation call, which also ends up here.
            _ValueAnimating = false;

            ((ValueAnimator)sender).AnimationEnd -= ValueAnimator_AnimationEnd;

            // Final repaint once the animator stops, whether it finished, was ended by a jump or
            // was cancelled by the next PlayAnimation.
            _Progress1CanvasView.Invalidate();
            _Progress2CanvasView.Invalidate();
        }

        /// <summary>
        /// Stores each frame's value for the angle methods. It skips _Progress1CanvasView while
        /// _Surface1Invalidating is set and _Progress2CanvasView while _Surface2Invalidating is
        /// set.
        /// </summary>
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            AnimatedValue = (double)animation.AnimatedValue;

            if (_Surface1Invalidating == false)
            {
                _Progress1CanvasView.Invalidate();
            }
            if (_Surface2Invalidating == false)
            {
                _Progress2CanvasView.Invalidate();
            }
        }
    }
}
