using System;
using System.Linq;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using Xamarin.Essentials;
using System.Globalization;
using Newtonsoft.Json;

namespace ValneRio.Core.NetStandard.Services
{
    /// <summary>
    /// Device settings kept in Xamarin.Essentials Preferences, not in the secure storage factory.
    /// </summary>
    public class SecureDataStorageService : ISecureDataStorageService
    {
        private SecureDataStorageService()
        {

        }

        public static SecureDataStorageService Instance
        {
            get
            {
                return NestedSingleton.singleton;
            }
        }

        private ISecureDataStorageFactory _DataStorageFactory;

        public ISecureDataStorageFactory DataStorageFactory
        {
            get
            {
                return _DataStorageFactory;
            }
        }

        public void Initialize(ISecureDataStorageFactory dataStorageFactory)
        {
            _DataStorageFactory = dataStorageFactory;
        }

        public string DeviceId
        {
            get { return Xamarin.Essentials.Preferences.Get("DeviceId", ""); }
            set { Xamarin.Essentials.Preferences.Set("DeviceId", value); }
        }

        public string DeviceName
        {
            get { return Xamarin.Essentials.Preferences.Get("DeviceName", ""); }
            set { Xamarin.Essentials.Preferences.Set("DeviceName", value); }
        }

        /// <summary>
        /// Defaults to 4 when nothing has been stored yet.
        /// </summary>
        public int HardwareType
        {
            get { return Xamarin.Essentials.Preferences.Get(nameof(HardwareType), 4); }
            set { Xamarin.Essentials.Preferences.Set(nameof(HardwareType), value); }
        }

        /// <summary>
        /// Both parts are stored as separate strings. A result of (null, null) is returned unless
        /// both keys exist.
        /// </summary>
        public (DateTime? dateTime, int? steps) LastRecordSteps
        {
            get
            {
                var dateTimeStr = Xamarin.Essentials.Preferences.Get("LastDateTimeSteps", (string)null);
                var stepsStr = Xamarin.Essentials.Preferences.Get("LastSteps", (string)null);

                if (dateTimeStr != null && stepsStr != null)
                {
                    // Stored to the minute in a fixed invariant format; the setter must write
                    // exactly this pattern or the parse throws. Seconds are lost, so a value read
                    // back can differ from the value written.
                    var dateTimeTime = DateTime.ParseExact(dateTimeStr, "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
                    var steps = stepsStr.Length == 0 ? (int?)null : int.Parse(stepsStr);

                    return (dateTimeTime, steps);
                }

                return (null, null);
            }
            set
            {
                // Item1 must have a value or .Value throws. A null Item2 is stored as an empty
                // string, which is read back as null.
                Xamarin.Essentials.Preferences.Set("LastDateTimeSteps", value.Item1.Value.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));
                Xamarin.Essentials.Preferences.Set("LastSteps", value.Item2.ToString());
            }
        }

        /// <summary>
        /// Keeps the watch's last battery report: when it was taken, the days of battery life left
        /// and the firmware revision.
        /// </summary>
        public void RecordBatteryLevel(DateTime dateTime, int daysBattery, string firmwareRevision)
        {
            Xamarin.Essentials.Preferences.Set("BatteryLevelDateTime", dateTime.ToString("O", CultureInfo.InvariantCulture));
            Xamarin.Essentials.Preferences.Set("BatteryLevelDays", daysBattery);
            Xamarin.Essentials.Preferences.Set("FirmwareRevision", firmwareRevision);
        }

        /// <summary>
        /// True when this temperature reading, to the minute, was already recorded; otherwise it is
        /// recorded now and false is returned.
        /// </summary>
        public bool CheckForLastHeartTemperature(DateTime dateTime, double temperature)
        {
            return CheckForLastMeasurement("LastHeartTemperature", dateTime, temperature.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// True when this heart-rate reading, to the minute, was already recorded; otherwise it is
        /// recorded now and false is returned.
        /// </summary>
        public bool CheckForLastHeartMeasurement(DateTime dateTime, int heartRate)
        {
            return CheckForLastMeasurement("LastHeartMeasurement", dateTime, heartRate.ToString(CultureInfo.InvariantCulture));
        }

        private bool CheckForLastMeasurement(string key, DateTime dateTime, string value)
        {
            var measurement = dateTime.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) + "|" + value;
            if (Xamarin.Essentials.Preferences.Get(key, (string)null) == measurement)
            {
                return true;
            }
            Xamarin.Essentials.Preferences.Set(key, measurement);
            return false;
        }

        /// <summary>
        /// Item1: a step record ends within the last 7 minutes. Item2: one ends within the last 35
        /// minutes. Item3: the kind of the newest record, 3 for sleep, 4 for a sport event, 0 for
        /// steps or none. Item4: the end of the newest step record, null when there is none.
        /// </summary>
        public (bool, bool, int, DateTime?) IsLast5MinutesRecorded
        {
            get
            {
                var health = HealthDataService.Instance;
                var lastSteps = health.Steps?.Length > 0 ? health.Steps.Max(s => s.EndDate) : (DateTime?)null;
                var lastSleep = health.SleepModes?.Length > 0 ? health.SleepModes.Max(s => s.StartDate) : (DateTime?)null;
                var lastSport = health.SportModes?.Length > 0 ? health.SportModes.Max(s => s.StartDate) : (DateTime?)null;
                var now = DateTime.UtcNow;
                var kind = 0;
                if (lastSleep.HasValue && (!lastSteps.HasValue || lastSleep > lastSteps) && (!lastSport.HasValue || lastSleep > lastSport))
                    kind = 3;
                else if (lastSport.HasValue && (!lastSteps.HasValue || lastSport > lastSteps))
                    kind = 4;
                return (lastSteps.HasValue && now - lastSteps.Value.ToUniversalTime() <= TimeSpan.FromMinutes(7),
                    lastSteps.HasValue && now - lastSteps.Value.ToUniversalTime() <= TimeSpan.FromMinutes(35),
                    kind,
                    lastSteps);
            }
        }

        class NestedSingleton
        {
            static NestedSingleton()
            {
            }
            internal static readonly SecureDataStorageService singleton = new SecureDataStorageService();
        }
    }
}
