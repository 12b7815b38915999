// Stand-in for Android.Util: attribute sets (filled by the host's layout inflater), display metrics, log.
using System;

namespace Android.Util
{
    public partial interface IAttributeSet
    {
        int AttributeCount { get; }

        string GetAttributeName(int index);

        string GetAttributeValue(int index);

        string GetAttributeValue(string namespaceUri, string name);
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }
    }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A new instance starts as a 1080x2160 screen at 480 dpi and density 3, where Android's
        /// constructor leaves every field 0.
        /// </summary>
        public float Density { get; set; } = 3f;

        public float ScaledDensity { get; set; } = 3f;

        public int DensityDpi { get; set; } = 480;

        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 2160;

        public float Xdpi { get; set; } = 480f;

        public float Ydpi { get; set; } = 480f;
    }
}

namespace Android.Util
{
    public static partial class Log
    {
        static int Write(char level, string tag, string msg)
        {
            Console.Error.WriteLine(level + "/" + tag + ": " + msg);
            // Returns the message length, 0 for null, where Android returns the bytes written and
            // rejects a null message.
            return msg?.Length ?? 0;
        }

        public static int Verbose(string tag, string msg) => Write('V', tag, msg);

        public static int Debug(string tag, string msg) => Write('D', tag, msg);

        public static int Info(string tag, string msg) => Write('I', tag, msg);

        public static int Warn(string tag, string msg) => Write('W', tag, msg);

        public static int Error(string tag, string msg) => Write('E', tag, msg);
    }
}
