// Stand-in for Android.App.Service: a background component the host starts and binds in-process.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public partial class Service : ContextWrapper
    {
        public Service()
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Application Application => Android.App.Application.Context as Application;

        public virtual void OnCreate()
        {
        }

        [return: GeneratedEnum]
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public virtual IBinder OnBind(Intent intent)
        {
            return null;
        }

        public virtual void OnDestroy()
        {
        }

        public void StopSelf() => Host.ServiceHost.Stop(this);

        /// <summary>
        /// Does nothing in this stub; Android shows the notification and makes the service a
        /// foreground service.
        /// </summary>
        public void StartForeground(int id, Notification notification)
        {
        }

        public void StopForeground(bool removeNotification)
        {
        }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        RedeliverIntent = 3,
        Sticky = 1,
        StickyCompatibility = 0
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }
}
