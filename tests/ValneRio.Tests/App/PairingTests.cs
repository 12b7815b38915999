// Pair a watch: the app on the stand-in phone scans (nothing in range, then two watches as cards), the watch picked last (after going back from a first pick) is stored, its health data comes from the cloud (Azurite) and the next start connects to it.
using System;
using System.Collections.Generic;
using System.IO;
using Azure.Storage.Blobs;
using Xunit;

namespace ValneRio.Tests.App
{
    public class PairingTests
    {
        /// <summary>Azurite on 127.0.0.1:10000 with its well-known development account.</summary>
        public const string Blob = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;";

        /// <summary>The phone's settings for a watch data file in the data folder (not written yet) and the cloud.</summary>
        public static Dictionary<string, string> Settings(string data) => new Dictionary<string, string>
        {
            ["VALNERIO_WATCH"] = Path.Combine(data, "watch.json"),
            ["VALNERIO_WATCH_LOG"] = Path.Combine(data, "watch.log"),
            ["VALNERIO_BLOB"] = Blob
        };

        [Fact]
        public void NothingInRange_ThenTwoWatches_PickedOneStoredDownloadedAndConnectedAtNextStart()
        {
            string data = Phone.NewDataFolder();
            var settings = Settings(data);
            const string scan = "wait 2\ntap connectnewdevice2_button\n";

            string nothing = Phone.Run(scan + "wait 11\nscreen\n", data, settings);
            Assert.Contains("textview_activity_title TextView \"No watch found. Please double tap the crown and scan again.\"", nothing);
            Assert.Contains("viewpager ViewPager gone", nothing);

            string id = "00000000-0000-0000-0000-c0ffee000002";
            var container = new BlobContainerClient(Blob, "storage");
            container.CreateIfNotExists();
            container.GetBlobClient($"Rensavel/{id}/HealthData-1-{id}.data").Upload(BinaryData.FromString("health backup"), true);
            File.WriteAllText(settings["VALNERIO_WATCH"], "[{\"name\": \"SMW2\", \"id\": \"C0:FF:EE:00:00:01\"}, {\"name\": \"SMW1\", \"id\": \"C0:FF:EE:00:00:02\"}]");

            string[] paired = Phone.Run(scan + "wait 2\ntap scan_button\nwait 2\nscreen\ntap viewpager 0\nwait 2\nback\nwait 3\ntap viewpager 1\nwait 2\nscreen\n", data, settings).Split("> screen\n");
            Assert.Contains("textview_activity_title TextView \"Select your watch\"", paired[1]);
            Assert.Contains("View_Fragment_Device_TitleTextView TextView \"SMW2\"", paired[1]);
            Assert.Contains("View_Fragment_Device_TitleTextView TextView \"SMW1\"", paired[1]);
            Assert.Equal(3, paired[1].Split("View_Fragment_Device_CardView").Length);
            Assert.StartsWith("screen NewDeviceCalibrationOverviewActivity\n", paired[2]);
            Assert.Equal("health backup", File.ReadAllText(Path.Combine(data, "Documents", "HealthData1.txt")));
            File.Delete(settings["VALNERIO_WATCH_LOG"]);

            Phone.Run("wait 3\n", data, settings);
            string log = File.ReadAllText(settings["VALNERIO_WATCH_LOG"]);
            Assert.Contains("connected (SMW1)", log);
            Assert.Contains("write timeSet <- ", log);
        }
    }
}
