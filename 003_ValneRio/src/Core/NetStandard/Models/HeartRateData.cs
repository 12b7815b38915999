/*
 * One heart-rate reading over a start-to-end interval, with its data source and sport-mode state.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class HeartRateData
    {
        public DateTime StartDate;

        public DateTime EndDate;

        public double Rate;

        public HealthDataSource DataSource;

        public SportModeState SportModeState;
    }
}
