// Background and return: on the stand-in phone the app of an onboarded user goes to the background (the watch is
// disconnected, the log uploaded to the cloud, Azurite) and comes back (the watch is connected again and its time set).
using System;
using System.IO;
using Azure.Storage.Blobs;
using Xunit;

namespace ValneRio.Tests.App
{
    [Collection(nameof(Onboarded))]
    public class BackgroundTests
    {
        readonly Onboarded _Onboarded;

        public BackgroundTests(Onboarded onboarded)
        {
            _Onboarded = onboarded;
        }

        [Fact]
        public void Home_DisconnectsAndUploadsLog_Open_ReconnectsAndSetsTime()
        {
            var (data, settings) = _Onboarded.Copy();
            var log = new BlobContainerClient(PairingTests.Blob, "storage").GetBlobClient($"Rensavel/{Onboarded.DeviceId}/Log-1-{Onboarded.DeviceId}.data");
            log.DeleteIfExists();

            string screen = Phone.Run("wait 4\nhome\nwait 1\nopen\nwait 4\nscreen\n", data, settings);
            Assert.Contains("screen DashboardActivity\n", screen);
            string watch = File.ReadAllText(settings["VALNERIO_WATCH_LOG"]);
            int away = watch.IndexOf(" disconnected\n");
            Assert.True(away > watch.IndexOf(" connected (Supercharger 2 HR)\n"), watch);
            int back = watch.IndexOf(" connected (Supercharger 2 HR)\n", Math.Max(away, 0));
            Assert.True(back > away && watch.IndexOf(" write timeSet <- ", back) > back, watch);
            Assert.Contains("BLEService.Disconnect", log.DownloadContent().Value.Content.ToString());
        }
    }
}
