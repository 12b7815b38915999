/*
 * Groups the sport-mode samples of one session with its source and times. It derives the maximum
 * heart rate, the minimum heart rate and the total steps from the sample list. Each derived value
 * returns 0 for an empty list and also whenever its query throws, such as when the list has been
 * set to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValneRio.Core.NetStandard.Models
{
    public class SportModeSessionData
    {
        public HealthDataSource DataSource;
        public DateTime StartDate;
        public DateTime EndDate;

        public long MaxHeartRate
        {
            get
            {
                try
                {
                    if (!SportModeDataList.Any())
                        return 0;
                    // The cast to long drops the fraction, so 71.8 gives 71.
                    return (long)SportModeDataList.Max(x => x.HeartRate);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public long MinHeartRate
        {
            get
            {
                try
                {
                    // Samples with a heart rate of 0 or less are left out of the minimum. For
                    // example, readings of 0, 65 and 80 give 65, and a list with no positive
                    // reading gives 0.
                    if (!SportModeDataList.Any() || !SportModeDataList.Where(x => x.HeartRate > 0).Any())
                        return 0;
                    return (long)SportModeDataList.Where(x => x.HeartRate > 0).Min(x => x.HeartRate);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public long TotalSteps
        {
            get
            {
                try
                {
                    // Sum over an empty list is 0, so no emptiness check is needed here.
                    return (long)SportModeDataList.Sum(x => x.StepCount);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public List<SportModeData> SportModeDataList = new List<SportModeData>();
    }
}
