/*
 * Holds a user's profile and device settings as public fields: personal details, goals, units,
 * tracking switches and workout recording options. The constructor only sets StepsGoal to 10000,
 * and every other field keeps its type default until assigned. Age is kept as text, and AgeInt
 * turns it into a number.
 */
using ValneRio.Core.NetStandard.ViewModels;

namespace ValneRio.Core.NetStandard.Models
{
    public class Registration
    {
        public Registration()
        {
            StepsGoal = 10000;
        }

        public WeeklyWorkoutGoal WeeklyWorkoutGoal;
        public HeartRateRecordTime HeartRateRecordTime;
        public WorkoutHeartRateRecordTime WorkoutHeartRateRecordTime;
        public WorkoutGPSRecord WorkoutGPSRecord;
        public GenderType GenderType;
        public int Weight;
        public int Height;
        public string FullName;
        public string Surname;
        public string Email;
        public string SerialNumber;
        public string Age;
        public string Country;
        public bool KeepMeUpdatedByEmail;
        public int StepsGoal; // Default goal is 10000
        public bool HealtApiAllowed;
        public bool HeartRateEnabled;
        public bool TimeAutoSyncEnabled;
        public bool SleepTrackingEnabled;
        public bool NotificationEnabled;
        public DistanceUnits DistanceUnits;
        public WeightUnits WeightUnits;
        public int SportMode;
        public bool SleepModeBeta;

        /// <summary>
        /// Returns 0 when Age is null, empty or not a whole number. For example, "34" gives 34 and
        /// "34.5" gives 0.
        /// </summary>
        public int AgeInt()
        {
            if (string.IsNullOrEmpty(Age))
                return 0;

            int value;
            if (int.TryParse(Age, out value))
                return value;
            return 0;
        }
    }
}
