// The Taldalin binding's link, notifications, queued GATT requests and LE servers (001_ComTaldalin), driven as a caller drives it, against the stand-in watch.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Com.Taldalin.Ctrl.Notification;
using Com.Taldalin.Wearable;
using Com.Taldalin.Wearable.Leprofiles;
using Com.Taldalin.WearableProfiles;
using Taldalin.Watch;
using Xunit;

namespace ValneRio.Tests.Binding
{
    /// <summary>
    /// Drives the Taldalin binding's link manager, notification controller, GATT request queue and
    /// LE server manager the way app code calls them, against a StandInWatch that BindingTest
    /// starts afresh for each test. Each step is followed by BluetoothAir.Flush before its results
    /// are checked. Results are read either from the watch's own record (its notifications,
    /// received messages, mode) or from events that listeners and handlers write down as text. The
    /// managers are reached through shared static instances, so state can carry from test to test:
    /// Dispose destroys the WearableManager and takes the watch away, handlers are detached before
    /// a test ends, and all classes join one collection that xUnit runs without parallelism.
    /// </summary>
    [CollectionDefinition("Taldalin binding", DisableParallelization = true)]
    public class BindingCollection
    {
    }

    /// <summary>A watch in range for one test, and the link manager left clean afterwards.</summary>
    public abstract class BindingTest : IDisposable
    {
        /// <summary>
        /// Static count of watches made so far, shared by every BindingTest subclass; each new test
        /// takes the next number, so the third watch is "Rensavel T3" at C4:7C:8D:6A:13:03.
        /// </summary>
        static int _Next;

        /// <summary>
        /// A new Application object serves as the context passed to Init, ConnectGatt, GetInstance
        /// and AddLeServers.
        /// </summary>
        protected readonly Android.Content.Context Context = new Android.App.Application();
        protected readonly StandInWatch Watch;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a newly started watch;
        /// version is what the watch is started with, 340 unless a subclass passes another.
        /// </summary>
        protected BindingTest(int version = 340)
        {
            Watch = new StandInWatch("Rensavel T" + ++_Next, $"C4:7C:8D:6A:13:{_Next:X2}", version).Start();
        }

        /// <summary>Links the phone to the watch through WearableManager, as a caller links it.</summary>
        protected WearableManager Link(IWearableListener listener = null)
        {
            var wm = WearableManager.Instance;
            // The listener is registered before Init and Connect so that it hears the state
            // changes of this very connection.
            if (listener != null)
                wm.RegisterWearableListener(listener);
            wm.Init(new Java.Lang.Boolean(false), Context, "Rensavel");
            // Connect works on whatever RemoteDevice holds, so the watch's device is assigned
            // first.
            wm.RemoteDevice = Watch.Device;
            wm.Connect();
            BluetoothAir.Flush();
            return wm;
        }

        /// <summary>
        /// The WearableManager instance is shared by all tests, so it is destroyed here and the
        /// watch leaves before the next test's watch is started.
        /// </summary>
        public void Dispose()
        {
            WearableManager.Instance.Destroy();
            Watch.Leave();
            BluetoothAir.Flush();
        }
    }

    /// <summary>
    /// Writes each callback as a line of text in arrival order, so a test can compare a whole
    /// sequence at once; a change from state 4 to 2 becomes "state 4-&gt;2".
    /// </summary>
    sealed class LinkListener : Java.Lang.Object, IWearableListener
    {
        public readonly List<string> Events = new List<string>();

        public void OnConnectChange(int p0, int p1) => Events.Add($"state {p0}->{p1}");
        public void OnDeviceChange(BluetoothDevice p0) => Events.Add("device " + p0?.Address);
        public void OnDeviceScan(BluetoothDevice p0) => Events.Add("scan " + p0.Name);
        public void OnModeSwitch(int p0) => Events.Add("mode " + p0);
    }

