// Example of the Taldalin binding: link (L1), notifications (L2), queued GATT requests (L3) and LE servers (L4),
// run against the stand-in watch; each step prints what comes back through the binding.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Com.Taldalin.Ctrl.Notification;
using Com.Taldalin.Wearable;
using Com.Taldalin.Wearable.Leprofiles;
using Com.Taldalin.WearableProfiles;
using Taldalin.Watch;

namespace ComTaldalin.Example
{
    static class Program
    {
        /// <summary>
        /// Indexed by the state code the link reports: OnConnectChange(2, 3) prints CONNECTING
        /// -&gt; CONNECTED, and a code outside 0 to 6 throws IndexOutOfRangeException.
        /// </summary>
        static readonly string[] States = { "NONE", "LISTEN", "CONNECTING", "CONNECTED", "CONNECT_FAIL", "CONNECT_LOST", "DISCONNECTING" };

        /// <summary>
        /// BitConverter.ToString joins hex pairs with hyphens, so { 1, 2, 3 } prints as 01-02-03; a
        /// null array prints as null.
        /// </summary>
        static string Hex(byte[] value) => value == null ? "null" : BitConverter.ToString(value);

        /// <summary>
        /// Registered with the link manager in Main; keeps each scanned device in arrival order so
        /// Main can connect to the first one.
        /// </summary>
        sealed class LinkListener : Java.Lang.Object, IWearableListener
        {
            public readonly List<BluetoothDevice> Found = new List<BluetoothDevice>();

            public void OnConnectChange(int p0, int p1) => Console.WriteLine($"L1 state {States[p0]} -> {States[p1]}");

            public void OnDeviceChange(BluetoothDevice p0) => Console.WriteLine($"L1 remote device {p0?.Name} {p0?.Address}");

            public void OnDeviceScan(BluetoothDevice p0)
            {
                Found.Add(p0);
                Console.WriteLine($"L1 found {p0.Name} {p0.Address}");
            }

            /// <summary>
            /// Any code other than WearableManager.ModeDogp is printed as SPP.
            /// </summary>
            public void OnModeSwitch(int p0) => Console.WriteLine("L1 mode " + (p0 == WearableManager.ModeDogp ? "DOGP" : "SPP"));
        }

        sealed class ServerCallback : BluetoothGattServerCallback
        {
            public override void OnServiceAdded(GattStatus status, BluetoothGattService service) => Console.WriteLine($"L4 service added {service.Uuid}: {status}");
        }

        /// <summary>A phone-side Current Time server (0x1805/0x2A2B).</summary>
        sealed class TimeServer : Java.Lang.Object, ILeServer, IGattServicesAddedCallback
        {
            /// <summary>
            /// Created with the server, so GattServerCallback returns the same object on every
            /// read.
            /// </summary>
            readonly ServerCallback _Callback = new ServerCallback();

            public BluetoothGattServer Server { get; private set; }

            public BluetoothGattServerCallback GattServerCallback => _Callback;

            /// <summary>
            /// Builds a fresh list on each read: one primary service with one characteristic that
            /// only allows reads.
            /// </summary>
            public IList<BluetoothGattService> HardCodeProfileServices
            {
                get
                {
                    var service = new BluetoothGattService(StandInWatch.TimeService, GattServiceType.Primary);
                    service.AddCharacteristic(new BluetoothGattCharacteristic(StandInWatch.CurrentTime, GattProperty.Read, GattPermission.Read));
                    return new List<BluetoothGattService> { service };
                }
            }

            /// <summary>
            /// Stores whatever server the manager hands in, null included; Main reads Server
            /// afterwards to see which.
            /// </summary>
            public void SetBluetoothGattServer(BluetoothGattServer p0) => Server = p0;

            public void OnAllServicesChanged(bool p0) => Console.WriteLine("L4 all services added: " + p0);
        }

