// Stand-in for the Java class com.taldalin.wearable.WearableManager: the link between the phone and the watch, over the DOGP GATT channel.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Android.Content;
using Java.Interop.StandIn;

namespace Taldalin.Wearable
{
    /// <summary>
    /// Singleton link manager. connect() opens GATT to the remote device, finds the DOGP channel, raises the MTU,
    /// subscribes to the watch's notifications and greets the watch with the phone's protocol version; the watch's
    /// answer (its own version) makes the link STATE_CONNECTED. Controllers send through one queue, one piece at a
    /// time. The stand-in radio has no classic Bluetooth, so MODE_SPP and MODE_DOGP both carry data over DOGP.
    /// </summary>
    [JavaClass("com/taldalin/wearable/WearableManager")]
    public sealed class WearableManager
    {
        public const int STATE_NONE = 0, STATE_LISTEN = 1, STATE_CONNECTING = 2, STATE_CONNECTED = 3, STATE_CONNECT_FAIL = 4, STATE_CONNECT_LOST = 5, STATE_DISCONNECTING = 6;
        public const int MODE_SPP = 0, MODE_DOGP = 1;
        public const int DEFAULT_VERSION = 340;
        const string Tag = "wearable";

        static readonly WearableManager _Instance = new WearableManager();

        readonly object _Lock = new object();
        readonly List<object> _Listeners = new List<object>();
        readonly HashSet<object> _Controllers = new HashSet<object>();
        readonly LinkedList<(string Tag, byte[] Piece)> _SendList = new LinkedList<(string, byte[])>();
        readonly Dogp.Reader _Reader = new Dogp.Reader();
        readonly ScanCallback _Scan;
        GattCallback _Callback;
        Context _Context;
        bool _Available;
        bool _AutoReconnect;
        bool _Reconnecting;
        bool _Scanning;
        bool _Writing;
        string _NameFilter;
        int _Version = DEFAULT_VERSION;
        int _State = STATE_NONE;
        int _Mode = MODE_DOGP;
        int _Mtu = 23;
        int _RemoteVersion;
        BluetoothDevice _RemoteDevice;
        BluetoothGatt _Gatt;
        BluetoothGattCharacteristic _Write;

        WearableManager()
        {
            _Scan = new ScanCallback(this);
        }

        public static WearableManager getInstance() => _Instance;

        public bool init(object flag, Context context, string name) => init(flag, context, name, DEFAULT_VERSION);

        /// <summary>flag: reconnect by itself when the link is lost (null: no); name: the watch name prefix scans report (null: all); version: the phone's protocol version.</summary>
        public bool init(object flag, Context context, string name, int version)
        {
            _AutoReconnect = flag is bool b && b;
            _Context = context;
            _NameFilter = name;
            _Version = version;
            _Available = BluetoothAdapter.DefaultAdapter?.IsEnabled == true;
            return _Available;
        }

        public bool isAvailable() => _Available;

        public int getConnectState()
        {
            lock (_Lock)
                return _State;
        }

        public bool isConnecting() => getConnectState() == STATE_CONNECTING;

        public bool isReConnecting() => _Reconnecting;

        public int getWorkingMode() => _Mode;

        public int getRemoteDeviceVersion() => _RemoteVersion;

        public int getGATTMTU() => _Mtu;

        public int getGATTWriteType() => (int)(_Write?.WriteType ?? GattWriteType.Default);

        public BluetoothDevice getRemoteDevice() => _RemoteDevice;

        public BluetoothDevice getLERemoteDevice() => getConnectState() == STATE_CONNECTED ? _Gatt?.Device : null;

        public void setRemoteDevice(BluetoothDevice device)
        {
            _RemoteDevice = device;
            Tell("onDeviceChange", "(Landroid/bluetooth/BluetoothDevice;)V", device);
        }

        public bool requestConnectionPriority(int priority) => _Gatt != null && getConnectState() == STATE_CONNECTED && _Gatt.RequestConnectionPriority((GattConnectionPriority)priority);

        public void registerWearableListener(object listener)
        {
            lock (_Lock)
            {
                if (listener != null && !_Listeners.Contains(listener))
                    _Listeners.Add(listener);
            }
        }

        public void unregisterWearableListener(object listener)
        {
            lock (_Lock)
                _Listeners.Remove(listener);
        }

        public void addController(Controller controller)
        {
            if (controller == null)
                return;
            controller.Manager = this;
            lock (_Lock)
                _Controllers.Add(controller);
        }

