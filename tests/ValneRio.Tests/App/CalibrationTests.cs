// Calibrate the hands: the app on the stand-in phone refuses a watch in a workout, then on the other watch starts calibration, turns the hour and minute dials both ways and finishes; the watch log holds each command.
using System.IO;
using Xunit;

namespace ValneRio.Tests.App
{
    /// <summary>
    /// Unlike the fixture-based classes, each run starts from a new, empty data folder, so pairing
    /// begins at the app's first screen.
    /// </summary>
    public class CalibrationTests
    {
        [Fact]
        public void WorkoutRefused_ThenHoursAndMinutesTurnedBothWaysAndDone()
        {
            string data = Phone.NewDataFolder();
            var settings = PairingTests.Settings(data);
            // Of the two watches, only the first carries a sportMode value; the script picks it
            // first and expects the workout refusal, then picks the second.
            File.WriteAllText(settings["VALNERIO_WATCH"], "[{\"name\": \"SMW2\", \"id\": \"C0:FF:EE:00:00:01\", \"sportMode\": 26}, {\"name\": \"SMW1\", \"id\": \"C0:FF:EE:00:00:02\"}]");

            // Splitting on the screen marker leaves the output before the first screen at index 0,
            // so screens[1] to [3] are the refusal, the hands question and the screen after the
            // last btnNext.
            string[] screens = Phone.Run(
                "wait 2\ntap connectnewdevice2_button\nwait 3\ntap viewpager 0\nwait 2\ntap StartButton\nwait 3\nscreen\ntap button1\nwait 3\n" +
                "tap viewpager 1\nwait 2\ntap StartButton\nwait 10\nscreen\ntap NoButton\n" +
                "type csbvPtr 10\nwait 0.3\ntype csbvPtr 15\nwait 0.3\ntype csbvPtr 12\ntap btnNext\n" +
                "type csbvPtr 20\nwait 0.3\ntype csbvPtr 10\ntap btnNext\nwait 1\nscreen\n", data, settings).Split("> screen\n");

            Assert.Contains("android:message TextView \"A workout is running on your watch. Please stop it first.\"", screens[1]);
            Assert.Contains("TextView_Title TextView \"Do both hands point exactly to 12?\"", screens[2]);
            Assert.StartsWith("screen NewDeviceGenderSelectionActivity\n", screens[3]);
            string log = File.ReadAllText(settings["VALNERIO_WATCH_LOG"]);
            // If SMW1 never connected, IndexOf returns -1 and Substring throws, so this also fails
            // when the second watch was never reached.
            Assert.DoesNotContain("calibration started", log.Substring(0, log.IndexOf("connected (SMW1)")));
            Assert.Contains("calibration started", log);
            Assert.Contains("calibration hour hand clockwise 1", log);
            Assert.Contains("calibration hour hand counter-clockwise 1", log);
            Assert.Contains("calibration minute hand clockwise 20", log);
            Assert.Contains("calibration minute hand counter-clockwise 1", log);
            // The totals are the net of the turns above: hour 1 − 1 = 0, minute 20 − 1 = +19;
            // EndsWith also requires the stop to be the log's last line.
            Assert.EndsWith("calibration stopped: hour hand 0, minute hand +19 steps\n", log);
        }
    }
}
