// Stand-in for Android.Bluetooth.BluetoothGattServer and BluetoothGattServerCallback: a GATT database served over the stand-in radio.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Java.Util;

namespace Android.Bluetooth
{
    [Register("android/bluetooth/BluetoothGattServerCallback", DoNotGenerateAcw = true)]
    public abstract partial class BluetoothGattServerCallback : Java.Lang.Object
    {
        protected BluetoothGattServerCallback()
        {
        }

        protected BluetoothGattServerCallback(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual void OnConnectionStateChange(BluetoothDevice device, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState) { }
        public virtual void OnServiceAdded([GeneratedEnum] GattStatus status, BluetoothGattService service) { }
        public virtual void OnCharacteristicReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattCharacteristic characteristic) { }
        public virtual void OnCharacteristicWriteRequest(BluetoothDevice device, int requestId, BluetoothGattCharacteristic characteristic, bool preparedWrite, bool responseNeeded, int offset, byte[] value) { }
        public virtual void OnDescriptorReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattDescriptor descriptor) { }
        public virtual void OnDescriptorWriteRequest(BluetoothDevice device, int requestId, BluetoothGattDescriptor descriptor, bool preparedWrite, bool responseNeeded, int offset, byte[] value) { }
        public virtual void OnNotificationSent(BluetoothDevice device, [GeneratedEnum] GattStatus status) { }
        public virtual void OnMtuChanged(BluetoothDevice device, int mtu) { }
    }

    /// <summary>
    /// A GATT server on a device (the phone, or a stand-in peripheral). Read and write requests from clients go
    /// to the callback, which answers with SendResponse; NotifyCharacteristicChanged reaches the subscribed clients.
    /// </summary>
    [Register("android/bluetooth/BluetoothGattServer", DoNotGenerateAcw = true)]
    public sealed partial class BluetoothGattServer : Java.Lang.Object
    {
        readonly BluetoothGattServerCallback _Callback;
        readonly List<BluetoothGattService> _Services = new List<BluetoothGattService>();
        readonly Dictionary<int, Action<GattStatus, byte[]>> _Pending = new Dictionary<int, Action<GattStatus, byte[]>>();
        int _LastRequestId;
        bool _Closed;

        internal BluetoothGattServer(BluetoothDevice host, BluetoothGattServerCallback callback)
        {
            Host = host;
            _Callback = callback;
        }

        internal BluetoothDevice Host { get; }

        public IList<BluetoothGattService> Services
        {
            get { lock (_Services) return _Services.ToList(); }
        }

        public BluetoothGattService GetService(UUID uuid) => Services.FirstOrDefault(s => s.Uuid.Equals(uuid));

        /// <summary>Adds a service; OnServiceAdded follows on the radio thread, and connected clients hear of the change.</summary>
        public bool AddService(BluetoothGattService service)
        {
            if (_Closed || service == null)
                return false;
            lock (_Services)
            {
                if (_Services.Contains(service))
                    return false;
                _Services.Add(service);
            }
            service.Server = this;
            BluetoothAir.Post(() =>
            {
                _Callback?.OnServiceAdded(GattStatus.Success, service);
                foreach (var gatt in BluetoothGatt.Open(Host))
                    gatt.ServicesChanged();
            });
            return true;
        }

        public bool RemoveService(BluetoothGattService service)
        {
            lock (_Services)
                return _Services.Remove(service);
        }

        public void Close()
        {
            _Closed = true;
            Host.Servers.Remove(this);
        }

        internal void Connected(BluetoothGatt gatt) => _Callback?.OnConnectionStateChange(BluetoothAir.Phone, GattStatus.Success, ProfileState.Connected);

        internal void Disconnected(BluetoothGatt gatt) => _Callback?.OnConnectionStateChange(BluetoothAir.Phone, GattStatus.Success, ProfileState.Disconnected);

        internal void MtuChanged(BluetoothGatt gatt, int mtu) => BluetoothAir.Post(() => _Callback?.OnMtuChanged(BluetoothAir.Phone, mtu));

        int Track(Action<GattStatus, byte[]> done)
        {
            lock (_Pending)
            {
                int id = ++_LastRequestId;
                _Pending[id] = done;
                return id;
            }
        }

        /// <summary>
        /// The offset is always 0 here. Android passes a nonzero offset when a long value is read
        /// in pieces.
        /// </summary>
        internal void ReadRequest(BluetoothGatt gatt, Java.Lang.Object attribute, Action<GattStatus, byte[]> done)
        {
            int id = Track(done);
            if (attribute is BluetoothGattCharacteristic c)
                _Callback.OnCharacteristicReadRequest(BluetoothAir.Phone, id, 0, c);
            else
                _Callback.OnDescriptorReadRequest(BluetoothAir.Phone, id, 0, (BluetoothGattDescriptor)attribute);
        }

        internal void WriteRequest(BluetoothGatt gatt, Java.Lang.Object attribute, bool responseNeeded, byte[] value, Action<GattStatus> done)
        {
            int id = Track((status, v) => done(status));
            if (attribute is BluetoothGattCharacteristic c)
                _Callback.OnCharacteristicWriteRequest(BluetoothAir.Phone, id, c, false, responseNeeded, 0, value);
            else
                _Callback.OnDescriptorWriteRequest(BluetoothAir.Phone, id, (BluetoothGattDescriptor)attribute, false, responseNeeded, 0, value);
            // A write without response is settled here with Success. If the callback already
            // answered that id during the call above, this SendResponse returns false and nothing
            // more happens.
            if (!responseNeeded)
                SendResponse(BluetoothAir.Phone, id, GattStatus.Success, 0, null);
        }

        /// <summary>Answers a read or write request; false when there is no such request (already answered).</summary>
        public bool SendResponse(BluetoothDevice device, int requestId, [GeneratedEnum] GattStatus status, int offset, byte[] value)
        {
            Action<GattStatus, byte[]> done;
            lock (_Pending)
            {
                if (!_Pending.TryGetValue(requestId, out done))
                    return false;
                _Pending.Remove(requestId);
            }
            var copy = value == null ? null : (byte[])value.Clone();
            BluetoothAir.Post(() => done(status, copy));
            return true;
        }

        /// <summary>
        /// Unlike Android, which sends to the given device only, the value reaches every open
        /// client link to this host whatever device is passed. The confirm flag is ignored, and
        /// OnNotificationSent always reports Success.
        /// </summary>
        public bool NotifyCharacteristicChanged(BluetoothDevice device, BluetoothGattCharacteristic characteristic, bool confirm)
        {
            if (_Closed || characteristic?.Server != this)
                return false;
            var value = (byte[])(characteristic.GetValue() ?? new byte[0]).Clone();
            BluetoothAir.Post(() =>
            {
                foreach (var gatt in BluetoothGatt.Open(Host))
                    gatt.Notified(characteristic, value);
                _Callback?.OnNotificationSent(device, GattStatus.Success);
            });
            return true;
        }
    }
}
