// Stand-in for Mono.Android's registration attributes: [Activity], [Application], [Service], [IntentFilter], [MetaData].
using System;
using Android.Content.PM;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed partial class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AllowBackup { get; set; }
        public bool Debuggable { get; set; }
        public bool LargeHeap { get; set; }
        public bool UsesCleartextTraffic { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
        public ForegroundService ForegroundServiceType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataMimeType { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed partial class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed partial class UsesPermissionAttribute : Attribute
    {
        public UsesPermissionAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        FullSensor = 10,
        Locked = 14
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 0x1,
        Mnc = 0x2,
        Locale = 0x4,
        Touchscreen = 0x8,
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Navigation = 0x40,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
        LayoutDirection = 0x2000,
        FontScale = 0x40000000
    }

    [Flags]
    public enum ForegroundService
    {
        TypeNone = 0,
        TypeDataSync = 1,
        TypeMediaPlayback = 2,
        TypePhoneCall = 4,
        TypeLocation = 8,
        TypeConnectedDevice = 16
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}
