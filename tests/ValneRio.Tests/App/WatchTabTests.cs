// Watch tab: on the stand-in phone an onboarded user sets a notification slot to all calls and another to a contact
// found by searching the phone's contacts (a search that finds nobody first); the slot shows the contact's initials, and
// at the next start both slots are kept and one is removed again.
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ValneRio.Tests.App
{
    /// <summary>
    /// One user onboarded on a heart-rate watch, once for the watch tab, settings and background tests; each test works
    /// on its own copy of the data folder.
    /// </summary>
    public class Onboarded
    {
        /// <summary>The stand-in watch's id; the app's device id (and its blob folder) is made from it.</summary>
        public const string DeviceId = "00000000-0000-0000-0000-c0ffee000911";

        readonly string _Data = Phone.NewDataFolder();

        public Onboarded()
        {
            File.WriteAllText(Path.Combine(_Data, "watch.json"), "{\"name\": \"Supercharger 2 HR\", \"id\": \"C0:FF:EE:00:09:11\"}");
            Phone.Run(Phone.Onboarding, _Data, PairingTests.Settings(_Data), 180);
        }

        /// <summary>A copy of the onboarded data folder (without the watch log) and the phone's settings for it.</summary>
        public (string Data, Dictionary<string, string> Settings) Copy()
        {
            string data = Phone.CopyOf(_Data);
            File.Delete(Path.Combine(data, "watch.log"));
            return (data, PairingTests.Settings(data));
        }
    }

    [CollectionDefinition(nameof(Onboarded))]
    public class OnboardedCollection : ICollectionFixture<Onboarded>
    {
    }

    [Collection(nameof(Onboarded))]
    public class WatchTabTests
    {
        readonly Onboarded _Onboarded;

        public WatchTabTests(Onboarded onboarded)
        {
            _Onboarded = onboarded;
        }

        [Fact]
        public void SlotsSetKeptAndRemoved_ContactFoundBySearchShowsItsInitials()
        {
            var (data, settings) = _Onboarded.Copy();
            settings["VALNERIO_CONTACTS"] = Path.Combine(data, "contacts.vcf");
            File.WriteAllText(settings["VALNERIO_CONTACTS"],
                "BEGIN:VCARD\nVERSION:3.0\nN:Hopper;Grace;;;\nFN:Grace Hopper\nTEL:+41 79 111 22 33\nEND:VCARD\n" +
                "BEGIN:VCARD\nVERSION:3.0\nN:Turing;Alan;;;\nFN:Alan Turing\nTEL:+44 20 7946 0000\nEND:VCARD\n");

            string[] screens = Phone.Run("wait 3\ntap navigation 1\nwait 1\ntap watchNotificationItem06\nwait 1\ntap allCallsButton\nwait 1\n" +
                "tap watchNotificationItem03\nwait 1\ntap addAContactButton\nwait 1\nscreen\n" +
                "type search_src_text Lovelace\nenter search_src_text\nwait 1\nscreen\ntype search_src_text tur\nenter search_src_text\nwait 1\nscreen\n" +
                "tap recyclerView 1\nwait 2\nscreen\n", data, settings).Split("> screen\n");
            Assert.Contains("\"Grace Hopper\"", screens[1]);
            Assert.Contains("\"Alan Turing\"", screens[1]);
            Assert.DoesNotContain("\"Grace Hopper\"", screens[2]);
            Assert.DoesNotContain("\"Alan Turing\"", screens[2]);
            Assert.DoesNotContain("\"Grace Hopper\"", screens[3]);
            Assert.Contains("\"Alan Turing\"", screens[3]);
            Assert.StartsWith("screen WatchActivity\n", screens[4]);
            Assert.Contains("tv_item_notification TextView \"A T\" visible", screens[4]);

            screens = Phone.Run("wait 3\ntap navigation 1\nwait 1\nscreen\ntap watchNotificationItem06\nwait 1\ntap removeButton\nwait 1\nscreen\n", data, settings).Split("> screen\n");
            Assert.Contains("tv_item_notification TextView \"A T\" visible", screens[1]);
            Assert.Equal(11, screens[1].Split("iv_item_notification ImageView visible").Length);
            Assert.Equal(12, screens[2].Split("iv_item_notification ImageView visible").Length);
        }
    }
}
