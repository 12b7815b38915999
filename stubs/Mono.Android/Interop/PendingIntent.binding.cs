// Stand-in for Android.App.PendingIntent, as far as the binding names it (NotificationActions.ActionIntent); the runtime owner may grow it.
namespace Android.App
{
    public partial class PendingIntent : Java.Lang.Object
    {
    }
}
