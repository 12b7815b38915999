// Stand-in for Microcharts (Entry, Chart, PointChart) and Microcharts.Droid (ChartView): plain holders of the chart data; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using SkiaSharp;

namespace Microcharts
{
    public enum PointMode
    {
        None,
        Circle,
        Square
    }

    public partial class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; } = SKColors.Black;

        public SKColor TextColor { get; set; } = SKColors.Gray;
    }

    public abstract partial class Chart
    {
        public IEnumerable<Entry> Entries { get; set; }

        public float LabelTextSize { get; set; } = 16;

        public float Margin { get; set; } = 20;

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        /// <summary>
        /// A plain property, 0 until set, while the library computes it from the entries' values
        /// when none is set.
        /// </summary>
        public float MaxValue { get; set; }

        public float MinValue { get; set; }
    }

    public partial class PointChart : Chart
    {
        public PointMode PointMode { get; set; } = PointMode.Circle;

        public float PointSize { get; set; } = 14;

        public float TopValue { get; set; }
    }
}

namespace Microcharts.Droid
{
    public partial class ChartView : Android.Views.View
    {
        Chart _Chart;

        public ChartView(Context context) : base(context)
        {
        }

        public ChartView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Chart Chart
        {
            get => _Chart;
            set
            {
                _Chart = value;
                Invalidate();
            }
        }

        // What the chart would show: each entry's label and value.
        public override string ToString()
        {
            return _Chart?.Entries == null ? "no chart" : string.Join(", ", _Chart.Entries.Select(e => (e.Label ?? "") + " " + e.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
