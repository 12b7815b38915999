// Stand-in for Android.Content.IServiceConnection: told when a bound service connects or goes.
using Android.OS;

namespace Android.Content
{
    public partial interface IServiceConnection : Android.Runtime.IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }
}
