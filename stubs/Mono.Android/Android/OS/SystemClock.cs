// Stand-in for Android.OS.SystemClock: milliseconds since the phone started.
using System;

namespace Android.OS
{
    public sealed partial class SystemClock : Java.Lang.Object
    {
        public static long ElapsedRealtime() => Environment.TickCount64;

        public static long UptimeMillis() => Environment.TickCount64;

    }
}
