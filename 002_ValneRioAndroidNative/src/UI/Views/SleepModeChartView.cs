/*
 * A card holding a SkiaSharp canvas that draws one horizontal bar split into coloured segments,
 * with three labels for its start, middle and end. Reload stores the entries and label texts and
 * asks the canvas to repaint. The paint handler is attached only while the view is in a window, so
 * nothing is drawn before attachment.
 */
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
using System.Collections.Generic;
using Microcharts;
using ValneRio.AndroidNative.Utils;
using SkiaSharp;
using View = Android.Views.View;
using SkiaSharp.Views.Android;
using AndroidX.CardView.Widget;

namespace ValneRio.AndroidNative.UI.Views
{
    public class SleepModeChartView : LinearLayout
    {
        private SKCanvasView _SKCanvasView;
        private CardView _CardView;

        private TextView _Label1TextView;
        private TextView _Label2TextView;
        private TextView _Label3TextView;

        /// <summary>
        /// Starts empty, so a paint before any Reload draws only the cleared surface. Reload stores
        /// the caller's list itself rather than a copy, so later changes to that list appear on the
        /// next repaint.
        /// </summary>
        private List<ExtendedLineChartEntry> _Entries = new List<ExtendedLineChartEntry>();

        public SleepModeChartView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public SleepModeChartView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public SleepModeChartView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            Inflate(Context, Resource.Layout.SleepModeChartView, this);

            _SKCanvasView = FindViewById<SKCanvasView>(Resource.Id.SleepModeChartView_SKCanvasView);
            _CardView = FindViewById<CardView>(Resource.Id.SleepModeChartView_CardView);
            _CardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_PAGE_BACKGROUND);

            _Label1TextView = FindViewById<TextView>(Resource.Id.SleepModeChartView_Label1);
            Style.StyleLabel(_Label1TextView);
            _Label2TextView = FindViewById<TextView>(Resource.Id.SleepModeChartView_Label2);
            Style.StyleLabel(_Label2TextView);
            _Label3TextView = FindViewById<TextView>(Resource.Id.SleepModeChartView_Label3);
            Style.StyleLabel(_Label3TextView);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            _SKCanvasView.PaintSurface += _SKCanvasView_PaintSurface;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _SKCanvasView.PaintSurface -= _SKCanvasView_PaintSurface;
        }

        private void _SKCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var Scale = e.Info.Width / _SKCanvasView.Width;

            var Info = e.Info;
            var Surface = e.Surface;
            var Canvas = Surface.Canvas;

            // Clearing first stops segments from an earlier paint from showing where the new ones
            // are narrower or absent.
            Canvas.Clear();

            var paint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            };

            // Segments are laid out left to right in surface pixels. Each is as tall as the
            // surface and as wide as its ColumnSizeRatio times the full width. For example, a
            // width of 1000 with ratios 0.25, 0.5 and 0.25 gives rectangles spanning 0–250,
            // 250–750 and 750–1000.
            float x = 0;
            float fullWidth = e.Info.Width;
            foreach (var entry in _Entries)
            {
                paint.Color = entry.Color;
                // Ratios are used exactly as given. A total below 1 leaves the right end blank,
                // and a total above 1 runs past the edge.
                var segmentWidth = fullWidth * (float)entry.ColumnSizeRatio;
                Canvas.DrawRect(new SKRect(x, 0, x + segmentWidth, Info.Height), paint);

                x += segmentWidth;
            }

            // A new paint is created on every repaint, so it is released at the end of each one.
            paint.Dispose();
        }

        public void Reload(List<ExtendedLineChartEntry> entries, string labelStart, string labelMiddle, string labelEnd)
        {
            _Entries = entries;
            // Invalidate only queues a repaint; the bar is redrawn later through PaintSurface, and
            // only while the view is attached.
            _SKCanvasView.Invalidate();

            // Labels are plain text set independently of the bar; nothing here aligns them with
            // segment boundaries.
            _Label1TextView.Text = labelStart;
            _Label2TextView.Text = labelMiddle;
            _Label3TextView.Text = labelEnd;
        }
    }
}
