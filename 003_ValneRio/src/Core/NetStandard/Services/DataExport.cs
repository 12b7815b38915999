/*
 * Groups arrays of step, distance, heart-rate, daily-step, sport and sleep records for one export.
 */
namespace ValneRio.Core.NetStandard.Services
{
    using ValneRio.Core.NetStandard.Models;
    public class DataExport
    {
        public StepData[] StepData;
        public DistanceData[] DistanceData;
        public HeartRateData[] HeartRateData;
        public StepData[] DailyStepData;
        public SportModeData[] SportData;
        public SleepModeData[] SleepData;
    }
}
