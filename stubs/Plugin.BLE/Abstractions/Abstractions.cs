// Stand-in for Plugin.BLE's plain types (Plugin.BLE.Abstractions): states, write types, connect parameters, trace, exceptions, extensions.
using System;

namespace Plugin.BLE.Abstractions
{
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected,
        Limited
    }

    public enum CharacteristicWriteType
    {
        Default,
        WithResponse,
        WithoutResponse
    }

    public partial struct ConnectParameters
    {
        public bool AutoConnect { get; }
        public bool ForceBleTransport { get; }

        public ConnectParameters(bool autoConnect = false, bool forceBleTransport = false)
        {
            AutoConnect = autoConnect;
            ForceBleTransport = forceBleTransport;
        }
    }

    public static partial class Trace
    {
        public static Action<string, object[]> TraceImplementation { get; set; }

        public static void Message(string format, params object[] args)
        {
            TraceImplementation?.Invoke(format, args);
        }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    public partial class DeviceConnectionException : Exception
    {
        public Guid DeviceId { get; }
        public string DeviceName { get; }

        public DeviceConnectionException(Guid deviceId, string deviceName, string message) : base(message)
        {
            DeviceId = deviceId;
            DeviceName = deviceName;
        }
    }
}

namespace Plugin.BLE.Abstractions.Extensions
{
    public static partial class ByteArrayExtensions
    {
        public static string ToHexString(this byte[] bytes)
        {
            return bytes == null ? string.Empty : BitConverter.ToString(bytes);
        }
    }
}
