/*
 * Seeds the shared HealthDataService singleton with today's and yesterday's steps and distances,
 * builds the dashboard view model for today and checks its totals, step difference and distance
 * card direction. The xUnit collection keeps tests that share this singleton from running in
 * parallel.
 */
using System;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using Xunit;

namespace ValneRio.Tests.Core
{
    /// <summary>
    /// The dashboard cards show the day's figures against the day before, as the
    /// dashboard view model computes them from the stored records.
    /// </summary>
    [Collection("HealthDataService")]
    public class DashboardPeriodTests
    {
        [Fact]
        public void The_day_compares_steps_and_distance_with_the_day_before()
        {
            // 10:00 local time on today's date, stored as UTC; yesterday is exactly one day
            // earlier.
            var today = DateTime.Today.AddHours(10).ToUniversalTime();
            var yesterday = today.AddDays(-1);
            var health = HealthDataService.Instance;
            health.Steps = new[]
            {
                new StepData { StartDate = today, EndDate = today.AddMinutes(9), Steps = 8000, DataSource = HealthDataSource.Rensavel },
                new StepData { StartDate = yesterday, EndDate = yesterday.AddMinutes(9), Steps = 5000, DataSource = HealthDataSource.Rensavel },
            };
            // A distance entered by hand, longer than the steps alone would give.
            health.Distances = new[]
            {
                new DistanceData { StartDate = today, EndDate = today, Distance = 7000, DataSource = HealthDataSource.Rensavel },
                new DistanceData { StartDate = yesterday, EndDate = yesterday, Distance = 3750, DataSource = HealthDataSource.Rensavel },
            };
            // Set to an empty array so only the records above are on the shared service.
            health.DailySteps = new StepData[0];

            var viewModel = new NativeDashboardViewModel();
            // Today's local date selects the current period; the record one day earlier serves as
            // the comparison day.
            viewModel.SetPeriodDate(DateTime.Today);
            var data = viewModel.DashboardPeriodData;

            Assert.Equal(8000, data.CurrentPeriodData.Steps);
            Assert.Equal(7000, data.CurrentPeriodData.Distance);
            // 8000 steps today minus 5000 yesterday gives 3000.
            Assert.Equal(3000, data.StepsDifference);
            // 7000 today exceeds 3750 yesterday, so the distance card shows an increase.
            Assert.Equal(CardDifferenceType.Positive, data.DistanceCardDifferenceType);
            Assert.Equal(80, viewModel.TotalGoalProgress);
        }
    }
}
