// Stand-in for the Java class com.taldalin.wearable.leprofiles.LeServerManager: opens a GATT server on the phone for each LeServer.
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Android.Content;
using Java.Interop.StandIn;

namespace Taldalin.Leprofiles
{
    /// <summary>
    /// addLeServers: per LeServer, its server callback is read first, a GATT server is opened with it, the
    /// server's hard-coded services are added, and the server is handed over with setBluetoothGattServer; a
    /// LeServer that is also a GattServicesAddedCallback hears onAllServicesChanged once its services are in.
    /// onBluetoothStatusChange(false) closes the servers, (true) opens them again.
    /// </summary>
    [JavaClass("com/taldalin/wearable/leprofiles/LeServerManager")]
    public class LeServerManager
    {
        const string LeServer = "com/taldalin/wearable/leprofiles/LeServer";
        const string ServicesAdded = "com/taldalin/wearable/leprofiles/GattServicesAddedCallback";

        static readonly object _Lock = new object();
        static readonly List<(object Server, BluetoothGattServer Gatt)> _Open = new List<(object, BluetoothGattServer)>();
        static Context _Context;

        public static void addLeServers(Context context, List<object> servers)
        {
            _Context = context;
            foreach (var server in servers ?? new List<object>())
            {
                if (!JavaVM.ClassOf(server).IsAssignableTo(JavaVM.FindClass(LeServer)))
                    throw new System.InvalidCastException(JavaVM.ClassOf(server) + " cannot be cast to " + LeServer);
                Open(context, server);
            }
        }

        static void Open(Context context, object server)
        {
            var callback = (BluetoothGattServerCallback)JavaVM.Call(server, "getGattServerCallback", "()Landroid/bluetooth/BluetoothGattServerCallback;");
            var manager = context?.GetSystemService(Context.BluetoothService) as BluetoothManager;
            var gatt = manager.OpenGattServer(context, callback);
            bool all = true;
            foreach (var service in (JavaVM.Call(server, "getHardCodeProfileServices", "()Ljava/util/List;") as List<object>) ?? new List<object>())
                all &= gatt.AddService((BluetoothGattService)service);
            JavaVM.Call(server, "setBluetoothGattServer", "(Landroid/bluetooth/BluetoothGattServer;)V", gatt);
            lock (_Lock)
                _Open.Add((server, gatt));
            if (JavaVM.ClassOf(server).IsAssignableTo(JavaVM.FindClass(ServicesAdded)))
            {
                // After the services' OnServiceAdded callbacks, which the radio delivers first.
                BluetoothAir.Post(() => JavaVM.Call(server, "onAllServicesChanged", "(Z)V", all));
            }
        }

        public static void onBluetoothStatusChange(bool on)
        {
            List<(object Server, BluetoothGattServer Gatt)> open;
            lock (_Lock)
            {
                open = _Open.ToList();
                _Open.Clear();
            }
            foreach (var (server, gatt) in open)
            {
                gatt?.Close();
                if (on)
                    Open(_Context, server);
                else
                {
                    JavaVM.Call(server, "setBluetoothGattServer", "(Landroid/bluetooth/BluetoothGattServer;)V", new object[] { null });
                    lock (_Lock)
                        _Open.Add((server, null));
                }
            }
        }
    }
}
