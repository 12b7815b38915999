// Stand-in for Android.Content.Res.Resources: the app's resources, read from its Resources folder by the host.
using System;
using Android.Util;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        static Resources _System;

        static readonly DisplayMetrics _Metrics = new DisplayMetrics();

        readonly Host.ResourceTable _Table;

        internal Resources(Host.ResourceTable table)
        {
            _Table = table;
        }

        /// <summary>The system's resources (no app values; display metrics only).</summary>
        public static Resources System => _System ?? (_System = new Resources(null));

        public virtual DisplayMetrics DisplayMetrics => _Metrics;

        internal Host.ResourceTable Table => _Table;

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // defPackage is ignored here, unlike Android, which looks the name up in that package;
            // no table, as in System, gives 0.
            return _Table?.GetIdentifier(name, defType) ?? 0;
        }

        public string GetString(int id)
        {
            return _Table?.GetString(id) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public partial class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message)
                : base(message)
            {
            }
        }
    }
}