    [Collection("Taldalin binding")]
    public class WearableManagerLinkTest : BindingTest
    {
        /// <summary>
        /// Version 331 differs from the default 340, so the RemoteDeviceVersion read back below can
        /// only have come from this watch.
        /// </summary>
        public WearableManagerLinkTest() : base(version: 331)
        {
        }

        [Fact]
        public void ScanConnectSwitchModeAndDisconnect()
        {
            // A second peripheral in range whose GATT server has a single 0x180D service; it must
            // be left out of the scan and refused on connect.
            var other = BluetoothAir.AddPeripheral("C4:7C:8D:6A:14:01", "Other band", -70);
            BluetoothAir.OpenGattServer(other, null).AddService(new BluetoothGattService(Taldalin.Wearable.Dogp.Uuid16(0x180D), GattServiceType.Primary));
            var listener = new LinkListener();
            var wm = WearableManager.Instance;
            wm.RegisterWearableListener(listener);
            // Unlike Link, Init is given an explicit DefaultVersion here and must report success
            // and leave the manager available.
            Assert.True(wm.Init(new Java.Lang.Boolean(false), Context, "Rensavel", WearableManager.DefaultVersion));
            Assert.True(wm.IsAvailable);

            // Scanning is started, flushed so peripherals are found, then stopped; only the
            // watch's name may be reported.
            wm.ScanDevice(true);
            BluetoothAir.Flush();
            wm.ScanDevice(false);
            Assert.Contains("scan " + Watch.Device.Name, listener.Events);
            Assert.DoesNotContain("scan Other band", listener.Events);

            // A band without the DOGP channel is refused.
            wm.RemoteDevice = other;
            wm.Connect();
            BluetoothAir.Flush();
            Assert.Equal(WearableManager.StateConnectFail, wm.ConnectState);

            // Events so far (scans, the refused connect) are dropped, so the next assertion sees
            // exactly the successful connect: device change, then state 4 to 2 and 2 to 3.
            listener.Events.Clear();
            wm.RemoteDevice = Watch.Device;
            wm.Connect();
            BluetoothAir.Flush();
            Assert.Equal(new[] { "device " + Watch.Device.Address, "state 4->2", "state 2->3" }, listener.Events);
            Assert.Equal(331, wm.RemoteDeviceVersion);
            Assert.Equal(Watch.Device, wm.LERemoteDevice);
            // 23 is the ATT default MTU, so a larger value shows one was negotiated during the
            // connect.
            Assert.True(wm.GATTMTU > 23);

            // SwitchMode must change both the manager's and the watch's working mode to ModeSpp
            // and report it to the listener as mode 0.
            wm.SwitchMode();
            BluetoothAir.Flush();
            Assert.Equal(WearableManager.ModeSpp, wm.WorkingMode);
            Assert.Equal(WearableManager.ModeSpp, Watch.Mode);
            Assert.Equal("mode 0", listener.Events.Last());

            wm.Disconnect();
            BluetoothAir.Flush();
            // Skip(4) passes the three connect events and the mode event, leaving only the
            // disconnect's two state changes.
            Assert.Equal(new[] { "state 3->6", "state 6->0" }, listener.Events.Skip(4));
            wm.UnregisterWearableListener(listener);
            // With the listener unregistered, a new connect must add nothing, so the count stays
            // at the six events above.
            wm.Connect();
            BluetoothAir.Flush();
            Assert.Equal(6, listener.Events.Count);
            // Taken out so the other band is no longer in range for later tests.
            BluetoothAir.RemovePeripheral(other);
        }
    }

