// Stand-in for a Rensavel smartwatch seen through Plugin.BLE: the GATT device the app connects to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE
{
    public partial class WatchDevice : DeviceBase
    {
        internal static IEnumerable<WatchDevice> InRange()
        {
            return Enumerable.Empty<WatchDevice>();
        }

        internal static WatchDevice Known(Guid id)
        {
            return InRange().FirstOrDefault(w => w.Id == id);
        }

        internal Task ConnectAsync(CancellationToken cancellationToken)
        {
            State = DeviceState.Connected;
            return Task.CompletedTask;
        }

        internal void Disconnect()
        {
            State = DeviceState.Disconnected;
        }

        internal void Log(string line)
        {
        }

        public override Task<int> RequestMtuAsync(int requestValue)
        {
            return Task.FromResult(Math.Min(requestValue, 247));
        }

        public override void InitBtNotify(ICharacteristic write, ICharacteristic read)
        {
        }

        public override void CloseBtNotify()
        {
        }

        public override void StartFirmwareUpdate(byte[] data, Action<float> progress, Action<FOTA_STATUS, string> status)
        {
        }

        public override Task SuotaEnableNotifications(ICharacteristic characteristic, IDescriptor descriptor)
        {
            return Task.CompletedTask;
        }
    }
}
