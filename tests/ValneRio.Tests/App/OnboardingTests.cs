// Onboarding and the start of an onboarded user: a new user goes on the stand-in phone from the registration start through every step to the dashboard (an empty first name refused on the way, the workout GPS choice kept while the app is in the background); the next start opens the dashboard with the saved choices, and settings reopen a step to edit and save it.
using System.IO;
using Xunit;

namespace ValneRio.Tests.App
{
    /// <summary>
    /// xUnit builds one Onboarded for this class and hands it to the constructor, so the slow
    /// onboarding runs once and both tests read or change the same data folder; NextStart edits it
    /// in place.
    /// </summary>
    public class OnboardingTests : IClassFixture<OnboardingTests.Onboarded>
    {
        /// <summary>One new user's onboarding on a heart-rate watch, done once for both tests: its data folder and the screens printed on the way.</summary>
        public class Onboarded
        {
            public readonly string Data = Phone.NewDataFolder();
            /// <summary>
            /// Phone output split at each screen marker; index 0 is what came before the first
            /// screen, so Screens[1] to [5] are the five screens the script prints.
            /// </summary>
            public readonly string[] Screens;

            public Onboarded()
            {
                var settings = PairingTests.Settings(Data);
                File.WriteAllText(settings["VALNERIO_WATCH"], "{\"name\": \"Supercharger 2 HR\", \"id\": \"C0:FF:EE:00:44:01\"}");
                // The 180 s limit replaces the default 120; the waits alone add up to 45 s. The
                // home and open pair sends the app to the background between the GPS choice and
                // registration, and the surname is entered alone first so the empty first name is
                // refused before the rest is typed.
                Screens = Phone.Run(
                    "wait 2\ntap connectnewdevice2_button\nwait 3\ntap viewpager 0\nwait 2\ntap StartButton\nwait 10\ntap YesButton\nwait 1\n" +
                    "tap woman_button\ntap next_button\nwait 1\ntype weightEditText 150\ntap nextButton\nwait 1\n" +
                    "tap pickerStackLayout 8\nwait 1\ntap nextButton\nwait 1\ntap viewpager 2\nwait 1\ntap nextButton\nwait 1\n" +
                    "tap activity_new_device_heart_rate_record_time_selection_button_30_minutes\ntap activity_heart_rate_record_selection_next_button\nwait 4\n" +
                    "tap _150MinutesModerateButton\ntap nextButton\nwait 1\nscreen\ntap _5MinutesButton\ntap nextButton\nwait 4\n" +
                    "tap yesButton\nwait 1\ntap button1\nwait 1\nhome\nwait 1\nopen\nwait 1\ntap nextButton\nwait 1\n" +
                    "type surnameEditText Lovelace\ntap nextButton\nwait 1\nscreen\n" +
                    "type firstNameEditText Ada\ntype emailEditText ada@example.com\ntype watchSerialNumberEditText SN-1234\ntype ageEditText 36\n" +
                    "tap countryButton\nwait 1\ntype search_src_text swi\nwait 1\ntap countries_list 1\nwait 1\nscreen\n" +
                    "tap nextButton\nwait 1\nscreen\ntap nextButton\nwait 2\nscreen\n", Data, settings, 180).Split("> screen\n");
            }
        }

        readonly Onboarded _Onboarded;

        public OnboardingTests(Onboarded onboarded)
        {
            _Onboarded = onboarded;
        }

        [Fact]
        public void NewUser_EveryStepToDashboard_EmptyFirstNameRefused()
        {
            string[] screens = _Onboarded.Screens;

            Assert.StartsWith("screen NewDeviceWorkoutHeartRateRecordTimeSelectionActivity\n", screens[1]);
            Assert.StartsWith("screen NewDeviceRegistrationActivity\n", screens[2]);
            Assert.Contains("markdownView MarkdownView \"Please enter your first name.\"", screens[2]);
            Assert.Contains("countryEditText TextInputEditText \"Switzerland\"", screens[3]);
            Assert.StartsWith("screen NewDeviceRegistrationEndActivity\n", screens[4]);
            Assert.StartsWith("screen DashboardActivity\n", screens[5]);
            // watch.log is the file Settings names as VALNERIO_WATCH_LOG, read straight from the
            // fixture's folder.
            string log = File.ReadAllText(Path.Combine(_Onboarded.Data, "watch.log"));
            // Both sportMode writes must appear somewhere in the log; their order and count are
            // not checked.
            Assert.Contains("write sportMode <- A2-2B-00", log);
            Assert.Contains("write sportMode <- A1-1A-00", log);
        }

        [Fact]
        public void NextStart_DashboardWithSavedChoices_RegistrationEditedAndSaved()
        {
            // The type command for surnameEditText with nothing after it leaves the surname empty,
            // which must be refused before Byron is typed and saved.
            const string reopen = "wait 3\nscreen\ntap navigation 3\nwait 2\nscreen\ntap goals_menuItemView\nwait 1\nscreen\nback\nwait 1\n" +
                "tap register_your_watch_menuItemView\nwait 1\ntype surnameEditText \ntap nextButton\nwait 1\nscreen\n" +
                "type surnameEditText Byron\ntap nextButton\nwait 1\nscreen\n";

            // Runs on the fixture's folder itself, not a copy, so the saved surname stays for the
            // next run below.
            string[] screens = Phone.Run(reopen, _Onboarded.Data, PairingTests.Settings(_Onboarded.Data)).Split("> screen\n");
            Assert.StartsWith("screen DashboardActivity\n", screens[1]);
            Assert.Contains("viewMenuItem_switch SwitchCompat \"\" visible enabled checked", screens[2]);
            Assert.Contains("goalNameTextView TextView \"Very active\"", screens[3]);
            Assert.Contains("markdownView MarkdownView \"Please enter your surname.\"", screens[4]);
            // The refusal keeps the user on the registration screen; only after Byron is saved
            // does the app return to SettingsActivity.
            Assert.StartsWith("screen NewDeviceRegistrationActivity\n", screens[4]);
            Assert.StartsWith("screen SettingsActivity\n", screens[5]);

            // A second start in the same folder checks that the body measurements and the edited
            // surname were kept.
            screens = Phone.Run("wait 3\ntap navigation 3\nwait 2\ntap body_measurements_menuItemView\nwait 1\nscreen\ntap nextButton\nwait 1\nscreen\n" +
                "back\nwait 1\ntap register_your_watch_menuItemView\nwait 1\nscreen\n", _Onboarded.Data, PairingTests.Settings(_Onboarded.Data)).Split("> screen\n");
            Assert.Contains("weightEditText EditText \"150\"", screens[1]);
            Assert.Contains("heightCmTextView TextView \"170\"", screens[2]);
            // Byron here shows the edit of the first run was saved to the data folder, replacing
            // the onboarding's Lovelace.
            Assert.Contains("surnameEditText TextInputEditText \"Byron\"", screens[3]);
        }
    }
}
