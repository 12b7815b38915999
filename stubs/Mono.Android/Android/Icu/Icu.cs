// Stand-in for Android.Icu.Text and Android.Icu.Util (imported by the app; no member is called).
namespace Android.Icu.Text
{
    public abstract partial class DateFormat : Java.Lang.Object
    {
    }
}

namespace Android.Icu.Util
{
    public sealed partial class ULocale : Java.Lang.Object
    {
    }
}
