// Stand-in for Plugin.BLE's contracts (Plugin.BLE.Abstractions.Contracts), with the fork's members the app calls.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
    public partial interface IBluetoothLE
    {
        bool IsAvailable { get; }
        bool IsOn { get; }
        IAdapter Adapter { get; }
    }

    public partial interface IAdapter
    {
        /// <summary>
        /// Plugin.BLE's IAdapter also has DeviceAdvertised and GetSystemConnectedOrPairedDevices,
        /// which this stub leaves out.
        /// </summary>
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler<DeviceEventArgs> DeviceConnected;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        event EventHandler ScanTimeoutElapsed;

        bool IsScanning { get; }
        int ScanTimeout { get; set; }
        IReadOnlyList<IDevice> DiscoveredDevices { get; }
        IReadOnlyList<IDevice> ConnectedDevices { get; }

        Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default);
        Task StopScanningForDevicesAsync();
        Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default);
        Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default);
        Task DisconnectDeviceAsync(IDevice device);
    }

    public partial interface IDevice : IDisposable
    {
        /// <summary>
        /// Plugin.BLE's IDevice also has NativeDevice and UpdateRssiAsync; this stub declares only
        /// the members listed.
        /// </summary>
        Guid Id { get; }
        string Name { get; }
        int Rssi { get; }
        DeviceState State { get; }

        Task<IReadOnlyList<IService>> GetServicesAsync(CancellationToken cancellationToken = default);
        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default);
        Task<int> RequestMtuAsync(int requestValue);

        // Fork: the BtNotify (DOGP) channel, the firmware update and the SUOTA notifications.
        void InitBtNotify(ICharacteristic write, ICharacteristic read);
        void CloseBtNotify();
        void StartFirmwareUpdate(byte[] data, Action<float> progress, Action<DeviceBase.FOTA_STATUS, string> status);
        Task SuotaEnableNotifications(ICharacteristic characteristic, IDescriptor descriptor);
    }

    public partial interface IService : IDisposable
    {
        Guid Id { get; }
        IDevice Device { get; }

        Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync();
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public partial interface ICharacteristic
    {
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        /// <summary>
        /// Plugin.BLE's ICharacteristic also has Name, Properties, CanRead and CanWrite, which this
        /// stub leaves out.
        /// </summary>
        Guid Id { get; }
        byte[] Value { get; }
        CharacteristicWriteType WriteType { get; set; }
        IService Service { get; }

        Task<byte[]> ReadAsync(CancellationToken cancellationToken = default);
        Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default);
        Task StartUpdatesAsync(CancellationToken cancellationToken = default);
        Task StopUpdatesAsync(CancellationToken cancellationToken = default);
        Task<IDescriptor> GetDescriptorAsync(Guid id, CancellationToken cancellationToken = default);
    }

    public partial interface IDescriptor
    {
        Guid Id { get; }
        byte[] Value { get; }
        ICharacteristic Characteristic { get; }
    }
}
