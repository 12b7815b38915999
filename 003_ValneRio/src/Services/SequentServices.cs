/*
 * State and helpers of the Sequent SuperCharger watches' sync (DataSyncCommandSuperCharger2): the
 * last sensor readings, the memory-log interpreter, the download range and the link log.
 */
using System;
using System.Collections.Generic;

namespace ValneRio.Services
{
    /// <summary>
    /// The latest readings received from a SuperCharger watch.
    /// </summary>
    public class SuperChargerReadings
    {
        private SuperChargerReadings()
        {
        }

        private class NestedSingleton
        {
            internal static readonly SuperChargerReadings singleton = new SuperChargerReadings();
        }

        public static SuperChargerReadings Instance { get => NestedSingleton.singleton; }

        public DeviceInfoHardwareData DeviceInfoHardwareData { get; } = new DeviceInfoHardwareData();

        public double CurrentTemperature { get; set; }
        public DateTime? DateTimeCurrentTemperatureTaken { get; set; }
        public int CurrentHeartRate { get; set; }
        public DateTime? DateTimeCurrentHeartRateTaken { get; set; }
        public int CurrentSpeedMetersPerSec { get; set; }
        public DateTime? DateTimeCurrentSpeedTaken { get; set; }

        /// <summary>
        /// The flash indexes the sensor last reported, or null while it has reported none.
        /// </summary>
        public SensorFromToInfo FromToInfo { get; set; }

        public SensorFromToInfo GetFromToInfoFromSensor()
        {
            return FromToInfo;
        }
    }

    public class DeviceInfoHardwareData
    {
        /// <summary>
        /// -1 when the watch sent no battery record.
        /// </summary>
        public int LastBatteryDataLifeInDays { get; set; } = -1;
        public DateTime? DateTimeLastRecordedBatteryLife { get; set; }
        /// <summary>
        /// Records older than this many days are not synced.
        /// </summary>
        public int BatteryDaysLifeAfterWhichSyncingStops { get; set; } = 30;
    }

    public class SensorFromToInfo
    {
        public int? FirstIndexOfDataInFlash { get; set; }
        public int? NextOpenStorageCellIndexNumber { get; set; }
    }

    /// <summary>
    /// Reads the values packed in the watch's memory log.
    /// </summary>
    public static class MemoryLogInterpreter
    {
        /// <summary>
        /// A temperature is sent as whole degrees (two bytes, big-endian) and hundredths (two
        /// bytes, big-endian): 0x00 0x24 0x00 0x32 gives 36.5.
        /// </summary>
        public static double CalculateTemperature(uint wholeHigh, uint wholeLow, uint hundredthsHigh, uint hundredthsLow)
        {
            return (wholeHigh * 256 + wholeLow) + (hundredthsHigh * 256 + hundredthsLow) / 100.0;
        }

        /// <summary>
        /// An event packet holds a 12-byte header, then 8-byte events of a big-endian step count
        /// (the steps since the event before) and the time (year from 2000, month, day, hour,
        /// minute, second). Events within the battery-life window are stored as steps at their time.
        /// Returns the newest such event time, or DateTime.MinValue when the packet holds none.
        /// </summary>
        public static DateTime ParseDataLog(byte[] data, int from, int to, int batteryDaysLifeAfterWhichSyncingStops)
        {
            var newest = DateTime.MinValue;
            var oldestAllowed = DateTime.UtcNow.AddDays(-batteryDaysLifeAfterWhichSyncingStops);
            for (var offset = 12; offset + 8 <= data.Length; offset += 8)
            {
                try
                {
                    var eventTime = new DateTime(2000 + data[offset + 2], data[offset + 3], data[offset + 4],
                        data[offset + 5], data[offset + 6], data[offset + 7], DateTimeKind.Utc);
                    if (eventTime < oldestAllowed)
                    {
                        continue;
                    }
                    var steps = data[offset] * 256 + data[offset + 1];
                    if (steps > 0)
                    {
                        BLEService.Instance.RecordSteps(steps, eventTime, eventTime).Wait();
                    }
                    if (eventTime > newest)
                    {
                        newest = eventTime;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // An empty or damaged slot is skipped.
                }
            }
            return newest;
        }
    }

    /// <summary>
    /// How many days back the download starts.
    /// </summary>
    public class RangeDownloadService
    {
        private RangeDownloadService()
        {
        }

        private class NestedSingleton
        {
            internal static readonly RangeDownloadService singleton = new RangeDownloadService();
        }

        public static RangeDownloadService Instance { get => NestedSingleton.singleton; }

        public int RangeDays { get; set; }
    }

    /// <summary>
    /// The frames sent and received on the current link, cleared at each new connection.
    /// </summary>
    public class TxRxService
    {
        private TxRxService()
        {
        }

        private class NestedSingleton
        {
            internal static readonly TxRxService singleton = new TxRxService();
        }

        public static TxRxService Instance { get => NestedSingleton.singleton; }

        public List<string> TxRxLog { get; } = new List<string>();

        public void ClearTxRxLog()
        {
            lock (TxRxLog)
            {
                TxRxLog.Clear();
            }
        }
    }
}