    [Collection("Taldalin binding")]
    public class NotificationControllerTest : BindingTest
    {
        [Fact]
        public void SendNotificationsAndHearTheWatchEvents()
        {
            var wm = Link();
            // The controller is added to the linked manager before anything is sent through it.
            var nc = NotificationController.GetInstance(Context);
            wm.AddController(nc);
            var events = new List<string>();
            // When the watch picks an action the handler records it and answers with
            // SendActionOperateResult; P0 arrives as a string, hence int.Parse, and that answer
            // becomes the last message the watch receives.
            EventHandler<NotifyNotificationActionOperateEventArgs> action = (s, e) =>
            {
                events.Add($"action {e.P0} {e.P1}");
                nc.SendActionOperateResult(int.Parse(e.P0), true);
            };
            EventHandler<NotifyNotificationDeletedEventArgs> deleted = (s, e) => events.Add("deleted " + e.P0);
            EventHandler<NotifyBlockListChangedEventArgs> blocked = (s, e) => events.Add("blocked " + e.P0);
            nc.NotifyNotificationActionOperate += action;
            nc.NotifyNotificationDeleted += deleted;
            nc.NotifyBlockListChanged += blocked;

            // The chat goes through the NotificationData overload with one action; the mail below
            // goes through the overload taking its fields as separate arguments.
            var chat = new NotificationData
            {
                MsgId = NotificationController.GenMessageId(),
                PackageName = "com.example.chat",
                TickerText = "Bob: lunch?",
                When = 1797580800000L,
                ActionsList = new List<NotificationActions> { new NotificationActions { ActionId = "reply", ActionTitle = "Reply" } }
            };
            chat.SetTextList(new[] { "Bob", "Lunch at noon?" });
            nc.SendNotfications(chat);
            nc.SendNotfications("com.example.mail", "Ann", "Report ready", 1797584400000L, new[] { "Ann", "Report ready" });
            nc.SendSmsMessage("+34600000001", "On my way");
            // The promotion is sent and deleted by id before the flush, so the watch must end with
            // only the chat and the mail, while the SMS appears among received messages rather
            // than notifications.
            var promo = new NotificationData { MsgId = NotificationController.GenMessageId(), PackageName = "com.example.shop", TickerText = "Sale" };
            nc.SendNotfications(promo);
            nc.SendDelNotfications(promo.MsgId);
            BluetoothAir.Flush();

            var onWatch = Watch.Notifications;
            Assert.Equal(2, onWatch.Count);
            Assert.Equal(chat.MsgId, onWatch[0].Id);
            Assert.Equal(new[] { "Bob", "Lunch at noon?" }, onWatch[0].Texts);
            Assert.Equal("Reply", onWatch[0].Actions.Single(a => a.Key == "reply").Value);
            Assert.Equal("com.example.mail", onWatch[1].PackageName);
            Assert.Contains(Watch.Received, m => m[1] == "sms" && m[3] == "On my way");

            // ChooseAction returns false for an action the notification does not carry, and that
            // choice raises no event; only reply reaches the handler.
            Assert.False(Watch.ChooseAction(chat.MsgId, "archive"));
            Assert.True(Watch.ChooseAction(chat.MsgId, "reply"));
            Watch.DismissNotification(onWatch[1].Id);
            Watch.BlockApp("com.example.mail");
            BluetoothAir.Flush();
            // Handlers come off the shared controller before the assertions, so they cannot record
            // events from later tests.
            nc.NotifyNotificationActionOperate -= action;
            nc.NotifyNotificationDeleted -= deleted;
            nc.NotifyBlockListChanged -= blocked;
            Assert.Equal(new[] { $"action {chat.MsgId} reply", $"deleted {onWatch[1].Id}", "blocked com.example.mail" }, events);
            // The last message holds the chosen notification's id and 1 for the true passed in the
            // handler.
            Assert.Equal(new[] { "notification", "actionresult", chat.MsgId.ToString(), "1" }, Watch.Received.Last());
        }
    }

