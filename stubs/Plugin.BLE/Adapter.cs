// Stand-in for Plugin.BLE's Adapter: scans for, connects to and disconnects from the stand-in watch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE
{
    public partial class Adapter : IAdapter
    {
        readonly List<IDevice> discoveredDevices = new List<IDevice>();
        readonly List<IDevice> connectedDevices = new List<IDevice>();
        CancellationTokenSource scanCancellation;

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler<DeviceEventArgs> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        public event EventHandler ScanTimeoutElapsed;

        public bool IsScanning { get; private set; }
        public int ScanTimeout { get; set; } = 10000;

        public IReadOnlyList<IDevice> DiscoveredDevices
        {
            get { lock (discoveredDevices) return discoveredDevices.ToList(); }
        }

        public IReadOnlyList<IDevice> ConnectedDevices
        {
            get { lock (connectedDevices) return connectedDevices.ToList(); }
        }

        public async Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default)
        {
            if (IsScanning)
            {
                return;
            }
            lock (discoveredDevices) discoveredDevices.Clear();
            scanCancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            Trace.Message("Adapter: Starting a scan for devices.");
            var token = scanCancellation.Token;
            IsScanning = true;
            try
            {
                // A watch in range advertises a moment after the scan starts.
                await Task.Delay(300, token);
                // serviceUuids and allowDuplicatesKey are ignored here, whereas Plugin.BLE hands
                // both to the platform scan; each watch in range is reported once per scan.
                foreach (var watch in WatchDevice.InRange())
                {
                    if (deviceFilter != null && !deviceFilter(watch))
                    {
                        continue;
                    }
                    lock (discoveredDevices) discoveredDevices.Add(watch);
                    DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = watch });
                }
                await Task.Delay(Math.Max(0, ScanTimeout - 300), token);
                IsScanning = false;
                ScanTimeoutElapsed?.Invoke(this, System.EventArgs.Empty);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                IsScanning = false;
            }
        }

        public Task StopScanningForDevicesAsync()
        {
            scanCancellation?.Cancel();
            IsScanning = false;
            return Task.CompletedTask;
        }

        public async Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
        {
            if (!(device is WatchDevice watch))
            {
                throw new ArgumentException("Not a device of this adapter.", nameof(device));
            }
            watch.Owner = this;
            Trace.Message("Adapter: Connecting to {0}.", watch.Name);
            // connectParameters is unused here, whereas Plugin.BLE passes its auto-connect setting
            // to the platform connect.
            await watch.ConnectAsync(cancellationToken);
            lock (connectedDevices)
            {
                if (!connectedDevices.Contains(watch))
                {
                    connectedDevices.Add(watch);
                }
            }
            DeviceConnected?.Invoke(this, new DeviceEventArgs { Device = watch });
        }

        public async Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
        {
            var watch = WatchDevice.Known(deviceGuid);
            if (watch == null)
            {
                // Nothing with that address answers.
                await WatchDevice.NoAnswer(deviceGuid, cancellationToken);
            }
            await ConnectToDeviceAsync(watch, connectParameters, cancellationToken);
            return watch;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            if (device is WatchDevice watch && watch.State != DeviceState.Disconnected)
            {
                watch.Disconnect();
                Trace.Message("Adapter: Disconnected from {0}.", watch.Name);
                lock (connectedDevices) connectedDevices.Remove(watch);
                DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = watch });
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called by a watch that goes out of range while connected.
        /// </summary>
        internal void OnConnectionLost(WatchDevice watch)
        {
            lock (connectedDevices) connectedDevices.Remove(watch);
            DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = watch, ErrorMessage = "Connection lost" });
        }
    }
}
