using System;
using System.Linq;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using Xunit;

namespace ValneRio.Tests.Core
{
    /// <summary>
    /// The sport-mode list shows the sessions HealthDataService builds from the watch's
    /// flat sport-mode records.
    /// </summary>
    [Collection("HealthDataService")]
    public class SportModeSessionTests
    {
        static SportModeData Record(DateTime at, SportModeState state, double steps = 0)
        {
            return new SportModeData { StartDate = at, SportModeState = state, StepCount = steps, DataSource = HealthDataSource.Rensavel };
        }

        [Fact]
        public void Sessions_open_at_each_start_and_an_unended_one_lasts_90_minutes_after_its_last_record()
        {
            var day = new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc);
            var records = new[]
            {
                // Out of order on purpose: the sessions follow the times, not the list order.
                Record(day.AddHours(3).AddMinutes(40), SportModeState.SportModeRunning, 900),
                Record(day, SportModeState.SportModeStart),
                Record(day.AddMinutes(20), SportModeState.SportModeRunning, 2000),
                Record(day.AddMinutes(45), SportModeState.SportModeEnd),
                Record(day.AddHours(3), SportModeState.SportModeStart),
                // An end with no open session before it belongs to nothing.
                Record(day.AddMinutes(-30), SportModeState.SportModeEnd),
            };

            HealthDataService.Instance.ReloadSportModeSessions(records);
            var sessions = HealthDataService.Instance.SportModeSessions;

            Assert.Equal(2, sessions.Length);
            Assert.Equal(day, sessions[0].StartDate);
            Assert.Equal(day.AddMinutes(45), sessions[0].EndDate);
            Assert.Equal(3, sessions[0].SportModeDataList.Count);
            Assert.Equal(day.AddHours(3), sessions[1].StartDate);
            Assert.Equal(day.AddHours(3).AddMinutes(40).AddMinutes(90), sessions[1].EndDate);
            Assert.Equal(900, sessions[1].SportModeDataList.Last().StepCount);
        }
    }
}
