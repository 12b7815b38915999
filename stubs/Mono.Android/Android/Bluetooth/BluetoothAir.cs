// Stand-in for the Bluetooth radio between the phone and the devices in range: one radio thread delivers every GATT callback, in order.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Bluetooth
{
    /// <summary>
    /// The devices in range of the phone and the radio thread. A stand-in peripheral (e.g. a watch) joins with
    /// AddPeripheral and serves its GATT database with OpenGattServer, as an Android peripheral does.
    /// </summary>
    public static partial class BluetoothAir
    {
        static readonly object _Lock = new object();
        static readonly Queue<Action> _Work = new Queue<Action>();
        static readonly List<BluetoothDevice> _InRange = new List<BluetoothDevice>();
        static readonly List<Exception> _Faults = new List<Exception>();
        static Thread _Thread;
        static int _Pending;

        /// <summary>The phone itself, as the peripherals see it.</summary>
        public static BluetoothDevice Phone { get; } = new BluetoothDevice("02:00:00:00:00:01", "Phone", 0);

        public static BluetoothDevice AddPeripheral(string address, string name, int rssi)
        {
            var device = new BluetoothDevice(address, name, rssi);
            lock (_Lock)
                _InRange.Add(device);
            foreach (var scan in BluetoothAdapter.DefaultAdapter.Scans())
                Post(() => scan.OnLeScan(device, device.Rssi, device.AdvertisingRecord()));
            return device;
        }

        /// <summary>The device leaves the range: its links drop (status 8, connection timeout).</summary>
        public static void RemovePeripheral(BluetoothDevice device)
        {
            lock (_Lock)
                _InRange.Remove(device);
            foreach (var gatt in BluetoothGatt.Open(device))
                gatt.Drop(8);
        }

        public static BluetoothGattServer OpenGattServer(BluetoothDevice host, BluetoothGattServerCallback callback)
        {
            var server = new BluetoothGattServer(host, callback);
            host.Servers.Add(server);
            return server;
        }

        internal static List<BluetoothDevice> InRange()
        {
            lock (_Lock)
                return new List<BluetoothDevice>(_InRange);
        }

        internal static bool IsInRange(BluetoothDevice device)
        {
            lock (_Lock)
                return device == Phone || _InRange.Contains(device);
        }

        /// <summary>Queues work on the radio thread.</summary>
        public static void Post(Action action)
        {
            lock (_Lock)
            {
                _Work.Enqueue(action);
                _Pending++;
                if (_Thread == null)
                {
                    _Thread = new Thread(Run) { IsBackground = true, Name = "Bluetooth radio" };
                    _Thread.Start();
                }
                Monitor.PulseAll(_Lock);
            }
        }

        static void Run()
        {
            while (true)
            {
                Action next;
                lock (_Lock)
                {
                    while (_Work.Count == 0)
                        Monitor.Wait(_Lock);
                    next = _Work.Dequeue();
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Bluetooth radio: callback failed: " + e);
                    lock (_Lock)
                        _Faults.Add(e);
                }
                lock (_Lock)
                {
                    _Pending--;
                    Monitor.PulseAll(_Lock);
                }
            }
        }

        /// <summary>
        /// Waits until the radio has delivered everything queued (and what that queued in turn); throws the
        /// callbacks' failures since the last Flush.
        /// </summary>
        public static void Flush(int timeoutMillis = 10000)
        {
            if (Thread.CurrentThread == _Thread)
                throw new InvalidOperationException("Flush on the radio thread");
            var end = Environment.TickCount64 + timeoutMillis;
            lock (_Lock)
            {
                while (_Pending > 0)
                {
                    var left = end - Environment.TickCount64;
                    if (left <= 0)
                        throw new TimeoutException("The Bluetooth radio did not settle");
                    Monitor.Wait(_Lock, (int)left);
                }
                if (_Faults.Count > 0)
                {
                    var faults = new AggregateException(_Faults);
                    _Faults.Clear();
                    throw faults;
                }
            }
        }
    }
}