    [Collection("Taldalin binding")]
    public class GattRequestManagerTest : BindingTest
    {
        [Fact]
        public void QueuedRequestsCompleteInOrderAsEvents()
        {
            // A shared singleton whose GattCallback is handed to ConnectGatt; each completed
            // request is raised as one of its events, written here as text.
            var grm = GattRequestManager.Instance;
            var events = new List<string>();
            EventHandler<CharacteristicReadEventArgs> read = (s, e) => events.Add($"read {e.P1.Uuid} {BitConverter.ToString(e.P1.GetValue())} {e.P2}");
            EventHandler<CharacteristicWriteEventArgs> write = (s, e) => events.Add($"write {e.P1.Uuid} {e.P2}");
            EventHandler<DescriptorWriteEventArgs> dwrite = (s, e) => events.Add($"dwrite {e.P2}");
            EventHandler<DescriptorReadEventArgs> dread = (s, e) => events.Add($"dread {BitConverter.ToString(e.P1.GetValue())}");
            EventHandler<CharacteristicChangedEventArgs> changed = (s, e) => events.Add($"changed {e.P1.GetValue()[0]}");
            EventHandler<ReadRemoteRssiEventArgs> rssi = (s, e) => events.Add($"rssi {e.P1}");
            EventHandler<MtuChangedEventArgs> mtu = (s, e) => events.Add($"mtu {e.P1}");
            grm.CharacteristicRead += read;
            grm.CharacteristicWrite += write;
            grm.DescriptorWrite += dwrite;
            grm.DescriptorRead += dread;
            grm.CharacteristicChanged += changed;
            grm.ReadRemoteRssi += rssi;
            grm.MtuChanged += mtu;
            try
            {
                var gatt = Watch.Device.ConnectGatt(Context, false, grm.GattCallback);
                BluetoothAir.Flush();
                gatt.DiscoverServices();
                BluetoothAir.Flush();
                var battery = gatt.GetService(StandInWatch.BatteryService).GetCharacteristic(StandInWatch.BatteryLevel);
                var time = gatt.GetService(StandInWatch.TimeService).GetCharacteristic(StandInWatch.CurrentTime);
                var config = battery.GetDescriptor(Taldalin.Wearable.Dogp.ClientConfig);

                // Five requests are queued back to back with no flush between them; the expected
                // list has them complete in queue order, each with status 0.
                grm.ReadCharacteristic(gatt, battery);
                time.SetValue(new byte[] { 0xEA, 0x07, 12, 18, 12, 30, 0, 5, 0, 0 });
                grm.WriteCharacteristic(gatt, time);
                // Read right after the write, the time must return the same ten bytes, printed as
                // hex by BitConverter.
                grm.ReadCharacteristic(gatt, time);
                config.SetValue(BluetoothGattDescriptor.EnableNotificationValue);
                grm.WriteDescriptor(gatt, config);
                grm.ReadDescriptor(gatt, config);
                gatt.SetCharacteristicNotification(battery, true);
                BluetoothAir.Flush();
                // A three-byte write must complete with status 13 instead of 0, so a rejected
                // request is still reported through the write event.
                time.SetValue(new byte[] { 1, 2, 3 });
                grm.WriteCharacteristic(gatt, time);
                BluetoothAir.Flush();
                // A change of the watch's battery level must arrive as one changed event carrying
                // the new value, 40.
                Watch.Battery = 40;
                BluetoothAir.Flush();
                // RSSI and MTU are requested on the gatt directly, not through the queue, yet
                // their results still come back as events of the manager.
                gatt.ReadRemoteRssi();
                BluetoothAir.Flush();
                gatt.RequestMtu(185);
                BluetoothAir.Flush();
                gatt.Close();

                // The battery reading and the RSSI in the expected list are the values the watch
                // reports, not ones set in this test.
                string b = StandInWatch.BatteryLevel.ToString(), t = StandInWatch.CurrentTime.ToString();
                Assert.Equal(new[]
                {
                    $"read {b} 57 0", $"write {t} 0", $"read {t} EA-07-0C-12-0C-1E-00-05-00-00 0",
                    "dwrite 0", "dread 01-00", $"write {t} 13", "changed 40", "rssi -58", "mtu 185"
                }, events);
            }
            finally
            {
                // Detached even when an assertion fails, since the handlers would otherwise keep
                // adding to this list during later tests.
                grm.CharacteristicRead -= read;
                grm.CharacteristicWrite -= write;
                grm.DescriptorWrite -= dwrite;
                grm.DescriptorRead -= dread;
                grm.CharacteristicChanged -= changed;
                grm.ReadRemoteRssi -= rssi;
                grm.MtuChanged -= mtu;
            }
        }
    }

