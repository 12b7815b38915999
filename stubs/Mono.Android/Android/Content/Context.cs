// Stand-in for Android.Content.Context: the app's access to resources, services and activities (host-backed).
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string BluetoothService = "bluetooth";
        protected Context()
        {
        }

        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public virtual Resources Resources => Host.AppHost.Resources;

        public virtual string PackageName => Host.AppHost.PackageName;

        public virtual AssetManager Assets => Host.AppHost.Assets;

        public virtual PackageManager PackageManager => Host.AppHost.PackageManager;

        public virtual ContentResolver ContentResolver => Host.AppHost.ContentResolver;

        /// <summary>
        /// The theme is dropped in this stub; Android keeps it for the context's later styled
        /// lookups.
        /// </summary>
        public virtual void SetTheme(int resid)
        {
        }

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual void StartActivity(Intent intent) => Host.ActivityHost.StartActivity(null, intent, -1, null);

        public virtual void StartActivity(Intent intent, Bundle options) => Host.ActivityHost.StartActivity(null, intent, -1, options);

        public virtual ComponentName StartService(Intent service) => Host.ServiceHost.StartService(service, false);

        public virtual ComponentName StartForegroundService(Intent service) => Host.ServiceHost.StartService(service, true);

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => Host.ServiceHost.BindService(service, conn, flags);

        public virtual void UnbindService(IServiceConnection conn) => Host.ServiceHost.UnbindService(conn);

        public virtual Java.Lang.Object GetSystemService(string name) => Host.AppHost.GetSystemService(this, name);

        /// <summary>
        /// defStyleAttr and defStyleRes are ignored here; Android takes from them the attributes
        /// the set does not give.
        /// </summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(Resources, set, attrs);

    }

    [Flags]
    public enum Bind
    {
        None = 0,
        AutoCreate = 1,
        DebugUnbind = 2,
        NotForeground = 4,
        AboveClient = 8,
        AllowOomManagement = 16,
        WaivePriority = 32,
        Important = 64,
        AdjustWithActivity = 128
    }
}
