using System;
using Android.Content;
using Android.OS;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative
{
    /// <summary>
    /// Raised once the location service is bound; Binder reaches the running service.
    /// </summary>
    public class ServiceConnectedEventArgs : EventArgs
    {
        public IBinder Binder { get; set; }
    }

    /// <summary>
    /// The binder the location service hands to whoever binds to it.
    /// </summary>
    public class LocationServiceBinder : Binder
    {
        public LocationServiceBinder(BackgroundLocationService service)
        {
            Service = service;
        }

        public BackgroundLocationService Service { get; private set; }
    }

    /// <summary>
    /// The connection MainApplication binds the background location service with.
    /// </summary>
    public class LocationServiceConnection : Java.Lang.Object, IServiceConnection
    {
        public event EventHandler<ServiceConnectedEventArgs> ServiceConnected = delegate { };

        public LocationServiceConnection(LocationServiceBinder binder)
        {
            Binder = binder;
        }

        public LocationServiceBinder Binder { get; set; }

        public bool ServiceRunning { get; set; }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            var serviceBinder = service as LocationServiceBinder;

            if (serviceBinder != null)
            {
                Binder = serviceBinder;
                ServiceRunning = true;

                ServiceConnected(this, new ServiceConnectedEventArgs { Binder = service });
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            DisconnectService();
            Binder = null;
        }

        /// <summary>
        /// Keeps the binder, so that the service can still be stopped after it is unbound.
        /// </summary>
        public void DisconnectService()
        {
            LogService.Instance.LogWrite("LocationServiceConnection.Disconnected");

            ServiceRunning = false;
        }
    }
}
