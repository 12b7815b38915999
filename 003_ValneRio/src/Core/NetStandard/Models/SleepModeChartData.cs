/*
 * One sleep chart segment with start, end, duration, state and title; Duration is stored on its
 * own, not computed from the dates.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class SleepModeChartData
    {
        public DateTime StartDate;

        public DateTime EndDate;

        public double Duration;

        public SleepModeState SleepModeState;

        public string Title;
    }
}
