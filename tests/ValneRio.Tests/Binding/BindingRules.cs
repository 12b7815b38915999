// Faults in the rules the Taldalin binding's jobs rest on: Java reaching managed overrides, nulls and arrays across JNI, listeners set and cleared by events.
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Com.Taldalin.Ctrl.Notification;
using Com.Taldalin.WearableProfiles;
using Taldalin.Watch;
using Xunit;

namespace ValneRio.Tests.Binding
{
    /// <summary>
    /// Checks the rules the binding's work rests on: Java code calling into the binding reaches
    /// managed overrides, here a property getter on a NotificationData subclass and a callback on a
    /// WearableClientProfile subclass; nulls, lists and string arrays set from C# come back as set;
    /// and the controller's static Listener exists only while an event handler is attached. Tests
    /// that need the watch link to it through BindingTest.Link and check the watch's notifications
    /// or the values the overrides record.
    /// </summary>
    [Collection("Taldalin binding")]
    public class BindingRulesTest : BindingTest
    {
        sealed class Reminder : NotificationData
        {
            /// <summary>
            /// The getter prefixes what the setter stored, so "water the plants" reaches the watch
            /// as "Reminder: water the plants" only if the binding reads TickerText through this
            /// override.
            /// </summary>
            public override string TickerText
            {
                get => "Reminder: " + base.TickerText;
                set => base.TickerText = value;
            }
        }

        sealed class BatteryProfile : WearableClientProfile
        {
            public readonly List<int> Levels = new List<int>();

            /// <summary>
            /// Records the first byte of each changed value, then calls the base; the test expects
            /// exactly 33 then 32, so each change arrives once and the base call does not come back
            /// here.
            /// </summary>
            public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
            {
                Levels.Add(characteristic.GetValue()[0]);
                base.OnCharacteristicChanged(gatt, characteristic);
            }
        }

        [Fact]
        public void JavaReachesManagedOverridesAndBaseCallsDoNotLoop()
        {
            var wm = Link();
            var nc = NotificationController.GetInstance(Context);
            wm.AddController(nc);
            // MsgId 77 is set by hand so the watch's copy can be picked out by id.
            nc.SendNotfications(new Reminder { MsgId = 77, PackageName = "com.example.todo", TickerText = "water the plants" });
            BluetoothAir.Flush();
            Assert.Equal("Reminder: water the plants", Watch.Notifications.Single(n => n.Id == 77).TickerText);

            var grm = GattRequestManager.Instance;
            var gatt = Watch.Device.ConnectGatt(Context, false, grm.GattCallback);
            BluetoothAir.Flush();
            gatt.DiscoverServices();
            BluetoothAir.Flush();
            var profile = new BatteryProfile { BluetoothGatt = gatt };
            // The battery level UUID is passed as a Java string inside a Java TreeSet.
            var uuids = new Java.Util.TreeSet();
            uuids.Add(new Java.Lang.String(StandInWatch.BatteryLevel.ToString()));
            profile.AddUuids(uuids);
            var battery = gatt.GetService(StandInWatch.BatteryService).GetCharacteristic(StandInWatch.BatteryLevel);
            var config = battery.GetDescriptor(Taldalin.Wearable.Dogp.ClientConfig);
            config.SetValue(BluetoothGattDescriptor.EnableNotificationValue);
            grm.WriteDescriptor(gatt, config);
            gatt.SetCharacteristicNotification(battery, true);
            BluetoothAir.Flush();
            // Two changes before one flush must both arrive, in order.
            Watch.Battery = 33;
            Watch.Battery = 32;
            BluetoothAir.Flush();
            gatt.Close();
            // The BluetoothGatt property must hand back the same object it was given.
            Assert.Same(gatt, profile.BluetoothGatt);
            Assert.Equal(new[] { 33, 32 }, profile.Levels);
        }

        [Fact]
        public void NullsAndArraysCrossUnchanged()
        {
            var reply = new NotificationActions { ActionId = "reply", ActionTitle = "Reply" };
            var data = new NotificationData { AppID = null, ActionsList = new List<NotificationActions> { reply } };
            var texts = new[] { "Bob", "Lunch?" };
            data.SetTextList(texts);

            // AppID set to null must read back as null, and the action list must give back the
            // very object put in.
            Assert.Null(data.AppID);
            Assert.Same(reply, data.ActionsList[0]);
            Assert.Equal("reply", data.ActionsList.Single().ActionId);
            var back = data.GetTextList();
            Assert.Equal(texts, back);
            // The text array comes back with equal contents but as a new array.
            Assert.NotSame(texts, back);
            // Setting null clears both the text list and the action list.
            data.SetTextList(null);
            data.ActionsList = null;
            Assert.Null(data.GetTextList());
            Assert.Null(data.ActionsList);
        }

        [Fact]
        public void RemovingTheLastHandlerClearsTheListener()
        {
            var wm = Link();
            var nc = NotificationController.GetInstance(Context);
            wm.AddController(nc);
            var deleted = new List<string>();
            System.EventHandler<NotifyNotificationDeletedEventArgs> handler = (s, e) => deleted.Add(e.P0);
            nc.NotifyNotificationDeleted += handler;
            // Adding the first handler sets the static Listener.
            Assert.NotNull(NotificationController.Listener);
            nc.SendNotfications("com.example.chat", "Bob", "hi", 1797580800000L, new[] { "Bob", "hi" });
            nc.SendNotfications("com.example.chat", "Bob", "bye", 1797580900000L, new[] { "Bob", "bye" });
            BluetoothAir.Flush();
            var ids = Watch.Notifications.Select(n => n.Id).ToArray();
            Watch.DismissNotification(ids[0]);
            BluetoothAir.Flush();

            // Removing the only handler clears Listener, and the second dismissal then records
            // nothing, so only the first id is in the list.
            nc.NotifyNotificationDeleted -= handler;
            Assert.Null(NotificationController.Listener);
            Watch.DismissNotification(ids[1]);
            BluetoothAir.Flush();
            Assert.Equal(new[] { ids[0].ToString() }, deleted);
        }
    }
}
