// Stand-in for Android.Media (imported by the app; no member is called).
namespace Android.Media
{
    public partial class ExifInterface : Java.Lang.Object
    {
    }
}
