namespace ValneRio.AndroidNative.Objects
{
    /// <summary>
    /// A watch found by the scan, as the pairing screen lists it.
    /// </summary>
    public class DeviceItem
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}
