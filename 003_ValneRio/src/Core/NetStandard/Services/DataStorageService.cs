/*
 * Holds the storage factory and the cloud storage service used by the whole app, shared through a
 * single instance. Initialize must run before either property is read, because both stay null
 * until then.
 */
using ValneRio.Core.NetStandard.Interfaces;

namespace ValneRio.Core.NetStandard.Services;
public class DataStorageService : IDataStorageService
{
    private DataStorageService()
    {
    }
    private class NestedSingleton
    {
        internal static readonly DataStorageService singleton = new DataStorageService();
    }
    public static DataStorageService Instance { get => NestedSingleton.singleton; }
    public IDataStorageFactory DataStorageFactory { get; private set; }
    public ICloudStorageService CloudStorageService { get; private set; }

    /// <summary>
    /// Calling this again replaces both services.
    /// </summary>
    public void Initialize(IDataStorageFactory dataStorageFactory, ICloudStorageService cloudStorageService)
    {
        this.DataStorageFactory = dataStorageFactory;
        this.CloudStorageService = cloudStorageService;
    }
}
