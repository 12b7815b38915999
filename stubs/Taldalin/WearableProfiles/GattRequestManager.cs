// Stand-in for the Java class com.taldalin.wearableProfiles.GattRequestManager: GATT reads and writes queued and run one at a time, results passed to the GattListeners.
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Java.Interop.StandIn;

namespace Taldalin.WearableProfiles
{
    /// <summary>
    /// Android runs one GATT operation at a time per link; this queue issues the next request when the previous
    /// one completes in getGattCallback(). Every callback goes on to the registered GattListeners (and to the
    /// WearableClientProfiles bound to that gatt); a disconnect empties the queue.
    /// </summary>
    [JavaClass("com/taldalin/wearableProfiles/GattRequestManager")]
    public sealed class GattRequestManager
    {
        const string G = "Landroid/bluetooth/BluetoothGatt;";
        const string C = "Landroid/bluetooth/BluetoothGattCharacteristic;";
        const string D = "Landroid/bluetooth/BluetoothGattDescriptor;";

        static readonly GattRequestManager _Instance = new GattRequestManager();

        readonly object _Lock = new object();
        readonly List<object> _Listeners = new List<object>();
        readonly LinkedList<Request> _Queue = new LinkedList<Request>();
        readonly Callback _Callback;
        Request _Current;

        sealed class Request
        {
            public BluetoothGatt Gatt;
            public Java.Lang.Object Attribute;
            public bool Write;
            public byte[] Value;
        }

        GattRequestManager()
        {
            _Callback = new Callback(this);
        }

        public static GattRequestManager getInstance() => _Instance;

        public BluetoothGattCallback getGattCallback() => _Callback;

        public void registerListener(object listener)
        {
            lock (_Lock)
            {
                if (listener != null && !_Listeners.Contains(listener))
                    _Listeners.Add(listener);
            }
        }

        public void readCharacteristic(BluetoothGatt gatt, BluetoothGattCharacteristic c) => Add(gatt, c, false, null);

        public void readDescriptor(BluetoothGatt gatt, BluetoothGattDescriptor d) => Add(gatt, d, false, null);

        public void writeCharacteristic(BluetoothGatt gatt, BluetoothGattCharacteristic c) => Add(gatt, c, true, c?.GetValue());

        public void writeDescriptor(BluetoothGatt gatt, BluetoothGattDescriptor d) => Add(gatt, d, true, d?.GetValue());

        public void clearAllRequests()
        {
            lock (_Lock)
                _Queue.Clear();
        }

        void Add(BluetoothGatt gatt, Java.Lang.Object attribute, bool write, byte[] value)
        {
            if (gatt == null || attribute == null)
                return;
            lock (_Lock)
                _Queue.AddLast(new Request { Gatt = gatt, Attribute = attribute, Write = write, Value = value == null ? null : (byte[])value.Clone() });
            Next();
        }

        /// <summary>Issues the next request if none is outstanding; a request the link refuses fails at once.</summary>
        void Next()
        {
            while (true)
            {
                Request r;
                lock (_Lock)
                {
                    if (_Current != null || _Queue.Count == 0)
                        return;
                    r = _Current = _Queue.First.Value;
                    _Queue.RemoveFirst();
                }
                bool issued;
                if (r.Attribute is BluetoothGattCharacteristic c)
                {
                    if (r.Write)
                        c.SetValue(r.Value);
                    issued = r.Write ? r.Gatt.WriteCharacteristic(c) : r.Gatt.ReadCharacteristic(c);
                }
                else
                {
                    var d = (BluetoothGattDescriptor)r.Attribute;
                    if (r.Write)
                        d.SetValue(r.Value);
                    issued = r.Write ? r.Gatt.WriteDescriptor(d) : r.Gatt.ReadDescriptor(d);
                }
                if (issued)
                    return;
                lock (_Lock)
                    _Current = null;
                if (r.Attribute is BluetoothGattCharacteristic fc)
                    Tell(r.Write ? "onCharacteristicWrite" : "onCharacteristicRead", "(" + G + C + "I)V", r.Gatt, fc, (int)GattStatus.Failure);
                else
                    Tell(r.Write ? "onDescriptorWrite" : "onDescriptorRead", "(" + G + D + "I)V", r.Gatt, r.Attribute, (int)GattStatus.Failure);
            }
        }

        void Done()
        {
            lock (_Lock)
                _Current = null;
            Next();
        }

        void Tell(string name, string sig, params object[] args)
        {
            object[] listeners;
            lock (_Lock)
                listeners = _Listeners.ToArray();
            foreach (var l in listeners)
                JavaVM.Call(l, name, sig, args);
            WearableClientProfile.Dispatch((BluetoothGatt)args[0], name, sig, args);
        }

        sealed class Callback : BluetoothGattCallback
        {
            readonly GattRequestManager _Owner;

            public Callback(GattRequestManager owner)
            {
                _Owner = owner;
            }

            public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
            {
                if (newState == ProfileState.Disconnected)
                {
                    lock (_Owner._Lock)
                    {
                        _Owner._Current = null;
                        _Owner._Queue.Clear();
                    }
                }
                _Owner.Tell("onConnectionStateChange", "(" + G + "II)V", gatt, (int)status, (int)newState);
            }

            public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status) => _Owner.Tell("onServicesDiscovered", "(" + G + "I)V", gatt, (int)status);

            public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) => _Owner.Tell("onCharacteristicChanged", "(" + G + C + ")V", gatt, characteristic);

            public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
            {
                _Owner.Tell("onCharacteristicRead", "(" + G + C + "I)V", gatt, characteristic, (int)status);
                _Owner.Done();
            }

            public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
            {
                _Owner.Tell("onCharacteristicWrite", "(" + G + C + "I)V", gatt, characteristic, (int)status);
                _Owner.Done();
            }

            public override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
            {
                _Owner.Tell("onDescriptorRead", "(" + G + D + "I)V", gatt, descriptor, (int)status);
                _Owner.Done();
            }

            public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
            {
                _Owner.Tell("onDescriptorWrite", "(" + G + D + "I)V", gatt, descriptor, (int)status);
                _Owner.Done();
            }

            public override void OnMtuChanged(BluetoothGatt gatt, int mtu, GattStatus status) => _Owner.Tell("onMtuChanged", "(" + G + "II)V", gatt, mtu, (int)status);

            public override void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, GattStatus status) => _Owner.Tell("onReadRemoteRssi", "(" + G + "II)V", gatt, rssi, (int)status);

            public override void OnReliableWriteCompleted(BluetoothGatt gatt, GattStatus status) => _Owner.Tell("onReliableWriteCompleted", "(" + G + "I)V", gatt, (int)status);
        }
    }
}
