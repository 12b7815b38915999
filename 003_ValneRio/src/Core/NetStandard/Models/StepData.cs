/*
 * Holds a step count measured between a start and end time, together with its data source.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class StepData
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public double Steps;
        public HealthDataSource DataSource;
    }
}
