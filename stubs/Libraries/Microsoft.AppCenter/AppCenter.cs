// Stand-in for Microsoft.AppCenter (+ Analytics, Crashes): Start, TrackEvent and TrackError are accepted and nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public partial class AppCenter
    {
        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public partial class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public partial class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
        }
    }
}
