// Stand-in for AndroidX.Core.App.ActivityCompat and ActivityOptionsCompat: permission requests and launch options.
using Android.OS;

namespace AndroidX.Core.App
{
    public partial class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);

        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => activity.ShouldShowRequestPermissionRationale(permission);
    }

    public partial class ActivityOptionsCompat : Java.Lang.Object
    {
        ActivityOptionsCompat()
        {
        }

        /// <summary>
        /// Both arguments are ignored and the options carry an empty bundle, so unlike AndroidX no
        /// shared-element transition is described.
        /// </summary>
        public static ActivityOptionsCompat MakeSceneTransitionAnimation(Android.App.Activity activity, params Java.Lang.Object[] sharedElements) => new ActivityOptionsCompat();

        public Bundle ToBundle() => new Bundle();
    }
}
