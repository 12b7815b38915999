/*
 * Groups the sleep segments of one session with its source and start and end times. The segment
 * list starts empty, not null.
 */
using System;
using System.Collections.Generic;

namespace ValneRio.Core.NetStandard.Models
{
    public class SleepModeSessionData
    {
        public HealthDataSource DataSource;
        public DateTime StartDate;
        public DateTime EndDate;
        public List<SleepModeData> SleepModeDataList = new List<SleepModeData>();
    }
}
