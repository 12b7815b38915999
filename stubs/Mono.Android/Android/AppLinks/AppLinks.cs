// Stand-in for Android.AppLinks (imported by the app; no member is called).
namespace Android.AppLinks
{
    public partial class AppLinkData : Java.Lang.Object
    {
    }
}
