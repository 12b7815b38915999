using System;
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
        public (DateTime?, int?) LastRecordSteps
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
                    var steps = int.Parse(stepsStr);

                    return (dateTimeTime, steps);
                }

                return (null, null);
            }
            set
            {
                // Item1 must have a value or .Value throws. A null Item2 is stored as an empty
                // string, which makes int.Parse throw on the next read.
                Xamarin.Essentials.Preferences.Set("LastDateTimeSteps", value.Item1.Value.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));
                Xamarin.Essentials.Preferences.Set("LastSteps", value.Item2.ToString());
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
