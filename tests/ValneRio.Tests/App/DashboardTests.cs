// Dashboard sync, details and manual entry: a user onboarded on the stand-in phone pulls the dashboard to sync an SMW2 watch and a "Supercharger 2" watch (each model's step path), opens the steps, distance, calories and heart-rate details, and adds steps and a distance by hand.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Azure.Storage.Blobs;
using Newtonsoft.Json;
using Xunit;

namespace ValneRio.Tests.App
{
    public class DashboardTests : IClassFixture<DashboardTests.Onboarded>
    {
        /// <summary>One user onboarded once with an SMW2 watch paired (a "Supercharger 2" watch in range too); each test works on a copy of its data folder.</summary>
        public class Onboarded
        {
            public readonly string Data = Phone.NewDataFolder();
            public readonly string Smw2 = NewId(), Supercharger = NewId();

            public Onboarded()
            {
                var settings = PairingTests.Settings(Data);
                File.WriteAllText(settings["VALNERIO_WATCH"], JsonConvert.SerializeObject(new[] { new { name = "SMW2", id = Smw2 }, new { name = "Supercharger 2", id = Supercharger } }));
                Phone.Run(Phone.Onboarding, Data, settings, 180);
            }

            /// <summary>A copy of the onboarded data folder with this watch file (the watch settings point into the copy).</summary>
            public (string Data, Dictionary<string, string> Settings) Copy(object watches)
            {
                string copy = Phone.CopyOf(Data);
                var settings = PairingTests.Settings(copy);
                File.WriteAllText(settings["VALNERIO_WATCH"], JsonConvert.SerializeObject(watches));
                return (copy, settings);
            }
        }

        readonly Onboarded _Onboarded;

        public DashboardTests(Onboarded onboarded)
        {
            _Onboarded = onboarded;
        }

