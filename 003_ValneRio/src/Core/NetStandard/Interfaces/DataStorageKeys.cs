namespace ValneRio.Core.NetStandard.Interfaces
{
    /// <summary>
    /// Groups storage entries by area. The key enums below name the entries within each area.
    /// </summary>
    public enum DataStorageType
    {
        Test,
        Brand,
        Settings,
        HealthData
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
        FirstLoad
    }

    public enum DataStorageHealthDataKeys
    {
        Distance,
        Steps,
        DailySteps,
        SportMode,
        SleepMode,
        HeartRate,
        LastSync
    }
}
