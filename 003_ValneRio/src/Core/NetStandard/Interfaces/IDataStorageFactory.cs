/*
 * Contract for saving and loading string values by storage area, id and key; Delete removes by
 * area and id alone.
 */
namespace ValneRio.Core.NetStandard.Interfaces
{
    public interface IDataStorageFactory
    {
        void Save(DataStorageType dataStorageType, string id, string key, string value);
        string Load(DataStorageType dataStorageType, string id, string key);
        void Delete(DataStorageType dataStorageType, string id);
    }
}
