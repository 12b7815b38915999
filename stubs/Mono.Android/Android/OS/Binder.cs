// Stand-in for Android.OS.IBinder and Binder: what a bound service hands its clients.
namespace Android.OS
{
    public partial interface IBinder : Android.Runtime.IJavaObject
    {
    }

    public partial class Binder : Java.Lang.Object, IBinder
    {
        public Binder()
        {
        }
    }
}
