// Sport sessions: the wizard turns its slides on its own and offers to start them over; with workout GPS on, logging started and stopped on the sport tab stores the phone's track (and the location service stops); the watch's sessions pulled on the dashboard (one without an end record ends 90 minutes after its last) open from their rows (the week summary against the weekly goal); the one with GPS shows the Kalman-filtered GPS distance in its row and detail, the route on the map, the full map, and is deleted only after its confirmation.
using System;
using System.IO;
using System.Linq;
using SQLite;
using ValneRio.Core.NetStandard.Models;
using Xunit;

namespace ValneRio.Tests.App
{
    public class SportTests
    {
        [Fact]
        public void TrackLoggedOnSportTab_PulledSessionShowsGpsDistanceAndRoute_DeletedAfterConfirmation()
        {
            string data = Phone.NewDataFolder();
            var settings = PairingTests.Settings(data);
            // A watch of its own, so that no other run's cloud backup comes with the pairing.
            string watch = "\"name\": \"Supercharger 2 HR\", \"id\": \"C0:FF:EE:" + string.Join(":", Guid.NewGuid().ToByteArray().Take(3).Select(b => b.ToString("X2"))) + "\"";
            File.WriteAllText(settings["VALNERIO_WATCH"], "{" + watch + "}");
            // Onboarding as OnboardingTests does it, workout GPS on, a goal of 75 minutes of moderate workout a week.
            Phone.Run(Phone.Onboarding.Replace("_150MinutesModerateButton", "_75MinutesModerateButton"), data, settings, 180);

            // The wizard opens on the empty list and turns its slides on its own; the last one shows the button that starts them over.
            string[] wizard = Phone.Run("wait 3\ntap navigation 2\nwait 40\nscreen\ntap button_watchagain\nwait 1\nscreen\n", data, settings).Split("> screen\n");
            Assert.Contains("view_pager ViewPager visible enabled item=5", wizard[1]);
            Assert.Contains("button_watchagain FixedMaterialButton \"WATCH AGAIN\" visible", wizard[1]);
            Assert.Contains("view_pager ViewPager visible enabled item=0", wizard[2]);

            // Three fixes, 2 s apart (the service asks for one every 2 s): 269 m as walked, 135 m (0.08 mi) once Kalman-filtered.
            settings["VALNERIO_TRACK"] = Path.Combine(data, "track.txt");
            File.WriteAllText(settings["VALNERIO_TRACK"], "47.3769 8.5417\n47.3779 8.5427\n47.3789 8.5437\n");
            Phone.Run("wait 3\ntap navigation 2\nwait 2\nback\nwait 1\ntap startButton\nwait 5\ntap endButton\nwait 1\n", data, settings);
            using (var db = new SQLiteConnection(Path.Combine(data, "Documents", "LocationEntry.db3")))
            {
                Assert.Equal(new[] { 47.3769, 47.3779, 47.3789 }, db.Table<LocationEntry>().OrderBy(e => e.Id).ToList().Select(e => e.Latitude));
            }
            Assert.Contains("BackgroundLocationService.Stopped", File.ReadAllText(Path.Combine(data, "Documents", "Log.txt")));

            // A session without an end record before the pulled one: it ends 90 minutes after its last record (a
            // month's header stands above each month's rows); between them one that ends as it starts (no speed).
            settings.Remove("VALNERIO_TRACK");
            // The records' times are read from one clock reading, so that no two differ by the moments the watch sends them.
            var now = DateTime.UtcNow;
            int rowSameEnd = now.AddMinutes(-60).ToLocalTime().Month == now.ToLocalTime().Month ? 2 : 3;
            int row = rowSameEnd + (now.AddMinutes(-150).ToLocalTime().Month == now.AddMinutes(-60).ToLocalTime().Month ? 1 : 2);
            var records = new (double Minutes, int Rate, int State, int Steps)[] { (-150, 100, 1, 100), (-130, 120, 3, 900), (-60, 90, 1, 100), (-60, 90, 2, 100), (-1, 95, 1, 100), (-0.5, 130, 3, 200), (0, 120, 2, 400) };
            File.WriteAllText(settings["VALNERIO_WATCH"], "{" + watch + ", \"heartRateRecords\": [" + string.Join(", ", records.Select(r =>
                $"{{\"time\": \"{now.AddMinutes(r.Minutes):o}\", \"rate\": {r.Rate}, \"state\": {r.State}, \"steps\": {r.Steps}}}")) + "]}");
            string[] screens = Phone.Run("wait 5\npull swipeRefreshLayout\nwait 8\ntap navigation 2\nwait 2\nscreen\n" +
                $"tap recyclerView {row}\nwait 2\nscreen\nback\nwait 1\ntap recyclerView {rowSameEnd}\nwait 2\nscreen\nback\nwait 1\ntap recyclerView 1\nwait 2\nscreen\n" +
                "tap MapView\nwait 1\nscreen\nback\nwait 1\nback\nwait 1\ntap touchableShareView\nwait 1\ntap button2\nwait 1\nscreen\n" +
                "tap touchableShareView\nwait 1\ntap button1\nwait 1\nscreen\n", data, settings).Split("> screen\n");
            Assert.Contains("sportModeWeekView SportModeWeekView visible", screens[1]);
            Assert.Contains("distanceTextView TextView \"0.08 mi\"", screens[1]);
            Assert.Contains("durationTextView TextView \"1:50:00\"", screens[1]);
            Assert.Contains("\"100%\"", screens[1]);
            Assert.StartsWith("screen SportModeDetailActivity\n", screens[2]);
            Assert.Contains("durationTextView TextView \"1:50:00\"", screens[2]);
            Assert.StartsWith("screen SportModeDetailActivity\n", screens[3]);
            Assert.Contains("SpeedTextView TextView \"0.00 ", screens[3]);
            Assert.StartsWith("screen SportModeDetailActivity\n", screens[4]);
            Assert.Contains("distanceTextView TextView \"0.08 mi\"", screens[4]);
            const string route = "lines 3 points 47.3769,8.5417 47.3774,8.5422 47.3779,8.5427\"";
            Assert.Contains(route, screens[4]);
            Assert.StartsWith("screen SportModeDetailMapActivity\n", screens[5]);
            Assert.Contains(route, screens[5]);
            Assert.Contains("distanceTextView TextView \"0.08 mi\"", screens[6]);
            Assert.DoesNotContain("dialog AlertDialog", screens[6]);
            Assert.DoesNotContain("0.08 mi", screens[7]);
            Assert.Contains("durationTextView TextView \"1:50:00\"", screens[7]);
        }
    }
}
