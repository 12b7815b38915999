/*
 * Compound view that draws a heart-rate range chart with SkiaSharp inside a card. Reload stores
 * the entries and invalidates the canvas. The PaintSurface handler, hooked only while the view is
 * attached, then redraws from scratch. It draws seven evenly spaced horizontal grid lines,
 * labelled from Max down to Min in a right-hand column. For each entry it adds a dashed vertical
 * guide, an optional date label in the bottom band and a round-capped bar from MinRate to MaxRate.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Annotations;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using ValneRio.Core.NetStandard.Models;
using SkiaSharp;
using SkiaSharp.Views.Android;

namespace ValneRio.AndroidNative.UI.Views
{
    public class HeartRateChartView : LinearLayout
    {
        private SKCanvasView _SKCanvasView;
        private CardView _CardView;

        private float _ChartBottomMargin = 20;
        private float _ChartTopMargin = 20;

        /// <summary>
        /// Pixel width of each bar and of the gap before it. Both are 20 until a FitToSize pass
        /// overwrites them, and the last fitted values remain when the entries become empty.
        /// </summary>
        private float _ChartLineSpacing = 20;
        private float _ChartLineWidth = 20;

        public bool FitToSize = true;

        /// <summary>
        /// Heart-rate range mapped onto the chart height: Max sits on the top grid line and Min on
        /// the bottom one.
        /// </summary>
        public int Min = 40;
        public int Max = 175;

        private HeartRateChartData[] _Entries = new HeartRateChartData[] { };

        public HeartRateChartView(Context context) : base(context)
        {
            Initialize();
        }

        public HeartRateChartView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs);
        }

        public HeartRateChartView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        private void Initialize(IAttributeSet attributeSet = null, int defStyle = 0)
        {
            // Inflates the layout with this view as root, so the canvas and card looked up below
            // are its children.
            Inflate(Context, Resource.Layout.view_heart_rate_chart, this);

            _SKCanvasView = FindViewById<SKCanvasView>(Resource.Id.view_skcanvas);
            _CardView = FindViewById<CardView>(Resource.Id.view_skcanvas_card);

            _CardView.CardBackgroundColor = ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            _SKCanvasView.PaintSurface += _SKCanvasView_PaintSurface;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            // Unhooking here pairs with the hook on attach, so reattaching never adds a second
            // handler.
            _SKCanvasView.PaintSurface -= _SKCanvasView_PaintSurface;
        }

        private void _SKCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            // Pixel sizes of the date-label band along the bottom and the value-label column on
            // the right; the plot area is what remains.
            var bottomLabelHeight = 60;
            var sideLabelWidth = 80;

            var itemsCount = this._Entries.Length;

            var info = e.Info;
            var fullInternalWidth = info.Width - sideLabelWidth;

            if (this.FitToSize && itemsCount > 0)
            {
                // Integer division: a 1080 px canvas leaves a 1000 px plot, and 7 entries give 142
                // px slots, each split into a 71 px bar and a 71 px gap. The last bar then ends at
                // 71 + 6 × 142 + 71 = 994.
                var optimalWidth = fullInternalWidth / itemsCount;

                this._ChartLineWidth = optimalWidth / 2;
                this._ChartLineSpacing = optimalWidth / 2;
            }

            SKImageInfo curInfo = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            var linePaintActive = new SKPaint
            {
                Color = SKColor.Parse("#00bc98"),
                StrokeCap = SKStrokeCap.Round,
                IsAntialias = true
            };

            var x = _ChartLineSpacing;

            float minRate = this.Min;
            float maxRate = this.Max;

            // Vertical span from the top to the bottom grid line; for example, a 400 px canvas
            // leaves 400 − 60 − 20 − 20 = 300 px.
            var chartMinHeight = curInfo.Height - bottomLabelHeight - _ChartBottomMargin - _ChartTopMargin;

            var chartLinePaint = new SKPaint()
            {
                Color = SKColor.Parse("#888888"),
                StrokeCap = SKStrokeCap.Round,
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            };

            var chartLinePaintVariant = new SKPaint()
            {
                Color = SKColor.Parse("#444444"),
                StrokeCap = SKStrokeCap.Round,
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            };

            // 14 multiplied by the screen density, that is, 14 dp converted to pixels.
            float fontSize = 14 * Resources.System.DisplayMetrics.Density;

            var inactiveValuesTextPaint = new SKPaint
            {
                Color = SKColor.Parse("#888888"),
                IsAntialias = true,
                TextSize = fontSize
            };

            float activeTextFontSize = 14 * Resources.System.DisplayMetrics.Density;

            var activeValuesTextPaint = new SKPaint
            {
                Color = SKColor.Parse("#888888"),
                IsAntialias = true,
                TextSize = activeTextFontSize
            };

            // Six equal steps give seven lines. Each intermediate label is rounded, to even at .5,
            // after the subtraction, so the rounding carries forward. With Min 40 and Max 175 the
            // interval is 22.5 and the labels read 175, 152, 130, 108, 86, 64, 40.
            var actualInterval = (maxRate - minRate) / (6);

            var step = chartMinHeight / (6);
            var offset = _ChartTopMargin;
            var value = maxRate;

            // The top, middle and bottom lines use the lighter #888888 paint and the others use
            // #444444, while both label paints have the same colour and size. Labels start 8 px
            // into the side column and are nudged to sit roughly centred on their line.
            canvas.DrawRect(new SKRect(0, offset, fullInternalWidth, offset + 2), chartLinePaint);
            canvas.DrawText(value.ToString(), new SKPoint(fullInternalWidth + 8, offset + fontSize / 2 - 4), inactiveValuesTextPaint);

            offset = offset + step;
            value = value - actualInterval;

            value = (float)Math.Round(value);

            canvas.DrawText(value.ToString(), new SKPoint(fullInternalWidth + 8, offset + fontSize / 2 - 4), activeValuesTextPaint);
            canvas.DrawRect(new SKRect(0, offset, fullInternalWidth, offset + 2), chartLinePaintVariant);

            offset = offset + step;
            value = value - actualInterval;

            value = (float)Math.Round(value);

            canvas.DrawText(value.ToString(), new SKPoint(fullInternalWidth + 8, offset + fontSize / 2 - 4), activeValuesTextPaint);
            canvas.DrawRect(new SKRect(0, offset, fullInternalWidth, offset + 2), chartLinePaintVariant);

            offset = offset + step;
            value = value - actualInterval;

            value = (float)Math.Round(value);

            canvas.DrawText(value.ToString(), new SKPoint(fullInternalWidth + 8, offset + fontSize / 2 - 4), inactiveValuesTextPaint);
            canvas.DrawRect(new SKRect(0, offset, fullInternalWidth, offset + 2), chartLinePaint);

            value = value - actualInterval;
            value = (float)Math.Round(value);

            offset = offset + step;

            canvas.DrawText(value.ToString(), new SKPoint(fullInternalWidth + 8, offset + fontSize / 2 - 4), activeValuesTextPaint);
            canvas.DrawRect(new SKRect(0, offset, fullInternalWidth, offset + 2), chartLinePaintVariant);

            value = value - actualInterval;
            value = (float)Math.Round(value);

            offset = offset + step;

            canvas.DrawText(value.ToString(), new SKPoint(fullInternalWidth + 8, offset + fontSize / 2 - 4), activeValuesTextPaint);
            canvas.DrawRect(new SKRect(0, offset, fullInternalWidth, offset + 2), chartLinePaintVariant);

            // The bottom label is Min itself, not the running rounded value.
            value = minRate;
            offset = offset + step;

            canvas.DrawText(value.ToString(), new SKPoint(fullInternalWidth + 8, offset + fontSize / 2 - 4), inactiveValuesTextPaint);
            canvas.DrawRect(new SKRect(0, offset, fullInternalWidth, offset + 2), chartLinePaint);

            var verticalGridPaint = new SKPaint
            {
                Color = SKColor.Parse("#888888"),
                StrokeCap = SKStrokeCap.Round,
                Style = SKPaintStyle.Stroke,
                PathEffect = SKPathEffect.CreateDash(new float[] { 10, 10 }, 20),
                IsAntialias = true
            };

            var verticalGridPaintActive = new SKPaint
            {
                Color = SKColor.Parse("#444444"),
                StrokeCap = SKStrokeCap.Round,
                Style = SKPaintStyle.Stroke,
                PathEffect = SKPathEffect.CreateDash(new float[] { 10, 10 }, 20),
                IsAntialias = true
            };

            foreach (var entry in this._Entries)
            {
                // Pixels per beat. A rate maps to chartMinHeight − (rate − Min) × ppu + top
                // margin, so with 300 px and a 40 to 175 range, ppu ≈ 2.22 and a rate of 100 sits
                // near 186.7. If Max equals Min, the float division gives infinity or NaN rather
                // than throwing.
                var ppu = chartMinHeight / (maxRate - minRate);
                var yMax = chartMinHeight - ((float)entry.MaxRate - minRate) * ppu + _ChartTopMargin;
                var yMin = chartMinHeight - ((float)entry.MinRate - minRate) * ppu + _ChartTopMargin;

                var xCenterPoint = x + _ChartLineWidth / 2;

                // Labelled entries get a 2 px lighter dashed guide and a label centred under the
                // bar in the bottom band; the others get a 1 px darker guide.
                if (entry.ShowDateLabel)
                {
                    canvas.DrawRect(new SKRect(xCenterPoint, 0, xCenterPoint + 2, curInfo.Height - bottomLabelHeight), verticalGridPaint);

                    var labelSize = inactiveValuesTextPaint.MeasureText(entry.Label);
                    canvas.DrawText(entry.Label, new SKPoint(xCenterPoint - labelSize / 2, curInfo.Height - bottomLabelHeight / 2 + 8), inactiveValuesTextPaint);
                }
                else
                {
                    canvas.DrawRect(new SKRect(xCenterPoint, 0, xCenterPoint + 1, curInfo.Height - bottomLabelHeight), verticalGridPaintActive);
                }

                // An entry whose rates are both 0 keeps its slot and guide but draws no bar.
                if (entry.MinRate != 0 || entry.MaxRate != 0)
                {
                    linePaintActive.StrokeWidth = _ChartLineWidth;

                    // The ends are pulled in by half the stroke width because the round caps
                    // extend that far, so the bar's visible extent stays within yMax..yMin; a range
                    // shorter than the stroke width collapses to a single round dot at its centre.
                    var yTop = Math.Min(yMax + _ChartLineWidth / 2, (yMax + yMin) / 2);
                    var yBottom = Math.Max(yMin - _ChartLineWidth / 2, (yMax + yMin) / 2);
                    canvas.DrawLine(x + _ChartLineWidth / 2, yTop, x + _ChartLineWidth / 2, yBottom, linePaintActive);
                }

                x += _ChartLineWidth + _ChartLineSpacing;
            }

            // Paints are rebuilt on every pass, so each one, and both dash effects, are released
            // here.
            verticalGridPaint.PathEffect?.Dispose();
            verticalGridPaintActive.PathEffect?.Dispose();
            verticalGridPaint.Dispose();
            verticalGridPaintActive.Dispose();
            linePaintActive.Dispose();
            chartLinePaint.Dispose();
            chartLinePaintVariant.Dispose();
            inactiveValuesTextPaint.Dispose();
            activeValuesTextPaint.Dispose();
        }

        /// <summary>
        /// Keeps the array reference as given; a null array throws at Length on the next paint.
        /// </summary>
        public void Reload(HeartRateChartData[] entries)
        {
            _Entries = entries;

            _SKCanvasView.Invalidate();
        }
    }
}