        public void removeController(Controller controller)
        {
            if (controller == null)
                return;
            lock (_Lock)
                _Controllers.Remove(controller);
            controller.Manager = null;
            clearSendList(controller.Tag);
        }

        public HashSet<object> getControllers() => _Controllers;

        /// <summary>Drops the queued pieces of the controller with this tag that have not gone out yet.</summary>
        public void clearSendList(string tag)
        {
            lock (_Lock)
            {
                var node = _SendList.First;
                if (_Writing && node != null)
                    node = node.Next;
                while (node != null)
                {
                    var next = node.Next;
                    if (node.Value.Tag == tag)
                        _SendList.Remove(node);
                    node = next;
                }
            }
        }

        public void scanDevice(bool start)
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (start && !_Scanning)
            {
                _Scanning = true;
                _Scan.Seen.Clear();
                adapter.StartLeScan(_Scan);
            }
            else if (!start && _Scanning)
            {
                _Scanning = false;
                adapter.StopLeScan(_Scan);
            }
        }

        public void connect()
        {
            int state = getConnectState();
            if (state == STATE_CONNECTING || state == STATE_CONNECTED)
                return;
            SetState(STATE_CONNECTING);
            if (_RemoteDevice == null)
            {
                SetState(STATE_CONNECT_FAIL);
                return;
            }
            _Reader.Clear();
            // Each attempt has its own callback, so that late callbacks of an earlier link are told apart.
            var callback = _Callback = new GattCallback(this);
            var gatt = _RemoteDevice.ConnectGatt(_Context, false, callback);
            if (_Callback == callback)
                _Gatt = gatt;
        }

        public void disconnect()
        {
            _Reconnecting = false;
            var gatt = _Gatt;
            if (gatt == null || getConnectState() == STATE_NONE)
                return;
            SetState(STATE_DISCONNECTING);
            gatt.Disconnect();
        }

        public void switchMode()
        {
            int mode = _Mode == MODE_DOGP ? MODE_SPP : MODE_DOGP;
            if (getConnectState() == STATE_CONNECTED)
            {
                // The watch confirms the switch; onModeSwitch follows its answer.
                Enqueue(Tag, "mode", mode.ToString());
                return;
            }
            ModeSwitched(mode);
        }

        public void destroy()
        {
            scanDevice(false);
            _AutoReconnect = false;
            var gatt = _Gatt;
            _Gatt = null;
            _Callback = null;
            gatt?.Disconnect();
            gatt?.Close();
            lock (_Lock)
            {
                _Listeners.Clear();
                foreach (var c in _Controllers.OfType<Controller>())
                    c.Manager = null;
                _Controllers.Clear();
                _SendList.Clear();
                _Writing = false;
                _State = STATE_NONE;
            }
            _Available = false;
        }

        void ModeSwitched(int mode)
        {
            _Mode = mode;
            Tell("onModeSwitch", "(I)V", mode);
        }

        void SetState(int state)
        {
            int old;
            lock (_Lock)
            {
                old = _State;
                if (old == state)
                    return;
                _State = state;
            }
            Tell("onConnectChange", "(II)V", old, state);
        }

        /// <summary>Calls a WearableListener method on each listener, as Java calls an interface.</summary>
        void Tell(string name, string sig, params object[] args)
        {
            object[] listeners;
            lock (_Lock)
                listeners = _Listeners.ToArray();
            foreach (var l in listeners)
                JavaVM.Call(l, name, sig, args);
        }

        /// <summary>Queues one message in pieces that fit the MTU; false when the link is not up.</summary>
        internal bool Enqueue(string tag, params string[] fields)
        {
            var message = Dogp.Encode(new[] { tag }.Concat(fields).ToArray());
            lock (_Lock)
            {
                if (_Write == null || (_State != STATE_CONNECTED && tag != Tag))
                    return false;
                foreach (var piece in Dogp.Pieces(message, _Mtu))
                    _SendList.AddLast((tag, piece));
            }
            SendNext();
            return true;
        }

        void SendNext()
        {
            byte[] piece;
            lock (_Lock)
            {
                if (_Writing || _SendList.Count == 0 || _Gatt == null || _Write == null)
                    return;
                _Writing = true;
                piece = _SendList.First.Value.Piece;
            }
            _Write.SetValue(piece);
            if (!_Gatt.WriteCharacteristic(_Write))
            {
                lock (_Lock)
                    _Writing = false;
            }
        }

        void Sent(GattStatus status)
        {
            lock (_Lock)
            {
                if (_Writing && _SendList.Count > 0)
                    _SendList.RemoveFirst();
                _Writing = false;
            }
            SendNext();
        }

