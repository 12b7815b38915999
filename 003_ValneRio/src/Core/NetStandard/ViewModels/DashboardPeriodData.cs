/*
 * Compares a current period's activity with the period before it for dashboard cards.
 * DashboardPeriodData holds two PeriodData instances and derives signed differences, "+" marks and
 * card colours from them on every read, so nothing is cached and changing either period's fields
 * changes the results at once. PeriodData turns a step count into a percentage of the registered
 * steps goal read from ContextService.
 */
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using System;

namespace ValneRio.Core.NetStandard.ViewModels
{
    public class DashboardPeriodData
    {
        public PeriodData CurrentPeriodData = new PeriodData();
        public PeriodData NextToLastPeriodData = new PeriodData();
        public String LastHeartRateDate;
        public String LastHeartRate;

        /// <summary>
        /// Positive when the current period has more steps, for example 8000 now against 6500
        /// before gives 1500.
        /// </summary>
        public int StepsDifference { get => CurrentPeriodData.Steps - NextToLastPeriodData.Steps; }
        /// <summary>
        /// Only a rise gets "+"; a fall already prints its own minus sign and zero gets no mark.
        /// </summary>
        public String StepsDifferenceMark { get => StepsDifference > 0 ? "+" : ""; }

        public int GoalDifference { get => CurrentPeriodData.Goal - NextToLastPeriodData.Goal; }
        public String GoalDifferenceMark { get => GoalDifference > 0 ? "+" : ""; }

        public double DistanceDifference { get => CurrentPeriodData.Distance - NextToLastPeriodData.Distance;}
        /// <summary>
        /// Zero or a rise counts as Positive; only a drop below zero is Negative.
        /// </summary>
        public CardDifferenceType DistanceCardDifferenceType
        {
            get {
                var result = CardDifferenceType.Positive;
                if (DistanceDifference < 0)
                    result = CardDifferenceType.Negative;
                return result;
            }

        }
        public String DistanceDifferenceMark { get => DistanceDifference > 0 ? "+" : ""; }


        /// <summary>
        /// Decided from the step difference, so it follows StepsDifference exactly.
        /// </summary>
        public CardDifferenceType CaloriesCardDifferenceType { get {
                var result = CardDifferenceType.Positive;
                if (StepsDifference < 0)
                    result = CardDifferenceType.Negative;
                return result;
            }
        }
    }

    public class PeriodData
    {
        public int Steps = 0;
        public double Distance = 0;
        /// <summary>
        /// Percentage of the steps goal, with 10000 used when no registration is present; float
        /// division then a cast truncates, so 7599 steps against 10000 gives 75, not 76.
        /// </summary>
        public int Goal {
            get {
                float stepsGoal = 10000;
                if (ContextService.Instance.Registration != null)
                    stepsGoal = ContextService.Instance.Registration.StepsGoal;
                
                return (int)((Steps / stepsGoal) * 100);
            }
        }

        public object AverateHeartRate { get; set; }
        public object MinHeartRate { get; set; }
        public object MaxHeartRate { get; set; }

    }
}