        [Fact]
        public void Pull_SyncsSmw2AndSupercharger2_CardsBackupAndMessages()
        {
            // SMW2: a set of the month before (its last day, or the month before that's on the 1st; its counter
            // below the next day's first reading), yesterday's set and today's (its last reading 10 minutes ago,
            // so the Supercharger's sync after it still finds the last 5 minutes unrecorded), a workout
            // yesterday; Supercharger 2: today's set and a heart rate.
            DateTime session = Minute(DateTime.Now.AddHours(-26)), first = DateTime.Today.AddDays(1 - DateTime.Today.Day);
            DateTime monthBefore = (DateTime.Today.Day > 1 ? first : first.AddMonths(-1)).AddDays(-1).AddHours(12);
            Set today = Today(10, 120, 330, 610, 900, 1400, 2000);
            var smw2 = new
            {
                name = "SMW2", id = _Onboarded.Smw2, battery = 85,
                stepRecords = new[] { new Set { start = At(monthBefore), values = new[] { 10, 40 } }, new Set { start = At(DateTime.Today.AddHours(-4)), values = new[] { 50, 300, 2500 } }, today },
                heartRateRecords = new[] { new { time = At(session), rate = 110, state = 1, steps = 300 }, new { time = At(session.AddMinutes(30)), rate = 95, state = 2, steps = 1200 } }
            };
            var supercharger = new
            {
                name = "Supercharger 2", id = _Onboarded.Supercharger, battery = 60,
                stepRecords = new[] { Today(1, 300, 700) },
                heartRateRecords = new[] { new { time = At(session.AddMinutes(40)), rate = 66, state = 0 } }
            };
            var (data, settings) = _Onboarded.Copy(new object[] { smw2, supercharger });
            var container = new BlobContainerClient(PairingTests.Blob, "storage");

            string[] screens = Phone.Run("wait 4\npull swipeRefreshLayout\nwait 1\nscreen\npull swipeRefreshLayout\nwait 4\nscreen\ntap navigation 3\nwait 1\ntap connect_a_watch_menuItemView\nwait 3\n" +
                "tap viewpager 1\nwait 3\ntap navigation 0\nwait 1\npull swipeRefreshLayout\nwait 6\nscreen\n", data, settings).Split("> screen\n");
            // During the sync its progress shows, and a pull starts nothing.
            Assert.Contains("ThreeDotsProgressView ThreeDotsProgressView visible", screens[1]);
            Assert.Equal(2, File.ReadAllText(Path.Combine(data, "Documents", "Log.txt")).Split("DataSync start from UI").Length - 1);
            // SMW2 (0x30/0x41 step sets): 2,000 today of a 19,000 goal, 1,500 m, 3,405 m in all for the CO2 (each
            // new day's steps stored whole).
            Assert.Contains("PrimaryTextView TextView \"10%\"", screens[2]);
            Assert.Contains("stepsValueTextView TextView \"2,000\"", screens[2]);
            Assert.Contains("viewThreeRow_valueTextView TextView \"0.9 mi\"", screens[2]);
            Assert.Contains("viewThreeRow_valueTextView TextView \"90 cal\"", screens[2]);
            Assert.Contains("viewThreeRow_valueTextView TextView \"95 BPM\"", screens[2]);
            Assert.Contains($"viewThreeRow_valueDifferenceTextView TextView \"{session.AddMinutes(30):dd.MM.yyyy HH:mm}\"", screens[2]);
            Assert.Contains("batteryValueTextView TextView \"85%\"", screens[2]);
            Assert.Contains("co2ValueTextView TextView \"408.6g\"", screens[2]);
            Assert.Contains("ValueTextView TextView \"0.70 mi\"", screens[2]);
            Assert.Contains($"DateTextView TextView \"{session:dd.MM.yyyy HH:mm}\"", screens[2]);
            // Supercharger 2 (its memory log): 700 more today.
            Assert.Contains("PrimaryTextView TextView \"14%\"", screens[3]);
            Assert.Contains("stepsValueTextView TextView \"2,700\"", screens[3]);
            Assert.Contains("viewThreeRow_valueTextView TextView \"1.3 mi\"", screens[3]);
            Assert.Contains("viewThreeRow_valueTextView TextView \"121.5 cal\"", screens[3]);
            Assert.Contains("viewThreeRow_valueTextView TextView \"66 BPM\"", screens[3]);
            Assert.Contains("batteryValueTextView TextView \"60%\"", screens[3]);
            Assert.Contains("co2ValueTextView TextView \"471.6g\"", screens[3]);
            foreach (string id in new[] { DeviceId(_Onboarded.Smw2), DeviceId(_Onboarded.Supercharger) })
            {
                Assert.True(container.GetBlobClient($"Rensavel/{id}/HealthData-1-{id}.data").Exists().Value);
            }

            // The paired watch away: the connect fails and the user is asked to wake it.
            File.WriteAllText(settings["VALNERIO_WATCH"], JsonConvert.SerializeObject(new[] { new { name = "Supercharger 2", id = _Onboarded.Supercharger, away = true } }));
            Assert.Contains("subTitleTextView TextView \"Please double tap the crown of your watch.\"", Phone.Run("wait 9\npull swipeRefreshLayout\nwait 6\nscreen\n", data, settings));

            // A second pull reads every set again and adds only today's rise (the month before's set leaves the baseline).
            (data, settings) = _Onboarded.Copy(smw2);
            Phone.Run("wait 4\npull swipeRefreshLayout\nwait 4\n", data, settings);
            today.values = today.values.Append(2600);
            File.WriteAllText(settings["VALNERIO_WATCH"], JsonConvert.SerializeObject(smw2));
            Assert.Contains("stepsValueTextView TextView \"2,600\"", Phone.Run("wait 4\npull swipeRefreshLayout\nwait 4\nscreen\n", data, settings));

            // No watch paired (the registration kept, the app's preferences without the watch's id).
            File.WriteAllText(Path.Combine(data, "Preferences.json"), "{}");
            Assert.Contains("markdownView MarkdownView \"No watch is paired yet.\"", Phone.Run("wait 3\npull swipeRefreshLayout\nwait 1\nscreen\n", data, settings));
        }

        [Fact]
        public void Pull_ErrorReplyForAStepSet_LaterSetsStillSynced()
        {
            // The SMW2 answers yesterday's set with a one-byte error reply; today's set after it is read all the same.
            var (data, settings) = _Onboarded.Copy(new
            {
                name = "SMW2", id = _Onboarded.Smw2,
                stepRecords = new[] { new Set { start = At(DateTime.Today.AddHours(-4)), values = new int[0], reply = "FF" }, Today(1, 200, 800) }
            });
            Assert.Contains("stepsValueTextView TextView \"800\"", Phone.Run("wait 4\npull swipeRefreshLayout\nwait 4\nscreen\n", data, settings));
        }

