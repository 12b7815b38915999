/*
 * Holds one sport-mode sample: its time, heart rate, step count, source and the sport state it was
 * taken in.
 */
using System;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.Core.NetStandard.Models
{
    public class SportModeData
    {
        public DateTime StartDate;
        public double HeartRate;
        public double StepCount;
        public HealthDataSource DataSource;
        public SportModeState SportModeState;
    }
}
