// Settings: on the stand-in phone an onboarded user switches the units to km and kg (saved: shown at the next start on
// settings and the dashboard), exports (the log lands in the cloud, Azurite), updates the watch's firmware from a picked
// file (the image is written to the watch) and goes through the support pages back to the settings.
using System.IO;
using System.Text.RegularExpressions;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Xunit;

namespace ValneRio.Tests.App
{
    [Collection(nameof(Onboarded))]
    public class SettingsTests
    {
        readonly Onboarded _Onboarded;

        public SettingsTests(Onboarded onboarded)
        {
            _Onboarded = onboarded;
        }

        [Fact]
        public void UnitsSavedAndShown_ExportInCloud_FirmwareWrittenToWatch_SupportEndsOnSettings()
        {
            var (data, settings) = _Onboarded.Copy();
            settings["VALNERIO_PICKED_FILE"] = Path.Combine(data, "firmware.img");
            File.WriteAllBytes(settings["VALNERIO_PICKED_FILE"], new byte[4096]);
            var container = new BlobContainerClient(PairingTests.Blob, "storage");
            container.CreateIfNotExists();
            string logs = $"Rensavel/{Onboarded.DeviceId}/Log-1-{Onboarded.DeviceId}-";
            foreach (var blob in container.GetBlobs(new GetBlobsOptions { Prefix = logs }))
            {
                container.DeleteBlob(blob.Name);
            }

            string[] screens = Phone.Run("wait 3\ntap navigation 3\nwait 1\ntap distance_segmented 1\ntap weight_segmented 1\ntap export_menuItemView\nwait 1\nscreen\n" +
                "tap support_menuItemView\nwait 1\ntap nextButton\nwait 1\ntap nextButton\nwait 1\ntap nextButton\nwait 1\nscreen\n" +
                "tap firmware_update_menuItemView\nwait 1\ntap updateButton\nwait 1\nscreen\n", data, settings).Split("> screen\n");
            Assert.Contains("markdownView MarkdownView \"Your data has been sent.\"", screens[1]);
            Assert.StartsWith("screen SettingsActivity\n", screens[2]);
            Assert.Contains("statusTextView TextView \"Update completed\"", screens[3]);
            Assert.Contains("firmware image written: 4096 bytes", File.ReadAllText(settings["VALNERIO_WATCH_LOG"]));
            Assert.Single(container.GetBlobs(new GetBlobsOptions { Prefix = logs }));

            screens = Phone.Run("wait 3\nscreen\ntap navigation 3\nwait 1\nscreen\n", data, settings).Split("> screen\n");
            Assert.Contains("viewThreeRow_valueTextView TextView \"0 km\"", screens[1]);
            Assert.Matches(new Regex("selected\n.*\n.*\n.*\n +TextView TextView \"km\""), screens[2]);
            Assert.Matches(new Regex("selected\n.*\n.*\n.*\n +TextView TextView \"kg\""), screens[2]);
        }
    }
}
