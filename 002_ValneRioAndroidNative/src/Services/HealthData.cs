using System;
using System.Threading.Tasks;
using ValneRio.Core.NetStandard.HealtInterface;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative
{
    /// <summary>
    /// The phone's health store side of the sync. The phone build has no health store to write
    /// to, so each record is logged and reported as saved; access is always granted.
    /// </summary>
    public class HealthData : IHealthData
    {
        public void GetHealthPermission(Action<bool> completion, bool reload)
        {
            completion?.Invoke(true);
        }

        public Task<bool> SaveToHealtKitAsync(HealthType type, float value, DateTime startDate, DateTime endDate)
        {
            LogService.Instance.LogWrite($"HealthData.Save {type} {value} {startDate:dd.MM.yyyy HH:mm:ss} - {endDate:dd.MM.yyyy HH:mm:ss}");

            return Task.FromResult(true);
        }
    }
}