        [Fact]
        public void Details_DayWeekMonthYear_WeekAndMonthComparisons()
        {
            // Steps today, a week ago (always last week), on the 15th of last month and on this month's 1st
            // (unless it is one of those days); heart rates today and a week ago.
            DateTime today = DateTime.Today, weekAgo = today.AddDays(-7), first = new DateTime(today.Year, today.Month, 1), now = Minute(DateTime.Now);
            DateTime monday = today.AddDays(-((int)today.DayOfWeek + 6) % 7);
            var days = new Dictionary<DateTime, float> { [first.AddMonths(-1).AddDays(14)] = 4000, [weekAgo] = 3000, [today] = 1500 };
            var onFirst = days.TryAdd(first, 1700) ? new[] { new Set { start = At(first.AddHours(9)), values = new[] { 1000, 1700 } } } : new Set[0];
            var watch = new
            {
                name = "SMW2", id = _Onboarded.Smw2, battery = 85,
                stepRecords = new[]
                {
                    new Set { start = At(first.AddMonths(-1).AddDays(14).AddHours(12)), values = new[] { 1000, 4000 } },
                    new Set { start = At(weekAgo.AddHours(12)), values = new[] { 500, 3000 } },
                    Today(1, 200, 800, 1500)
                }.Concat(onFirst).OrderBy(set => set.start),
                heartRateRecords = new[] { new { time = At(weekAgo.AddHours(12)), rate = 80, state = 0 }, new { time = At(now.AddMinutes(-2)), rate = 90, state = 0 }, new { time = At(now.AddMinutes(-1)), rate = 70, state = 0 } }
            };
            var (data, settings) = _Onboarded.Copy(new[] { watch });

            string[] screens = Phone.Run("wait 4\npull swipeRefreshLayout\nwait 4\ntap stepsCardView\nwait 1\nscreen\ntap tabs 1\nwait 1\nscreen\ntap previousStepsCardButton\nwait 1\nscreen\n" +
                "tap tabs 2\nwait 1\nscreen\ntap tabs 3\nwait 1\nscreen\nback\nwait 1\ntap distanceThreeRowCardView\nwait 1\nscreen\nback\nwait 1\n" +
                "tap caloriesThreeRowCardView\nwait 1\nscreen\ntap tabLayout 2\nwait 1\nscreen\nback\nwait 1\ntap heartRateThreeRowCardView\nwait 1\nscreen\ntap tabLayout 1\nwait 1\nscreen\n", data, settings).Split("> screen\n");
            // The week reports run from Monday to today (last week's to a week ago), the month reports from the 1st up to the next 1st.
            float Sum(DateTime from, DateTime to) => days.Where(d => d.Key >= from && d.Key < to).Sum(d => d.Value);
            float thisWeek = Sum(monday, today.AddDays(1)), lastWeek = Sum(monday.AddDays(-7), weekAgo.AddDays(1)), previousWeek = Sum(monday.AddDays(-7), monday);
            float thisMonth = Sum(first, first.AddMonths(1)), lastMonth = Sum(first.AddMonths(-1), first), year = days.Where(d => d.Key.Year == today.Year).Sum(d => d.Value);
            // Steps take the gap as a share of the larger total, distance and calories the rise over the last period.
            string Compared(float current, float last, bool shareOfLarger) => current > last
                ? $"{(shareOfLarger ? 100 - last / current * 100 : current / last * 100 - 100):0.#}% more" : $"{100 - current / last * 100:0.#}% less";

            Assert.Contains("stepsValueTextView TextView \"1,500\"", screens[1]);
            Assert.Contains($"stepsAverageTextView TextView \"{Compared(thisWeek, lastWeek, true)} than last week\"", screens[1]);
            Assert.Contains($"stepsMonthAverageTextView TextView \"{Compared(thisMonth, lastMonth, true)} than last month\"", screens[1]);
            Assert.Contains($"stepsValueDifferenceTextView TextView \"{(thisWeek > previousWeek ? "+" : "")}{thisWeek - previousWeek:n0}\"", screens[2]);
            Assert.Contains($"stepsValueTextView TextView \"{previousWeek:n0}\"", screens[3]);
            Assert.Contains($"currentPeriodStepsCardTextView TextView \"{today.AddDays(-7 - ((int)today.DayOfWeek + 6) % 7):dd.MM.yyyy}\"", screens[3]);
            Assert.Contains($"stepsValueTextView TextView \"{thisMonth:n0}\"", screens[4]);
            Assert.Contains($"stepsValueTextView TextView \"{year:n0}\"", screens[5]);
            // Distance (0.75 m a step) and calories (0.045 a step) compare by the rise over the last period.
            Assert.Contains("stepsValueTextView TextView \"1.13\"", screens[6]);
            Assert.Contains($"distanceAverageTextView TextView \"{Compared(thisWeek, lastWeek, false)} than last week\"", screens[6]);
            Assert.Contains($"distanceMonthAverageTextView TextView \"{Compared(thisMonth, lastMonth, false)} than last month\"", screens[6]);
            Assert.Contains("stepsValueTextView TextView \"67.5\"", screens[7]);
            Assert.Contains($"caloriesAverageTextView TextView \"{Compared(thisWeek, lastWeek, false)} than last week\"", screens[7]);
            Assert.Contains($"stepsValueTextView TextView \"{thisMonth * 0.045f:0.#}\"", screens[8]);
            Assert.Contains("TextView_AverageHeartRateValue TextView \"80\"", screens[9]);
            Assert.Contains("TextView_HeartRateMinMaxValue TextView \"Minimum: 70 Maximum: 90\"", screens[9]);
            Assert.Contains($"TextView_CurrentPeriod TextView \"{today.AddDays(-((int)today.DayOfWeek + 6) % 7):dd.MM.yyyy}\"", screens[10]);
            Assert.Contains("TextView_AverageHeartRateValue TextView \"80\"", screens[10]);
        }

