// Stand-in for Android.Bluetooth.BluetoothGattService, BluetoothGattCharacteristic and BluetoothGattDescriptor: GATT attributes and their values.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Java.Util;

namespace Android.Bluetooth
{
    public enum GattServiceType
    {
        Primary = 0,
        Secondary = 1
    }

    [Flags]
    public enum GattProperty
    {
        Broadcast = 1,
        Read = 2,
        WriteNoResponse = 4,
        Write = 8,
        Notify = 16,
        Indicate = 32,
        SignedWrite = 64,
        ExtendedProps = 128
    }

    [Flags]
    public enum GattPermission
    {
        Read = 1,
        ReadEncrypted = 2,
        Write = 16,
        WriteEncrypted = 32
    }

    [Flags]
    public enum GattDescriptorPermission
    {
        Read = 1,
        Write = 16
    }

    public enum GattWriteType
    {
        NoResponse = 1,
        Default = 2,
        Signed = 4
    }

    [Register("android/bluetooth/BluetoothGattService", DoNotGenerateAcw = true)]
    public partial class BluetoothGattService : Java.Lang.Object
    {
        readonly List<BluetoothGattCharacteristic> _Characteristics = new List<BluetoothGattCharacteristic>();

        public BluetoothGattService(UUID uuid, [GeneratedEnum] GattServiceType serviceType)
        {
            Uuid = uuid;
            Type = serviceType;
        }

        public UUID Uuid { get; }

        public GattServiceType Type { get; }

        public IList<BluetoothGattCharacteristic> Characteristics => _Characteristics.ToList();

        internal BluetoothGattServer Server { get; set; }

        public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            characteristic.Service = this;
            _Characteristics.Add(characteristic);
            return true;
        }

        public BluetoothGattCharacteristic GetCharacteristic(UUID uuid) => _Characteristics.FirstOrDefault(c => c.Uuid.Equals(uuid));

        /// <summary>The client's copy of a server's service, as service discovery gives it.</summary>
        internal BluetoothGattService CopyFor(BluetoothGatt gatt)
        {
            var copy = new BluetoothGattService(Uuid, Type);
            foreach (var c in _Characteristics)
            {
                var cc = new BluetoothGattCharacteristic(c.Uuid, c.Properties, c.Permissions) { Remote = c };
                foreach (var d in c.Descriptors)
                    cc.AddDescriptor(new BluetoothGattDescriptor(d.Uuid, d.Permissions) { Remote = d });
                copy.AddCharacteristic(cc);
            }
            return copy;
        }
    }

    [Register("android/bluetooth/BluetoothGattCharacteristic", DoNotGenerateAcw = true)]
    public partial class BluetoothGattCharacteristic : Java.Lang.Object
    {
        readonly List<BluetoothGattDescriptor> _Descriptors = new List<BluetoothGattDescriptor>();
        byte[] _Value;

        public BluetoothGattCharacteristic(UUID uuid, [GeneratedEnum] GattProperty properties, [GeneratedEnum] GattPermission permissions)
        {
            Uuid = uuid;
            Properties = properties;
            Permissions = permissions;
            // NoResponse is chosen only when WriteNoResponse is set and Write is not. Properties
            // Write|WriteNoResponse (12) give Default here, while Android picks NoResponse
            // whenever WriteNoResponse is present.
            WriteType = (properties & GattProperty.WriteNoResponse) != 0 && (properties & GattProperty.Write) == 0 ? GattWriteType.NoResponse : GattWriteType.Default;
        }

        public UUID Uuid { get; }

        public GattProperty Properties { get; }

        public GattPermission Permissions { get; }

        public GattWriteType WriteType { get; set; }

        public BluetoothGattService Service { get; internal set; }

        public IList<BluetoothGattDescriptor> Descriptors => _Descriptors.ToList();

        // On a client's copy: the server's characteristic it stands for.
        internal BluetoothGattCharacteristic Remote { get; set; }

        internal BluetoothGattServer Server => Service?.Server;

        public bool AddDescriptor(BluetoothGattDescriptor descriptor)
        {
            descriptor.Characteristic = this;
            _Descriptors.Add(descriptor);
            return true;
        }

        public BluetoothGattDescriptor GetDescriptor(UUID uuid) => _Descriptors.FirstOrDefault(d => d.Uuid.Equals(uuid));

        public byte[] GetValue() => _Value;

        public bool SetValue(byte[] value)
        {
            _Value = value;
            return true;
        }
    }

    [Register("android/bluetooth/BluetoothGattDescriptor", DoNotGenerateAcw = true)]
    public partial class BluetoothGattDescriptor : Java.Lang.Object
    {
        public static readonly byte[] EnableNotificationValue = { 0x01, 0x00 };
        public static readonly byte[] EnableIndicationValue = { 0x02, 0x00 };
        public static readonly byte[] DisableNotificationValue = { 0x00, 0x00 };

        byte[] _Value;

        public BluetoothGattDescriptor(UUID uuid, [GeneratedEnum] GattDescriptorPermission permissions)
        {
            Uuid = uuid;
            Permissions = permissions;
        }

        public UUID Uuid { get; }

        public GattDescriptorPermission Permissions { get; }

        public BluetoothGattCharacteristic Characteristic { get; internal set; }

        internal BluetoothGattDescriptor Remote { get; set; }

        public byte[] GetValue() => _Value;

        public bool SetValue(byte[] value)
        {
            _Value = value;
            return true;
        }
    }
}
