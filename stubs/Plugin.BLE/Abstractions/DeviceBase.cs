// Stand-in for the fork's Plugin.BLE DeviceBase: the base of a device, its firmware status values and the main-thread callback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE.Abstractions
{
    public abstract partial class DeviceBase : IDevice
    {
        public enum FOTA_STATUS
        {
            Ok,
            FOTA_ERROR,
            FOTA_COMPLETE,
            UPDATE_FAILED,
            UPDATE_SUCCESS
        }

        /// <summary>
        /// Runs an action on the app's main thread; the app sets it once it has a current activity.
        /// </summary>
        public static Action<Action> MainThreadCallback { get; set; }

        protected readonly List<IService> KnownServices = new List<IService>();

        public Guid Id { get; protected set; }
        public string Name { get; protected set; }
        public int Rssi { get; protected set; }
        public DeviceState State { get; internal set; }

        public Task<IReadOnlyList<IService>> GetServicesAsync(CancellationToken cancellationToken = default)
        {
            // No discovery runs here, unlike Plugin.BLE, which fetches the services from the
            // device on the first call; this stub returns a copy of KnownServices, or an empty
            // list when not connected.
            return Task.FromResult<IReadOnlyList<IService>>(State == DeviceState.Connected ? KnownServices.ToList() : new List<IService>());
        }

        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
        {
            if (State != DeviceState.Connected)
            {
                return Task.FromResult<IService>(null);
            }
            return Task.FromResult(KnownServices.FirstOrDefault(s => s.Id == id));
        }

        public abstract Task<int> RequestMtuAsync(int requestValue);

        public abstract void InitBtNotify(ICharacteristic write, ICharacteristic read);

        public abstract void CloseBtNotify();

        public abstract void StartFirmwareUpdate(byte[] data, Action<float> progress, Action<FOTA_STATUS, string> status);

        public abstract Task SuotaEnableNotifications(ICharacteristic characteristic, IDescriptor descriptor);

        public virtual void Dispose()
        {
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