        void Received(byte[] piece)
        {
            foreach (var message in _Reader.Add(piece))
            {
                if (message.Length < 2)
                    continue;
                if (message[0] == Tag)
                {
                    if (message[1] == "version" && getConnectState() == STATE_CONNECTING)
                    {
                        _RemoteVersion = int.Parse(message[2]);
                        _Reconnecting = false;
                        SetState(STATE_CONNECTED);
                    }
                    else if (message[1] == "mode")
                        ModeSwitched(int.Parse(message[2]));
                    continue;
                }
                Controller controller;
                lock (_Lock)
                    controller = _Controllers.OfType<Controller>().FirstOrDefault(c => c.Tag == message[0]);
                controller?.OnReceive(message.Skip(1).ToArray());
            }
        }

        void LinkDown(GattStatus status)
        {
            var gatt = _Gatt;
            gatt?.Close();
            lock (_Lock)
            {
                _Write = null;
                _Writing = false;
                _SendList.Clear();
            }
            _Mtu = 23;
            int state = getConnectState();
            if (state == STATE_DISCONNECTING || status == GattStatus.Success)
            {
                SetState(STATE_NONE);
                return;
            }
            if (state == STATE_CONNECTING)
            {
                // A failed attempt, a reconnect included, ends the link.
                _Reconnecting = false;
                SetState(STATE_CONNECT_FAIL);
                return;
            }
            SetState(STATE_CONNECT_LOST);
            if (_AutoReconnect && _RemoteDevice != null)
            {
                _Reconnecting = true;
                connect();
            }
        }

        sealed class GattCallback : BluetoothGattCallback
        {
            readonly WearableManager _Manager;

            public GattCallback(WearableManager manager)
            {
                _Manager = manager;
            }

            bool Stale => this != _Manager._Callback;

            public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
            {
                if (Stale)
                    return;
                _Manager._Gatt = gatt;
                if (newState == ProfileState.Connected)
                    gatt.DiscoverServices();
                else if (newState == ProfileState.Disconnected)
                    _Manager.LinkDown(status);
            }

            public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
            {
                if (Stale)
                    return;
                var service = gatt.GetService(Dogp.Service);
                var write = service?.GetCharacteristic(Dogp.Write);
                if (service?.GetCharacteristic(Dogp.Read) == null || write == null)
                {
                    // Not a Taldalin watch: no DOGP channel.
                    _Manager.SetState(STATE_CONNECT_FAIL);
                    _Manager._Gatt = null;
                    _Manager._Callback = null;
                    gatt.Disconnect();
                    gatt.Close();
                    return;
                }
                _Manager._Write = write;
                gatt.RequestMtu(512);
            }

            public override void OnMtuChanged(BluetoothGatt gatt, int mtu, GattStatus status)
            {
                if (Stale)
                    return;
                if (status == GattStatus.Success)
                    _Manager._Mtu = mtu;
                var read = gatt.GetService(Dogp.Service).GetCharacteristic(Dogp.Read);
                gatt.SetCharacteristicNotification(read, true);
                var config = read.GetDescriptor(Dogp.ClientConfig);
                config.SetValue(BluetoothGattDescriptor.EnableNotificationValue);
                gatt.WriteDescriptor(config);
            }

            public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
            {
                if (Stale)
                    return;
                if (status != GattStatus.Success)
                {
                    _Manager.SetState(STATE_CONNECT_FAIL);
                    gatt.Disconnect();
                    return;
                }
                _Manager.Enqueue(Tag, "hello", _Manager._Version.ToString());
            }

            public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
            {
                if (!Stale)
                    _Manager.Sent(status);
            }

            public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
            {
                if (!Stale && characteristic.Uuid.Equals(Dogp.Read))
                    _Manager.Received(characteristic.GetValue());
            }
        }

        sealed class ScanCallback : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
        {
            readonly WearableManager _Manager;
            internal readonly HashSet<string> Seen = new HashSet<string>();

            public ScanCallback(WearableManager manager)
            {
                _Manager = manager;
            }

            public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
            {
                var filter = _Manager._NameFilter;
                if (!string.IsNullOrEmpty(filter) && (device.Name == null || !device.Name.StartsWith(filter, StringComparison.Ordinal)))
                    return;
                lock (Seen)
                {
                    if (!Seen.Add(device.Address))
                        return;
                }
                _Manager.Tell("onDeviceScan", "(Landroid/bluetooth/BluetoothDevice;)V", device);
            }
        }
    }
}
