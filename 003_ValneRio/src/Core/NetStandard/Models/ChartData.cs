/*
 * One chart value with its start date, sport-mode state and chart kind, as public fields.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class ChartData
    {
        public DateTime StartDate;

        public double Value;

        public SportModeState SportModeState;

        public ChartDataType ChartDataType;
    }
}