        static int Main()
        {
            var watch = new StandInWatch().Start();
            var context = new Android.App.Application();

            // L1: the link.
            var wm = WearableManager.Instance;
            var listener = new LinkListener();
            // Registered before Init so the listener hears every state change that follows.
            wm.RegisterWearableListener(listener);
            Console.WriteLine($"L1 init {wm.Init(new Java.Lang.Boolean(false), context, "Rensavel", WearableManager.DefaultVersion)}, available {wm.IsAvailable}, state {States[wm.ConnectState]}");
            // Every step below issues its requests, calls BluetoothAir.Flush, and only then reads
            // what came back through callbacks and events.
            wm.ScanDevice(true);
            BluetoothAir.Flush();
            wm.ScanDevice(false);
            // First() throws InvalidOperationException when the scan reported no device.
            wm.RemoteDevice = listener.Found.First();
            wm.Connect();
            BluetoothAir.Flush();
            // RequestConnectionPriority takes an int, so the GattConnectionPriority value is cast.
            Console.WriteLine($"L1 watch version {wm.RemoteDeviceVersion}, MTU {wm.GATTMTU}, write type {wm.GATTWriteType}, LE device {wm.LERemoteDevice?.Address}, high priority accepted {wm.RequestConnectionPriority((int)GattConnectionPriority.High)}");
            // Called twice, each call followed by a Flush before the next switch is requested.
            wm.SwitchMode();
            BluetoothAir.Flush();
            wm.SwitchMode();
            BluetoothAir.Flush();

            // L2: notifications.
            var nc = NotificationController.GetInstance(context);
            wm.AddController(nc);
            Console.WriteLine($"L2 controller added {wm.Controllers.Contains(nc)}");
            // Answers an action chosen on the watch at once with success true; e.P0 carries the
            // notification id as text and e.P1 the action.
            nc.NotifyNotificationActionOperate += (s, e) =>
            {
                Console.WriteLine($"L2 event: action {e.P1} on notification {e.P0}");
                // int.Parse throws FormatException if that id is not a decimal integer.
                nc.SendActionOperateResult(int.Parse(e.P0), true);
            };
            nc.NotifyNotificationDeleted += (s, e) => Console.WriteLine($"L2 event: notification {e.P0} deleted");
            nc.NotifyBlockListChanged += (s, e) => Console.WriteLine($"L2 event: block list {e.P0}");
            nc.ClearAllNotificationData += (s, e) => Console.WriteLine("L2 event: all notifications cleared");
            // Its MsgId is kept so that ChooseAction can later pick the reply action on this
            // notification.
            var chat = new NotificationData
            {
                MsgId = NotificationController.GenMessageId(),
                AppID = "chat",
                PackageName = "com.example.chat",
                TickerText = "Bob: lunch?",
                When = 1797580800000L,
                ActionsList = new List<NotificationActions>
                {
                    new NotificationActions { ActionId = "reply", ActionTitle = "Reply" },
                    new NotificationActions { ActionId = "mute", ActionTitle = "Mute" }
                }
            };
            chat.SetTextList(new[] { "Bob", "Lunch at noon?" });
            nc.SendNotfications(chat);
            nc.SendNotfications("com.example.mail", "Ann", "The report is ready", 1797584400000L, new[] { "Ann", "The report is ready" });
            nc.SendSmsMessage("+34600000001", "On my way");
            nc.SendCallMessage("+34600000001", "Bob", "", 1);
            nc.SendLowBatteryMessage("15", "%", "Phone", "Charge soon");
            nc.SendReadMissedCallData();
            // Posted and then deleted by its MsgId, both before the next Flush.
            var promo = new NotificationData { MsgId = NotificationController.GenMessageId(), PackageName = "com.example.shop", TickerText = "Sale" };
            nc.SendNotfications(promo);
            nc.SendDelNotfications(promo.MsgId);
            BluetoothAir.Flush();
            foreach (var n in watch.Notifications)
                Console.WriteLine("L2 on the watch: " + n);
            // Each received message is a sequence of strings whose first item names the channel;
            // notification messages other than posts print without that item.
            foreach (var m in watch.Received.Where(m => m[0] == "notification" && m[1] != "post"))
                Console.WriteLine("L2 watch got: " + string.Join(" ", m.Skip(1)));
            // The id of the last entry in watch.Notifications, dismissed two lines below.
            int mail = watch.Notifications.Last().Id;
            watch.ChooseAction(chat.MsgId, "reply");
            watch.DismissNotification(mail);
            watch.BlockApp("com.example.mail");
            watch.ClearAll();
            BluetoothAir.Flush();
            Console.WriteLine("L2 watch got: " + string.Join(" ", watch.Received.Last().Skip(1)));

            // L3: queued GATT requests on a second link, results as GattRequestManager events.
            var grm = GattRequestManager.Instance;
            // P2 is an int, cast to ProfileState only to print its name.
            grm.ConnectionStateChange += (s, e) => Console.WriteLine($"L3 connection state {(ProfileState)e.P2}, status {e.P1}");
            grm.ServicesDiscovered += (s, e) => Console.WriteLine($"L3 services discovered: {e.P0.Services.Count}");
            grm.CharacteristicRead += (s, e) => Console.WriteLine($"L3 read {e.P1.Uuid}: {Hex(e.P1.GetValue())} status {e.P2}");
            grm.CharacteristicWrite += (s, e) => Console.WriteLine($"L3 wrote {e.P1.Uuid}: status {e.P2}");
            grm.DescriptorRead += (s, e) => Console.WriteLine($"L3 read descriptor {e.P1.Uuid}: {Hex(e.P1.GetValue())} status {e.P2}");
            grm.DescriptorWrite += (s, e) => Console.WriteLine($"L3 wrote descriptor {e.P1.Uuid}: status {e.P2}");
            grm.CharacteristicChanged += (s, e) => Console.WriteLine($"L3 notified {e.P1.Uuid}: {Hex(e.P1.GetValue())}");
            grm.ReadRemoteRssi += (s, e) => Console.WriteLine($"L3 RSSI {e.P1} dBm, status {e.P2}");
            grm.MtuChanged += (s, e) => Console.WriteLine($"L3 MTU {e.P1}, status {e.P2}");
            // Passing grm.GattCallback routes this connection's callbacks to the grm events, which
            // is why the handlers are attached first.
            var gatt = watch.Device.ConnectGatt(context, false, grm.GattCallback);
            BluetoothAir.Flush();
            // Discovery is flushed before GetService; a service not yet discovered makes
            // GetService return null and GetCharacteristic throw.
            gatt.DiscoverServices();
            BluetoothAir.Flush();
            var battery = gatt.GetService(StandInWatch.BatteryService).GetCharacteristic(StandInWatch.BatteryLevel);
            var time = gatt.GetService(StandInWatch.TimeService).GetCharacteristic(StandInWatch.CurrentTime);
            var config = battery.GetDescriptor(Taldalin.Wearable.Dogp.ClientConfig);
            // Five requests are handed to grm back to back with no Flush between them; each write
            // comes before the read of the same item.
            grm.ReadCharacteristic(gatt, battery);
            time.SetValue(new byte[] { 0xEA, 0x07, 12, 18, 12, 30, 0, 5, 0, 0 });
            grm.WriteCharacteristic(gatt, time);
            grm.ReadCharacteristic(gatt, time);
            config.SetValue(BluetoothGattDescriptor.EnableNotificationValue);
            grm.WriteDescriptor(gatt, config);
            grm.ReadDescriptor(gatt, config);
            gatt.SetCharacteristicNotification(battery, true);
            BluetoothAir.Flush();
            // A second write, flushed on its own; its status prints through CharacteristicWrite.
            time.SetValue(new byte[] { 1, 2, 3 });
            grm.WriteCharacteristic(gatt, time);
            BluetoothAir.Flush();
            // A watch-side battery change; any notification it causes prints through
            // CharacteristicChanged.
            watch.Battery = 86;
            BluetoothAir.Flush();
            gatt.ReadRemoteRssi();
            BluetoothAir.Flush();
            gatt.RequestMtu(185);
            BluetoothAir.Flush();
            // Close follows the flushed disconnect, so the state change can reach
            // ConnectionStateChange first.
            gatt.Disconnect();
            BluetoothAir.Flush();
            gatt.Close();

            // L4: the phone as a GATT server.
            var server = new TimeServer();
            // Server stays null until SetBluetoothGattServer runs, and Server.Services below
            // throws if it is still null.
            LeServerManager.AddLeServers(context, new List<ILeServer> { server });
            BluetoothAir.Flush();
            Console.WriteLine($"L4 server handed over with {server.Server.Services.Count} service(s)");
            // Switching Bluetooth off and on shows through Server whether the manager takes the
            // server back and hands one over again.
            LeServerManager.OnBluetoothStatusChange(false);
            Console.WriteLine("L4 Bluetooth off: server " + (server.Server == null ? "taken back" : "kept"));
            LeServerManager.OnBluetoothStatusChange(true);
            BluetoothAir.Flush();
            Console.WriteLine("L4 Bluetooth on: server " + (server.Server == null ? "missing" : "handed over again"));

            // End of L1: disconnect.
            wm.Disconnect();
            BluetoothAir.Flush();
            Console.WriteLine($"L1 state {States[wm.ConnectState]}");
            // The listener is unregistered before Destroy is called.
            wm.UnregisterWearableListener(listener);
            wm.Destroy();
            return 0;
        }
    }
}
