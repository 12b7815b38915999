// Stand-in for the Taldalin watch: a GATT peripheral on the stand-in radio that speaks the DOGP channel and keeps what the phone sends.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Taldalin.Wearable;

namespace Taldalin.Watch
{
    public sealed class WatchNotification
    {
        public int Id { get; internal set; }
        public string AppId { get; internal set; }
        public string PackageName { get; internal set; }
        public string TickerText { get; internal set; }
        public long When { get; internal set; }
        public string[] Texts { get; internal set; }

        /// <summary>Action id → title, in the order sent.</summary>
        public List<KeyValuePair<string, string>> Actions { get; } = new List<KeyValuePair<string, string>>();

        public override string ToString() => $"#{Id} {PackageName} \"{TickerText}\" [{string.Join(" / ", Texts ?? new string[0])}]" + (Actions.Count > 0 ? " actions: " + string.Join(", ", Actions.Select(a => a.Key + "=" + a.Value)) : "");
    }

    /// <summary>
    /// The watch: services DOGP 0x18A0 (0x2AA0 notify to the phone, 0x2AA1 written by the phone), Battery 0x180F
    /// (0x2A19) and Current Time 0x1805 (0x2A2B, read and written). It answers the phone's greeting with its
    /// protocol version, keeps the notifications posted to it, and its wearer can dismiss one, choose an action,
    /// block an app or clear all: each is told to the phone over DOGP.
    /// </summary>
    public sealed class StandInWatch
    {
        public static readonly Java.Util.UUID BatteryService = Dogp.Uuid16(0x180F);
        public static readonly Java.Util.UUID BatteryLevel = Dogp.Uuid16(0x2A19);
        public static readonly Java.Util.UUID TimeService = Dogp.Uuid16(0x1805);
        public static readonly Java.Util.UUID CurrentTime = Dogp.Uuid16(0x2A2B);

        readonly object _Lock = new object();
        readonly Dogp.Reader _Reader = new Dogp.Reader();
        readonly List<WatchNotification> _Notifications = new List<WatchNotification>();
        readonly List<string[]> _Received = new List<string[]>();
        readonly SortedSet<string> _BlockList = new SortedSet<string>();
        readonly string _Name, _Address;
        readonly int _Rssi;
        BluetoothGattServer _Server;
        BluetoothGattCharacteristic _ToPhone, _FromPhone, _Battery, _Time;
        int _Mtu = 23;

        public StandInWatch(string name = "Rensavel W1", string address = "C4:7C:8D:6A:12:01", int version = 340, int rssi = -58)
        {
            _Name = name;
            _Address = address;
            Version = version;
            _Rssi = rssi;
        }

        public int Version { get; }

        public int Mode { get; private set; } = WearableManager.MODE_DOGP;

        public BluetoothDevice Device { get; private set; }

        public IReadOnlyList<WatchNotification> Notifications
        {
            get { lock (_Lock) return _Notifications.ToList(); }
        }

        /// <summary>Every message the phone sent, as fields (tag, command, values).</summary>
        public IReadOnlyList<string[]> Received
        {
            get { lock (_Lock) return _Received.ToList(); }
        }

