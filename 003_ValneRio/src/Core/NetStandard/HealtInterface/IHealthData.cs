/*
 * Contract for requesting health-data permission through a callback, and for saving one typed
 * value over a time range asynchronously.
 */
using ValneRio.Core.NetStandard.Models;
using System;
using System.Threading.Tasks;

namespace ValneRio.Core.NetStandard.HealtInterface
{
    public interface IHealthData
    {
        void GetHealthPermission(Action<bool> completion, bool reload);
        Task<bool>  SaveToHealtKitAsync(HealthType type, float value, DateTime startDate, DateTime endDate);

    }
}
