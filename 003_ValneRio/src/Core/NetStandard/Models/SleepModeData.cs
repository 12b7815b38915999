/*
 * Describes one sleep segment with its source, a raw state code, start and end times and two
 * duration counters. DurationInMinutes measures the span between the times, and SleepModeState
 * reads the state code as a sleep phase.
 */
using System;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.Core.NetStandard.Models
{
    public class SleepModeData
    {
        public HealthDataSource DataSource;
        public int SleepState;
        public DateTime StartDate;
        public DateTime EndDate;
        public int Duration1;
        public int Duration2;

        public int DurationInMinutes
        {
            get
            {
                // An unset time (DateTime.MinValue) yields 0 rather than a span counted from year
                // 1.
                if (StartDate == DateTime.MinValue || EndDate == DateTime.MinValue)
                    return 0;
                return (int) (EndDate.ToLocalTime() - StartDate.ToLocalTime()).TotalMinutes;
            }
        }

        public SleepModeState SleepModeState
        {
            get
            {
                string query = SleepState.ToString("X");
                if (string.IsNullOrEmpty(query))
                    return SleepModeState.Awake;
                // Only the last hexadecimal digit of SleepState decides the phase. For example, 33
                // (0x21) ends in 1 and gives LightSleep, 18 (0x12) ends in 2 and gives DeepSleep,
                // and anything else gives Awake.
                switch (query.Substring(query.Length - 1, 1))
                {
                    case "1":
                        return SleepModeState.LightSleep;
                    case "2":
                        return SleepModeState.DeepSleep;
                    default:
                        return SleepModeState.Awake;
                }
            }
        }
    }
}