        [Fact]
        public void AddStepsAndDistance_ShownOnDashboardAndDetail_EmptyNonNumberAndZeroRefused()
        {
            var (data, settings) = _Onboarded.Copy(new[] { new { name = "SMW2", id = _Onboarded.Smw2 } });
            string pick = $"tap pickerButton\nwait 1\ntype datePicker {DateTime.Today:yyyy-MM-dd}\ntap doneButton\nwait 1\ntap control_picker_button\nwait 1\n";

            string[] screens = Phone.Run("wait 3\ntap stepsCardView\nwait 1\ntap addStepsButton\nwait 1\ntap AddButton\nwait 1\nscreen\n" +
                "type StepsTextInputEditText 12a\ntap AddButton\nwait 1\nscreen\ntype StepsTextInputEditText 0\ntap AddButton\nwait 1\nscreen\n" +
                $"type StepsTextInputEditText 1200\n{pick}type dialog_timepicker 00:05\ntap control_dialog_done\nwait 1\ntap AddButton\nwait 1\nscreen\nback\nwait 1\n" +
                "tap distanceThreeRowCardView\nwait 1\ntap addStepsButton\nwait 1\ntype distanceEditText 0\ntap approveButton\nwait 1\nscreen\n" +
                $"type distanceEditText 1.5\n{pick}type dialog_timepicker 00:15\ntap control_dialog_done\nwait 1\ntap approveButton\nwait 1\nscreen\nback\nwait 1\nscreen\n", data, settings).Split("> screen\n");
            Assert.Contains("markdownView MarkdownView \"Please enter the steps.\"", screens[1]);
            Assert.Contains("markdownView MarkdownView \"Please enter a whole number.\"", screens[2]);
            Assert.Contains("markdownView MarkdownView \"The steps must be greater than 0.\"", screens[3]);
            Assert.StartsWith("screen StepsDetailActivity\n", screens[4]);
            Assert.Contains("stepsValueTextView TextView \"1,200\"", screens[4]);
            Assert.StartsWith("screen AddDistanceActivity\n", screens[5]);
            Assert.Contains("markdownView MarkdownView \"The distance must be greater than 0.\"", screens[5]);
            // 1.5 km are 2,000 steps; with the 1,200 steps (900 m) 2.4 km, 1.5 mi on the dashboard.
            Assert.Contains("stepsValueTextView TextView \"2.40\"", screens[6]);
            Assert.Contains("stepsValueTextView TextView \"3,200\"", screens[7]);
            Assert.Contains("viewThreeRow_valueTextView TextView \"1.5 mi\"", screens[7]);
            Assert.Contains("viewThreeRow_valueTextView TextView \"144 cal\"", screens[7]);
        }

        /// <summary>A step set of the watch file.</summary>
        class Set
        {
            public string start;
            public IEnumerable<int> values;
            public string reply;
        }

        static string NewId() => "C0:FF:EE:" + string.Join(":", Guid.NewGuid().ToByteArray().Take(3).Select(b => b.ToString("X2")));

        static string DeviceId(string mac) => "00000000-0000-0000-0000-" + mac.Replace(":", "").ToLowerInvariant();

        static DateTime Minute(DateTime time) => new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, DateTimeKind.Local);

        static string At(DateTime local) => local.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);

        /// <summary>
        /// Today's step set: the watch's cumulative counter every 10 minutes up to the given minutes ago, the
        /// readings before midnight left out (so today's total is always the last value).
        /// </summary>
        static Set Today(int minutesAgo, params int[] values)
        {
            if (DateTime.Now.TimeOfDay < TimeSpan.FromMinutes(minutesAgo + 1))
            {
                Thread.Sleep(TimeSpan.FromMinutes(minutesAgo + 1) - DateTime.Now.TimeOfDay);
            }
            DateTime last = Minute(DateTime.Now.AddMinutes(-minutesAgo));
            int skip = Enumerable.Range(0, values.Length).First(i => last.AddMinutes(-10 * (values.Length - 1 - i)).Date == last.Date);
            return new Set { start = At(last.AddMinutes(-10 * (values.Length - 1 - skip))), values = values.Skip(skip) };
        }
    }
}