        /// <summary>Comes into range and serves its GATT database.</summary>
        public StandInWatch Start()
        {
            Device = BluetoothAir.AddPeripheral(_Address, _Name, _Rssi);
            _Server = BluetoothAir.OpenGattServer(Device, new Callback(this));

            var dogp = new BluetoothGattService(Dogp.Service, GattServiceType.Primary);
            _ToPhone = new BluetoothGattCharacteristic(Dogp.Read, GattProperty.Read | GattProperty.Notify, GattPermission.Read);
            _ToPhone.AddDescriptor(new BluetoothGattDescriptor(Dogp.ClientConfig, GattDescriptorPermission.Read | GattDescriptorPermission.Write));
            _FromPhone = new BluetoothGattCharacteristic(Dogp.Write, GattProperty.Write | GattProperty.WriteNoResponse, GattPermission.Write);
            dogp.AddCharacteristic(_ToPhone);
            dogp.AddCharacteristic(_FromPhone);
            _Server.AddService(dogp);

            var battery = new BluetoothGattService(BatteryService, GattServiceType.Primary);
            _Battery = new BluetoothGattCharacteristic(BatteryLevel, GattProperty.Read | GattProperty.Notify, GattPermission.Read);
            _Battery.AddDescriptor(new BluetoothGattDescriptor(Dogp.ClientConfig, GattDescriptorPermission.Read | GattDescriptorPermission.Write));
            _Battery.SetValue(new byte[] { 87 });
            battery.AddCharacteristic(_Battery);
            _Server.AddService(battery);

            var time = new BluetoothGattService(TimeService, GattServiceType.Primary);
            _Time = new BluetoothGattCharacteristic(CurrentTime, GattProperty.Read | GattProperty.Write, GattPermission.Read | GattPermission.Write);
            _Time.SetValue(new byte[] { 0xEA, 0x07, 1, 1, 0, 0, 0, 4, 0, 0 });
            time.AddCharacteristic(_Time);
            _Server.AddService(time);
            return this;
        }

        /// <summary>Goes out of range: the phone's links to it drop.</summary>
        public void Leave() => BluetoothAir.RemovePeripheral(Device);

        public int Battery
        {
            get => _Battery.GetValue()[0];
            set
            {
                lock (_Lock)
                {
                    _Battery.SetValue(new[] { (byte)value });
                    if (Subscribed(_Battery))
                        _Server.NotifyCharacteristicChanged(BluetoothAir.Phone, _Battery, false);
                }
            }
        }

        public byte[] Clock => _Time.GetValue();

        public IReadOnlyCollection<string> BlockList
        {
            get { lock (_Lock) return _BlockList.ToList(); }
        }

        /// <summary>The wearer dismisses a notification; false when the watch does not have it.</summary>
        public bool DismissNotification(int id)
        {
            lock (_Lock)
            {
                if (_Notifications.RemoveAll(n => n.Id == id) == 0)
                    return false;
            }
            return Send("notification", "deleted", id.ToString());
        }

        /// <summary>The wearer chooses an action of a notification; false when there is no such notification or action.</summary>
        public bool ChooseAction(int id, string actionId)
        {
            lock (_Lock)
            {
                var n = _Notifications.FirstOrDefault(x => x.Id == id);
                if (n == null || !n.Actions.Any(a => a.Key == actionId))
                    return false;
            }
            return Send("notification", "action", id.ToString(), actionId);
        }

        /// <summary>The wearer blocks an app's notifications; the phone hears the whole list.</summary>
        public bool BlockApp(string packageName)
        {
            string list;
            lock (_Lock)
            {
                _BlockList.Add(packageName);
                list = string.Join(",", _BlockList);
            }
            return Send("notification", "blocklist", list);
        }

        public bool ClearAll()
        {
            lock (_Lock)
                _Notifications.Clear();
            return Send("notification", "clearall");
        }

        static bool Subscribed(BluetoothGattCharacteristic c) => c.GetDescriptor(Dogp.ClientConfig)?.GetValue()?.FirstOrDefault() == 1;

        /// <summary>A message to the phone, in notifications of at most MTU - 3 bytes; false when the phone has not subscribed.</summary>
        bool Send(params string[] fields)
        {
            lock (_Lock)
            {
                if (_Server == null || !Subscribed(_ToPhone))
                    return false;
                foreach (var piece in Dogp.Pieces(Dogp.Encode(fields), _Mtu))
                {
                    _ToPhone.SetValue(piece);
                    _Server.NotifyCharacteristicChanged(BluetoothAir.Phone, _ToPhone, false);
                }
                return true;
            }
        }

