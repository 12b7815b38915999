/*
 * Enums that name storage areas and the keys kept in them, so storage calls can pick an area and a
 * key by name.
 */
namespace ValneRio.Core.NetStandard.Interfaces
{
    public enum DataStorageType
    {
        Test,
        Brand,
        Settings,
        HealthData,
        UiSettings,
        Log,
        /// <summary>
        /// Aliases share a value: File and UiSettings are both 4, and devicebackups and HealthData
        /// are both 3, so they address the same area.
        /// </summary>
        File = UiSettings,
        devicebackups = HealthData
    }

    public enum DataStorageBrandKeys
    {
        LastBrand,
        BrandList
    }

    public enum DataStorageServiceKeys
    {
        DeviceId,
    }

    public enum DataStorageSettings
    {
        FirstLoad,
        UserSettings,
        OpenCalmenix = UserSettings
    }

    public enum DataStorageHealthDataKeys
    {
        Distance,
        Steps,
        DailySteps,
        SportMode,
        SleepMode,
        HeartRate,
        LastSync,
        // Names the app uses for the same values.
        LastSyncDate = LastSync
    }
}
