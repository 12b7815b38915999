// Stand-in for the Java class com.taldalin.wearableProfiles.WearableClientProfile: a GATT client profile fed by GattRequestManager's callback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Bluetooth;
using Android.OS;
using Java.Interop.StandIn;

namespace Taldalin.WearableProfiles
{
    /// <summary>
    /// Each profile made is kept; GattRequestManager's callback hands every event of the profile's gatt to it
    /// (characteristic events only for the UUIDs it was given, when it was given any), as a message (MSG_*) posted
    /// to its handler when initMessageHandler gave one, else at once. enableRssi(true) reads the RSSI every second.
    /// </summary>
    [JavaClass("com/taldalin/wearableProfiles/WearableClientProfile")]
    public class WearableClientProfile
    {
        public const int MSG_CONNECTION_STATE_CHANGE = 1001, MSG_SERVICES_DISCOVERED = 1002, MSG_CHARAC_CHANGED = 2001, MSG_CHARAC_READ = 2002, MSG_CHARAC_WRITE = 2003,
            MSG_DESCRIPTOR_READ = 2011, MSG_DESCRIPTOR_WRITE = 2012, MSG_RSSI_READ = 3001, MSG_RELIABLE_WRITE_COMPLETED = 4001;

        static readonly List<WeakReference<WearableClientProfile>> _Profiles = new List<WeakReference<WearableClientProfile>>();
        static readonly Dictionary<string, int> _Messages = new Dictionary<string, int>
        {
            ["onConnectionStateChange"] = MSG_CONNECTION_STATE_CHANGE, ["onServicesDiscovered"] = MSG_SERVICES_DISCOVERED,
            ["onCharacteristicChanged"] = MSG_CHARAC_CHANGED, ["onCharacteristicRead"] = MSG_CHARAC_READ, ["onCharacteristicWrite"] = MSG_CHARAC_WRITE,
            ["onDescriptorRead"] = MSG_DESCRIPTOR_READ, ["onDescriptorWrite"] = MSG_DESCRIPTOR_WRITE, ["onReadRemoteRssi"] = MSG_RSSI_READ,
            ["onReliableWriteCompleted"] = MSG_RELIABLE_WRITE_COMPLETED
        };

        readonly HashSet<string> _Uuids = new HashSet<string>();
        BluetoothGatt _Gatt;
        Handler _Handler;
        Timer _Rssi;

        public WearableClientProfile()
        {
            lock (_Profiles)
                _Profiles.Add(new WeakReference<WearableClientProfile>(this));
        }

        public BluetoothGatt getBluetoothGatt() => _Gatt;

        public void setBluetoothGatt(BluetoothGatt gatt) => _Gatt = gatt;

        public Handler getMsgHandler() => _Handler;

        public void addUuids(SortedSet<object> uuids)
        {
            lock (_Uuids)
            {
                foreach (var u in uuids ?? new SortedSet<object>())
                    _Uuids.Add(u.ToString().ToLowerInvariant());
            }
        }

        public void initMessageHandler(Looper looper) => _Handler = looper == null ? null : new Handler(looper);

        public void uninitMsgHandler() => _Handler = null;

        public void enableRssi(bool enable)
        {
            _Rssi?.Dispose();
            _Rssi = enable ? new Timer(_ => _Gatt?.ReadRemoteRssi(), null, 0, 1000) : null;
        }

        public void onConnectionStateChange(BluetoothGatt gatt, int status, int newState) { }
        public void onServicesDiscovered(BluetoothGatt gatt, int status) { }
        public void onCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic c) { }
        public void onCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic c, int status) { }
        public void onCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic c, int status) { }
        public void onDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor d, int status) { }
        public void onDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor d, int status) { }
        public void onReadRemoteRssi(BluetoothGatt gatt, int rssi, int status) { }
        public void onReliableWriteCompleted(BluetoothGatt gatt, int status) { }

        bool Handles(object[] args)
        {
            var c = args.OfType<BluetoothGattCharacteristic>().FirstOrDefault() ?? args.OfType<BluetoothGattDescriptor>().FirstOrDefault()?.Characteristic;
            lock (_Uuids)
                return c == null || _Uuids.Count == 0 || _Uuids.Contains(c.Uuid.ToString()) || (c.Service != null && _Uuids.Contains(c.Service.Uuid.ToString()));
        }

        internal static void Dispatch(BluetoothGatt gatt, string name, string sig, object[] args)
        {
            if (!_Messages.ContainsKey(name))
                return;
            List<WearableClientProfile> profiles;
            lock (_Profiles)
                profiles = _Profiles.Select(w => w.TryGetTarget(out var p) ? p : null).Where(p => p != null && p._Gatt == gatt).ToList();
            foreach (var p in profiles.Where(p => p.Handles(args)))
            {
                // Message what = _Messages[name]; the handler runs it on its looper's thread.
                Action deliver = () => JavaVM.Call(p, name, sig, args);
                if (p._Handler != null)
                    p._Handler.Post(deliver);
                else
                    deliver();
            }
        }
    }
}
