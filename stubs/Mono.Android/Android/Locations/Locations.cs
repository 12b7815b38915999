// Stand-in for Android.Locations: the stand-in phone has no GPS; the manager keeps its listeners and never reports a fix.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public partial interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public partial class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public partial class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        readonly List<ILocationListener> _Listeners = new List<ILocationListener>();

        LocationManager()
        {
        }

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) => _Listeners.Add(listener);

        public void RemoveUpdates(ILocationListener listener) => _Listeners.Remove(listener);
    }
}
