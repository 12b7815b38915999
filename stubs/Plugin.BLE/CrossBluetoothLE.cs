// Stand-in for Plugin.BLE's entry point CrossBluetoothLE and its IBluetoothLE: the phone's Bluetooth, always on.
using System;
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE
{
    public static partial class CrossBluetoothLE
    {
        static readonly Lazy<IBluetoothLE> implementation = new Lazy<IBluetoothLE>(() => new BluetoothLE());

        public static IBluetoothLE Current
        {
            get { return implementation.Value; }
        }
    }

    public partial class BluetoothLE : IBluetoothLE
    {
        readonly IAdapter adapter = new Adapter();

        public bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Always true here, whereas Plugin.BLE reports the phone's actual Bluetooth state.
        /// </summary>
        public bool IsOn
        {
            get { return true; }
        }

        public IAdapter Adapter
        {
            get { return adapter; }
        }
    }
}
