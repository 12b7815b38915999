/*
 * One distance reading over a start-to-end interval, with its data source.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class DistanceData
    {
        public DateTime StartDate;

        public DateTime EndDate;

        public double Distance;

        public HealthDataSource DataSource;
    }
}