    [Collection("Taldalin binding")]
    public class LeServerManagerTest : BindingTest
    {
        /// <summary>
        /// Records each service the GATT server reports as added, together with its status.
        /// </summary>
        sealed class Callback : BluetoothGattServerCallback
        {
            public readonly List<string> Added = new List<string>();

            public override void OnServiceAdded(GattStatus status, BluetoothGattService service) => Added.Add(service.Uuid + " " + status);
        }

        /// <summary>
        /// Logs each call the LE server manager makes on it, so the test can check the order:
        /// callback first, then services, then the server handed over.
        /// </summary>
        class Server : Java.Lang.Object, ILeServer
        {
            public readonly Callback Callback = new Callback();
            public readonly List<string> Calls = new List<string>();
            public BluetoothGattServer GattServer;
            readonly int[] _Services;

            public Server(params int[] services)
            {
                _Services = services;
            }

            public BluetoothGattServerCallback GattServerCallback
            {
                get
                {
                    Calls.Add("callback");
                    return Callback;
                }
            }

            /// <summary>
            /// Builds new primary service objects on every read, one per 16-bit id given to the
            /// constructor.
            /// </summary>
            public IList<BluetoothGattService> HardCodeProfileServices
            {
                get
                {
                    Calls.Add("services");
                    return _Services.Select(s => new BluetoothGattService(Taldalin.Wearable.Dogp.Uuid16(s), GattServiceType.Primary)).ToList();
                }
            }

            /// <summary>
            /// A null server is logged as "server null" and stored, which is how the test sees
            /// servers cleared when Bluetooth goes off.
            /// </summary>
            public void SetBluetoothGattServer(BluetoothGattServer p0)
            {
                Calls.Add(p0 == null ? "server null" : "server");
                GattServer = p0;
            }
        }

        /// <summary>
        /// Also implements IGattServicesAddedCallback, so it gets the call saying all its services
        /// were added.
        /// </summary>
        sealed class ServerWithCallback : Server, IGattServicesAddedCallback
        {
            public ServerWithCallback(params int[] services) : base(services)
            {
            }

            public void OnAllServicesChanged(bool p0) => Calls.Add("all added " + p0);
        }

        [Fact]
        public void AddServersAndHearTheServicesAdded()
        {
            var time = new Server(0x1805);
            var both = new ServerWithCallback(0x180D, 0x181C);
            // Both servers are added in one call: time with one service, both with two.
            LeServerManager.AddLeServers(Context, new List<ILeServer> { time, both });
            BluetoothAir.Flush();

            Assert.Equal(new[] { "callback", "services", "server" }, time.Calls);
            Assert.Equal(new[] { "callback", "services", "server", "all added True" }, both.Calls);
            Assert.Equal(2, both.GattServer.Services.Count);
            // 0x1805 comes back as the full UUID built on the Bluetooth base UUID, added with
            // status Success.
            Assert.Equal(new[] { "00001805-0000-1000-8000-00805f9b34fb Success" }, time.Callback.Added);
            Assert.Equal(2, both.Callback.Added.Count);

            // Bluetooth off must clear the servers at once, with no flush; switching it on again
            // must open servers again and repeat the all-added call.
            LeServerManager.OnBluetoothStatusChange(false);
            Assert.Null(time.GattServer);
            LeServerManager.OnBluetoothStatusChange(true);
            BluetoothAir.Flush();
            Assert.NotNull(both.GattServer);
            Assert.Equal("all added True", both.Calls.Last());
        }
    }
}
