// Stand-in for Android.Content.ContentResolver: the app's access to the phone's content providers.
namespace Android.Content
{
    public partial class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver()
        {
        }
    }
}
