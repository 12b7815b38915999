// Stand-in for Android.Bluetooth.BluetoothGatt and BluetoothGattCallback: a GATT client link over the stand-in radio, one operation at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Java.Util;

namespace Android.Bluetooth
{
    public enum GattStatus
    {
        Success = 0,
        ReadNotPermitted = 2,
        WriteNotPermitted = 3,
        InsufficientAuthentication = 5,
        RequestNotSupported = 6,
        InvalidOffset = 7,
        InvalidAttributeLength = 13,
        InsufficientEncryption = 15,
        ConnectionCongested = 143,
        Failure = 257
    }

    public enum GattConnectionPriority
    {
        Balanced = 0,
        High = 1,
        LowPower = 2
    }

    [Register("android/bluetooth/BluetoothGattCallback", DoNotGenerateAcw = true)]
    public abstract partial class BluetoothGattCallback : Java.Lang.Object
    {
        protected BluetoothGattCallback()
        {
        }

        protected BluetoothGattCallback(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState) { }
        public virtual void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }
        public virtual void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status) { }
        public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status) { }
        public virtual void OnReliableWriteCompleted(BluetoothGatt gatt, [GeneratedEnum] GattStatus status) { }
        public virtual void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, [GeneratedEnum] GattStatus status) { }
        public virtual void OnMtuChanged(BluetoothGatt gatt, int mtu, [GeneratedEnum] GattStatus status) { }
        public virtual void OnServiceChanged(BluetoothGatt gatt) { }
    }

    /// <summary>
    /// A GATT client link. Like Android, it runs one request at a time: a read, write, MTU or RSSI request while
    /// another is outstanding is refused (false); each result comes on the radio thread.
    /// </summary>
    [Register("android/bluetooth/BluetoothGatt", DoNotGenerateAcw = true)]
    public sealed partial class BluetoothGatt : Java.Lang.Object
    {
        static readonly List<BluetoothGatt> _Open = new List<BluetoothGatt>();

        readonly BluetoothGattCallback _Callback;
        readonly List<BluetoothGattService> _Services = new List<BluetoothGattService>();
        readonly HashSet<BluetoothGattCharacteristic> _Notifying = new HashSet<BluetoothGattCharacteristic>();
        bool _Connected;
        bool _Closed;
        bool _Busy;
        bool _ReliableWrite;
        int _Mtu = 23;

        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            _Callback = callback;
        }

        public BluetoothDevice Device { get; }

        public IList<BluetoothGattService> Services
        {
            get { lock (_Services) return _Services.ToList(); }
        }

        internal static List<BluetoothGatt> Open(BluetoothDevice device)
        {
            lock (_Open)
                return _Open.Where(g => g.Device == device).ToList();
        }

        internal bool IsNotifying(BluetoothGattCharacteristic local)
        {
            lock (_Notifying)
                return _Notifying.Contains(local);
        }

        void Deliver(Action<BluetoothGattCallback> call)
        {
            if (!_Closed && _Callback != null)
                call(_Callback);
        }

        internal void Connect()
        {
            BluetoothAir.Post(() =>
            {
                if (!BluetoothAir.IsInRange(Device) || Device.Servers.Count == 0)
                {
                    Deliver(c => c.OnConnectionStateChange(this, (GattStatus)133, ProfileState.Disconnected));
                    return;
                }
                _Connected = true;
                lock (_Open)
                    _Open.Add(this);
                foreach (var server in Device.Servers.ToList())
                    server.Connected(this);
                Deliver(c => c.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected));
            });
        }

        public bool Connect(bool unused = false)
        {
            if (_Closed)
                return false;
            Connect();
            return true;
        }

        public void Disconnect()
        {
            BluetoothAir.Post(() =>
            {
                if (!_Connected)
                    return;
                Drop((int)GattStatus.Success);
            });
        }

        /// <summary>The link ends, with the given status: the servers and the callback hear it.</summary>
        internal void Drop(int status)
        {
            BluetoothAir.Post(() =>
            {
                if (!_Connected)
                    return;
                _Connected = false;
                _Busy = false;
                lock (_Open)
                    _Open.Remove(this);
                foreach (var server in Device.Servers.ToList())
                    server.Disconnected(this);
                Deliver(c => c.OnConnectionStateChange(this, (GattStatus)status, ProfileState.Disconnected));
            });
        }

        public void Close()
        {
            _Closed = true;
            lock (_Open)
                _Open.Remove(this);
        }

        public bool DiscoverServices()
        {
            if (!_Connected)
                return false;
            BluetoothAir.Post(() =>
            {
                lock (_Services)
                {
                    _Services.Clear();
                    foreach (var server in Device.Servers.ToList())
                        _Services.AddRange(server.Services.Select(s => s.CopyFor(this)));
                }
                Deliver(c => c.OnServicesDiscovered(this, GattStatus.Success));
            });
            return true;
        }

        public BluetoothGattService GetService(UUID uuid)
        {
            lock (_Services)
                return _Services.FirstOrDefault(s => s.Uuid.Equals(uuid));
        }

        bool Begin()
        {
            if (!_Connected || _Busy)
                return false;
            _Busy = true;
            return true;
        }

        void End(Action<BluetoothGattCallback> call)
        {
            BluetoothAir.Post(() =>
            {
                _Busy = false;
                if (_Connected)
                    Deliver(call);
            });
        }

        /// <summary>
        /// Unlike Android, which returns false when the characteristic lacks the Read property,
        /// this stub sends the read whatever the properties say. Only a missing server counterpart,
        /// a link that is down or a pending request makes it refuse.
        /// </summary>
        public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (characteristic?.Remote == null || !Begin())
                return false;
            BluetoothAir.Post(() => characteristic.Remote.Server.ReadRequest(this, characteristic.Remote, (status, value) =>
            {
                if (status == GattStatus.Success)
                    characteristic.SetValue(value);
                End(c => c.OnCharacteristicRead(this, characteristic, status));
            }));
            return true;
        }

        /// <summary>
        /// There is no property check here either. Android refuses a write to a characteristic that
        /// has neither Write nor WriteNoResponse, but this stub sends it. A null value goes out as
        /// an empty array.
        /// </summary>
        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (characteristic?.Remote == null || !Begin())
                return false;
            var value = characteristic.GetValue() ?? new byte[0];
            bool response = characteristic.WriteType != GattWriteType.NoResponse;
            BluetoothAir.Post(() => characteristic.Remote.Server.WriteRequest(this, characteristic.Remote, response, value,
                status => End(c => c.OnCharacteristicWrite(this, characteristic, status))));
            return true;
        }

        public bool ReadDescriptor(BluetoothGattDescriptor descriptor)
        {
            if (descriptor?.Remote == null || !Begin())
                return false;
            BluetoothAir.Post(() => descriptor.Remote.Characteristic.Server.ReadRequest(this, descriptor.Remote, (status, value) =>
            {
                if (status == GattStatus.Success)
                    descriptor.SetValue(value);
                End(c => c.OnDescriptorRead(this, descriptor, status));
            }));
            return true;
        }

        public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
        {
            if (descriptor?.Remote == null || !Begin())
                return false;
            var value = descriptor.GetValue() ?? new byte[0];
            BluetoothAir.Post(() => descriptor.Remote.Characteristic.Server.WriteRequest(this, descriptor.Remote, true, value,
                status => End(c => c.OnDescriptorWrite(this, descriptor, status))));
            return true;
        }

        /// <summary>Turns local delivery of the characteristic's notifications on or off (the CCCD is written apart).</summary>
        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
        {
            if (characteristic?.Remote == null || !_Connected)
                return false;
            lock (_Notifying)
            {
                if (enable)
                    _Notifying.Add(characteristic);
                else
                    _Notifying.Remove(characteristic);
            }
            return true;
        }

        /// <summary>A notification from the server: the local copy takes the value, then the callback hears it.</summary>
        internal void Notified(BluetoothGattCharacteristic remote, byte[] value)
        {
            BluetoothGattCharacteristic local;
            lock (_Services)
                local = _Services.SelectMany(s => s.Characteristics).FirstOrDefault(c => c.Remote == remote);
            if (local == null || !IsNotifying(local))
                return;
            local.SetValue(value);
            Deliver(c => c.OnCharacteristicChanged(this, local));
        }

        internal void ServicesChanged() => Deliver(c => c.OnServiceChanged(this));

        /// <summary>
        /// The size is settled here without asking the peer. The request is clamped to 23–517, so
        /// 600 gives 517 and 10 gives 23, and Success always follows. On Android the result depends
        /// on the remote device.
        /// </summary>
        public bool RequestMtu(int mtu)
        {
            if (!Begin())
                return false;
            _Mtu = Math.Max(23, Math.Min(mtu, 517));
            var negotiated = _Mtu;
            foreach (var server in Device.Servers.ToList())
                server.MtuChanged(this, negotiated);
            End(c => c.OnMtuChanged(this, negotiated, GattStatus.Success));
            return true;
        }

        public bool ReadRemoteRssi()
        {
            if (!Begin())
                return false;
            End(c => c.OnReadRemoteRssi(this, Device.Rssi, GattStatus.Success));
            return true;
        }

        /// <summary>
        /// This only reports whether the link is up and the value is defined. Nothing about the
        /// link changes, unlike Android, which asks for new connection parameters.
        /// </summary>
        public bool RequestConnectionPriority([GeneratedEnum] GattConnectionPriority connectionPriority) => _Connected && Enum.IsDefined(typeof(GattConnectionPriority), connectionPriority);

        public bool BeginReliableWrite()
        {
            _ReliableWrite = _Connected;
            return _ReliableWrite;
        }

        /// <summary>
        /// Writes made after BeginReliableWrite are not queued: each one already went through as an
        /// ordinary write, so this only reports Success. Android holds them as prepared writes and
        /// commits them here.
        /// </summary>
        public bool ExecuteReliableWrite()
        {
            if (!_ReliableWrite || !Begin())
                return false;
            _ReliableWrite = false;
            End(c => c.OnReliableWriteCompleted(this, GattStatus.Success));
            return true;
        }
    }
}
