/*
 * Keeps GPS updates running in a service and saves each fix through LocationEntryLogger, but only
 * while it reports IsLogging. Binding and starting both call StartLocationUpdates, and the null
 * check on _LocationManager keeps this to a single request. On Android O and later, a start
 * command also turns the service into a foreground service with an ongoing notification. OnDestroy
 * removes the updates.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative
{
    /// <summary>
    /// Foreground service that follows the phone's GPS while a sport session is logged and stores
    /// every fix through LocationEntryLogger; fixes that arrive while logging is off are dropped.
    /// </summary>
    [Service]
    public class BackgroundLocationService : Service, ILocationListener
    {
        private const int _NotificationId = 4711;
        private const string _ChannelId = "location";
        /// <summary>
        /// Passed to RequestLocationUpdates as the minimum time and the minimum distance between
        /// fixes.
        /// </summary>
        private const long _MinTimeMilliseconds = 2000;
        private const float _MinDistanceMeters = 1;

        private LocationServiceBinder _Binder;
        private LocationManager _LocationManager;

        public override IBinder OnBind(Intent intent)
        {
            // The binder carries the service itself, so LocationServiceConnection can reach it
            // after binding.
            _Binder = new LocationServiceBinder(this);

            StartLocationUpdates();

            return _Binder;
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // Started with StartForegroundService on Android O and later, which has to be answered
            // with StartForeground.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notificationManager = (NotificationManager)GetSystemService(NotificationService);
                // This runs on every start command; creating a channel whose id already exists
                // does not add a second channel.
                notificationManager.CreateNotificationChannel(new NotificationChannel(_ChannelId, Loc.GetString("location_service_channel"), NotificationImportance.Low));

                var notification = new Notification.Builder(this, _ChannelId)
                    .SetContentTitle(Loc.GetString("location_service_title"))
                    .SetSmallIcon(Resource.Drawable.red_dot)
                    .SetOngoing(true)
                    .Build();

                StartForeground(_NotificationId, notification);
            }

            StartLocationUpdates();

            // Sticky lets the system restart the service after it is killed; the restart may pass
            // a null intent, which this method never reads.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            StopLocationUpdates();

            base.OnDestroy();
        }

        private void StartLocationUpdates()
        {
            // Started and bound both land here; the updates are requested only once.
            if (_LocationManager != null)
            {
                return;
            }

            _LocationManager = (LocationManager)GetSystemService(LocationService);
            // The service is its own listener, so each fix arrives in OnLocationChanged.
            _LocationManager.RequestLocationUpdates(LocationManager.GpsProvider, _MinTimeMilliseconds, _MinDistanceMeters, this);

            LogService.Instance.LogWrite("BackgroundLocationService.Started");
        }

        private void StopLocationUpdates()
        {
            if (_LocationManager == null)
            {
                return;
            }

            _LocationManager.RemoveUpdates(this);
            // Clearing the manager lets a later bind or start request updates again.
            _LocationManager = null;

            LogService.Instance.LogWrite("BackgroundLocationService.Stopped");
        }

        public void OnLocationChanged(Location location)
        {
            if (location == null || !LocationEntryLogger.Instance.IsLogging)
            {
                return;
            }

            // The store task is discarded, so the callback returns at once and any failure of the
            // task is not observed here.
            _ = LocationEntryLogger.Instance.StoreLocationEntry(location.Latitude, location.Longitude);
        }

        public void OnProviderDisabled(string provider)
        {
            LogService.Instance.LogWrite($"BackgroundLocationService.ProviderDisabled {provider}");
        }

        public void OnProviderEnabled(string provider)
        {
            LogService.Instance.LogWrite($"BackgroundLocationService.ProviderEnabled {provider}");
        }

        /// <summary>
        /// Status changes are ignored; only fixes and provider switches are handled.
        /// </summary>
        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }
    }
}
