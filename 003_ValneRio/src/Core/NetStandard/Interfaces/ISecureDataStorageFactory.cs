/*
 * Asynchronous contract for saving and loading string values by secure storage area, id and key.
 * SaveAsync reports success as a bool, while Delete is synchronous and takes only area and id.
 */
using ValneRio.Core.NetStandard.Models;
using System.Threading.Tasks;

namespace ValneRio.Core.NetStandard.Interfaces
{
    public interface ISecureDataStorageFactory
    {
        Task<bool> SaveAsync(SecureDataStorageType dataStorageType, string id, string key, string value);
        Task<string> LoadAsync(SecureDataStorageType dataStorageType, string id, string key);
        void Delete(SecureDataStorageType dataStorageType, string id);
    }
}