        void Handle(string[] m)
        {
            lock (_Lock)
                _Received.Add(m);
            if (m[0] == "wearable" && m[1] == "hello")
                Send("wearable", "version", Version.ToString());
            else if (m[0] == "wearable" && m[1] == "mode")
            {
                Mode = int.Parse(m[2]);
                Send("wearable", "mode", m[2]);
            }
            else if (m[0] == "notification" && m[1] == "post")
            {
                var n = new WatchNotification { Id = int.Parse(m[2]), AppId = m[3], PackageName = m[4], TickerText = m[7], When = long.Parse(m[8]), Texts = Dogp.ParseList(m[9]) };
                var actions = Dogp.ParseList(m[10]) ?? new string[0];
                for (int i = 0; i + 1 < actions.Length; i += 2)
                    n.Actions.Add(new KeyValuePair<string, string>(actions[i], actions[i + 1]));
                lock (_Lock)
                {
                    _Notifications.RemoveAll(x => x.Id == n.Id);
                    if (!_BlockList.Contains(n.PackageName ?? ""))
                        _Notifications.Add(n);
                }
            }
            else if (m[0] == "notification" && m[1] == "delete")
            {
                lock (_Lock)
                    _Notifications.RemoveAll(x => x.Id == int.Parse(m[2]));
            }
        }

        sealed class Callback : BluetoothGattServerCallback
        {
            readonly StandInWatch _Watch;

            public Callback(StandInWatch watch)
            {
                _Watch = watch;
            }

            BluetoothGattServer Server => _Watch._Server;

            public override void OnMtuChanged(BluetoothDevice device, int mtu) => _Watch._Mtu = mtu;

            public override void OnConnectionStateChange(BluetoothDevice device, GattStatus status, ProfileState newState)
            {
                if (newState == ProfileState.Disconnected)
                {
                    _Watch._Reader.Clear();
                    foreach (var c in new[] { _Watch._ToPhone, _Watch._Battery })
                        c.GetDescriptor(Dogp.ClientConfig).SetValue(BluetoothGattDescriptor.DisableNotificationValue);
                }
            }

            public override void OnCharacteristicReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattCharacteristic characteristic)
            {
                bool readable = (characteristic.Properties & GattProperty.Read) != 0;
                Server.SendResponse(device, requestId, readable ? GattStatus.Success : GattStatus.ReadNotPermitted, 0, readable ? characteristic.GetValue() : null);
            }

            public override void OnCharacteristicWriteRequest(BluetoothDevice device, int requestId, BluetoothGattCharacteristic characteristic, bool preparedWrite, bool responseNeeded, int offset, byte[] value)
            {
                var status = GattStatus.Success;
                if ((characteristic.Properties & (GattProperty.Write | GattProperty.WriteNoResponse)) == 0)
                    status = GattStatus.WriteNotPermitted;
                else if (characteristic == _Watch._Time && value.Length != 10)
                    status = GattStatus.InvalidAttributeLength;
                if (responseNeeded)
                    Server.SendResponse(device, requestId, status, 0, null);
                if (status != GattStatus.Success)
                    return;
                if (characteristic == _Watch._FromPhone)
                {
                    foreach (var message in _Watch._Reader.Add(value))
                        _Watch.Handle(message);
                }
                else
                    characteristic.SetValue(value);
            }

            public override void OnDescriptorReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattDescriptor descriptor)
            {
                Server.SendResponse(device, requestId, GattStatus.Success, 0, descriptor.GetValue() ?? BluetoothGattDescriptor.DisableNotificationValue);
            }

            public override void OnDescriptorWriteRequest(BluetoothDevice device, int requestId, BluetoothGattDescriptor descriptor, bool preparedWrite, bool responseNeeded, int offset, byte[] value)
            {
                var status = value?.Length == 2 ? GattStatus.Success : GattStatus.InvalidAttributeLength;
                if (status == GattStatus.Success)
                    descriptor.SetValue(value);
                if (responseNeeded)
                    Server.SendResponse(device, requestId, status, 0, null);
            }
        }
    }
}
