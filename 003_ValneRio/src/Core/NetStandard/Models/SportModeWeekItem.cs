/*
 * Summarises a week of sport-mode activity from its duration and total steps. It reads the user's
 * registration through ContextService.Instance to choose the weekly goal and the distance units.
 * Distance is steps times HealthDataService.STRIDE_FACTOR, treated as metres and divided down to
 * kilometres or miles. Speed divides that distance by the duration in hours.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class SportModeWeekItem
    {
        public SportModeWeekItem()
        {
        }

        public int WeekGoalProgressPercentage {
            get
            {
                var val = 0.0;

                // The 75-minute goals (moderate and intense) count as 75 minutes a week, the others as 150.
                if (Services.ContextService.Instance.Registration.WeeklyWorkoutGoal == WeeklyWorkoutGoal._75MinutesModerate ||
					Services.ContextService.Instance.Registration.WeeklyWorkoutGoal == WeeklyWorkoutGoal._75MinutesOlympic) {
                    val = 75.0;
                }
                else {
                    val = 150.0;
                }

                // For example, 90 minutes against the 150-minute goal gives (90 / 150) * 100 = 60.
                // The cast drops any fraction, and values above 100 are capped, so 300 minutes on
                // a 75-minute goal shows 100.
                var result = (int) ((Duration.TotalMinutes / val) * 100);

                if (result > 100)
                    result = 100;
                
                return result;
            }
        }

        public TimeSpan Duration { get; set; }
        public long TotalSteps { get; set; }

        public string TotalDistance
        {
            get
            {
                var distance = TotalSteps * Services.HealthDataService.STRIDE_FACTOR;

                if (Services.ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles)
                    return string.Format("{0:0.00}", distance / 1609.34f).Replace(".00", "");
                else
                    return string.Format("{0:0.00}", distance / 1000f).Replace(".00", "");
            }
        }

        public string DistanceTitle
        {
            get
            {
                if (Services.ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles)
                    return "mi";
                else
                    return "KM";
            }
        }

        public string SpeedUnitsDisplayText
        {
            get
            {
                return Services.ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles ? "mi/h" : "km/h";
            }
        }

        public float SpeedValue
        {
            get
            {
                var totalHours = (float)Duration.TotalHours;
				var distance = TotalSteps * Services.HealthDataService.STRIDE_FACTOR;

                if (Services.ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles)
                    distance = distance / 1609.34f;
                else
					distance = distance / 1000f;

                // A zero duration returns a speed of 0 instead of dividing by zero.
                if (totalHours == 0)
                    return 0;
                
                return distance / totalHours;
            }
        }

    }
}
