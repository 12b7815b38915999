// Stand-in for Android.Bluetooth.BluetoothAdapter, BluetoothManager and BluetoothDevice over the stand-in radio.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.Runtime;

namespace Android.Bluetooth
{
    [Register("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
    public sealed partial class BluetoothAdapter : Java.Lang.Object
    {
        static BluetoothAdapter _Default;
        readonly List<ILeScanCallback> _Scans = new List<ILeScanCallback>();

        BluetoothAdapter()
        {
        }

        public static BluetoothAdapter DefaultAdapter => _Default ?? (_Default = new BluetoothAdapter());

        /// <summary>
        /// Always true in this stub; Android reports whether the radio is switched on.
        /// </summary>
        public bool IsEnabled => true;

        public string Address => BluetoothAir.Phone.Address;

        public string Name => BluetoothAir.Phone.Name;

        public BluetoothDevice GetRemoteDevice(string address)
        {
            foreach (var d in BluetoothAir.InRange())
            {
                if (string.Equals(d.Address, address, StringComparison.OrdinalIgnoreCase))
                    return d;
            }
            // Any string is accepted here, giving a device with no name; Android throws
            // IllegalArgumentException for an address that is not a valid colon-separated hardware
            // address.
            return new BluetoothDevice(address, null, 0);
        }

        internal List<ILeScanCallback> Scans()
        {
            lock (_Scans)
                return new List<ILeScanCallback>(_Scans);
        }

        /// <summary>Reports each device in range, and each that comes into range until StopLeScan.</summary>
        public bool StartLeScan(ILeScanCallback callback)
        {
            lock (_Scans)
                _Scans.Add(callback);
            foreach (var d in BluetoothAir.InRange())
                BluetoothAir.Post(() => callback.OnLeScan(d, d.Rssi, d.AdvertisingRecord()));
            return true;
        }

        public void StopLeScan(ILeScanCallback callback)
        {
            lock (_Scans)
                _Scans.Remove(callback);
        }

        [Register("android/bluetooth/BluetoothAdapter$LeScanCallback")]
        public partial interface ILeScanCallback : IJavaObject
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }
    }

    [Register("android/bluetooth/BluetoothManager", DoNotGenerateAcw = true)]
    public sealed partial class BluetoothManager : Java.Lang.Object
    {
        internal BluetoothManager(Context context)
        {
        }

        BluetoothManager()
        {
        }

        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

        /// <summary>Opens a GATT server on the phone; the peripherals connected to the phone can use it.</summary>
        public BluetoothGattServer OpenGattServer(Context context, BluetoothGattServerCallback callback) => BluetoothAir.OpenGattServer(BluetoothAir.Phone, callback);
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3
    }

    [Register("android/bluetooth/BluetoothDevice", DoNotGenerateAcw = true)]
    public partial class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string address, string name, int rssi)
        {
            Address = address;
            Name = name;
            Rssi = rssi;
        }

        public string Address { get; }

        public string Name { get; }

        internal int Rssi { get; }

        internal List<BluetoothGattServer> Servers { get; } = new List<BluetoothGattServer>();

        /// <summary>The advertising record: flags, then the complete local name.</summary>
        internal byte[] AdvertisingRecord()
        {
            var name = Encoding.UTF8.GetBytes(Name ?? "");
            var record = new List<byte> { 2, 0x01, 0x06, (byte)(name.Length + 1), 0x09 };
            record.AddRange(name);
            return record.ToArray();
        }

        /// <summary>Connects to the device's GATT server; the outcome comes in callback.OnConnectionStateChange.</summary>
        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            // autoConnect is ignored in this stub; on Android, true makes the link wait in the
            // background until the device becomes available.
            var gatt = new BluetoothGatt(this, callback);
            gatt.Connect();
            return gatt;
        }

        public override string ToString() => Address;
    }
}
