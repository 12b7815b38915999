namespace Microcharts
{
    /// <summary>
    /// A chart entry that also carries how much of the row it takes, as a share of the whole
    /// (0..1); the sleep chart draws each sleep phase as a segment of that width.
    /// </summary>
    public class ExtendedLineChartEntry : Entry
    {
        public ExtendedLineChartEntry(float value) : base(value)
        {
        }

        public double ColumnSizeRatio { get; set; }
    }
}
