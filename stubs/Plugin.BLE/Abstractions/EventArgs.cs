// Stand-in for Plugin.BLE's event arguments (Plugin.BLE.Abstractions.EventArgs).
using System;
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE.Abstractions.EventArgs
{
    public partial class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
    }

    public partial class DeviceErrorEventArgs : DeviceEventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public partial class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public ICharacteristic Characteristic { get; set; }

        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic)
        {
            Characteristic = characteristic;
        }
    }
}
