// Stand-in for Android.OS.Build: the stand-in phone's device and Android version.
namespace Android.OS
{
    public partial class Build : Java.Lang.Object
    {
        public static string Manufacturer => "ValneRio";

        public static string Model => "Stand-in phone";

        public partial class VERSION : Java.Lang.Object
        {
            /// <summary>
            /// Always Android 10 (API 29) whatever the host, while a real device reports its own
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;

            public static int PreviewSdkInt => 0;

            public static string Release => "10";
        }
    }

    public enum BuildVersionCodes
    {
        Base = 1,
        Kitkat = 19,
        KitkatWatch = 20,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31
    }
}
