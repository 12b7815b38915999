// Stand-in for AndroidX.Core.Content.ContextCompat: version-independent Context helpers.
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public partial class ContextCompat : Java.Lang.Object
    {
        /// <summary>The stand-in phone grants the app every permission it asks for.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;

    }
}
