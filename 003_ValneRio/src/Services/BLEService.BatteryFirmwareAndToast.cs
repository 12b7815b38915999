using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// The last battery level read from the watch, or null before the first read.
        /// </summary>
        int? cachedBatteryLevel;

        /// <summary>
        /// Set by the movement sync once it has read the present.
        /// </summary>
        bool dataSyncComplete;

        // State of the record-by-record step sync (DataSync in BLEService.EnumsAndStepSync.cs).
        short recordNumber = 1;
        IToastMessage toast;
        Action<DataSyncEventType, string, DateTime?> syncProgress;

        /// <summary>
        /// Hands the cached battery level to level, or calls error when no level was read yet.
        /// </summary>
        private async Task GetCachedBatteryLevel(Func<int, Task> level, Func<string, Task> error)
        {
            if (cachedBatteryLevel.HasValue)
            {
                await level(cachedBatteryLevel.Value);
            }
            else
            {
                await error("No cached battery level");
            }
        }

        /// <summary>
        /// The rest of the SUOTA update once the memory device is set: the GPIO map, the length of
        /// the first block, then the blocks themselves.
        /// </summary>
        private async Task UpdateFW(Action<float> progress, Action<DeviceBase.FOTA_STATUS, string> status)
        {
            await SuotaSetGpioMap();
            await SuotaSetPatchLength();
            await SuotaTransferBlocks(progress, status);
        }

        /// <summary>
        /// Starts the block transfer with the callbacks of the running update.
        /// </summary>
        private void SendSuotaFile()
        {
            _ = SuotaTransferBlocks(progressCallback, statusCallback);
        }

        /// <summary>
        /// The movement sync keeps its times as sortable invariant text.
        /// </summary>
        private string DateTimeToString(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    public static class ToastMessageExtensions
    {
        /// <summary>
        /// A short toast in the success style.
        /// </summary>
        public static void ShowElegantToast(this IToastMessage toast, string message)
        {
            toast.ShortToast(message, Core.NetStandard.Models.ToastMessageViewStyle.Success);
        }
    }
}
