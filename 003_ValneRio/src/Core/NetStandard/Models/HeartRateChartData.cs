/*
 * One heart-rate chart point from a start date: minimum, maximum and average rates, a label and a
 * date-label flag.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class HeartRateChartData
    {
        public DateTime StartDate;

        public double MinRate;

        public double MaxRate;

        public double AverageRate;

        public bool ShowDateLabel;

        public string Label;
    }
}
