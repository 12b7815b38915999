// Stand-in for Android.Locations: the phone's GPS follows the track file named by VALNERIO_TRACK (one fix a line,
// `latitude longitude`, invariant culture). A listener registered for the gps provider gets the file's fixes in order, one
// every minTime in real time, on the looper of the thread that registered it, until it is removed. No setting or no file: no fix.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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

        // Each listener's current request; a fix is delivered only while its request is the current one.
        readonly Dictionary<ILocationListener, object> _Requests = new Dictionary<ILocationListener, object>();

        LocationManager()
        {
        }

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            var handler = new Handler(Looper.MyLooper() ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()"));
            var request = new object();
            lock (_Requests)
            {
                _Requests[listener] = request;
            }
            var fixes = provider == GpsProvider ? Track() : new List<Location>();
            int next = 0;
            Action deliver = null;
            deliver = () =>
            {
                lock (_Requests)
                {
                    if (!_Requests.TryGetValue(listener, out var current) || current != request)
                    {
                        return;
                    }
                }
                listener.OnLocationChanged(fixes[next++]);
                if (next < fixes.Count)
                {
                    handler.PostDelayed(deliver, minTime);
                }
            };
            if (fixes.Count > 0)
            {
                handler.PostDelayed(deliver, minTime);
            }
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (_Requests)
            {
                _Requests.Remove(listener);
            }
        }

        /// <summary>The fixes of the track file, read afresh at each request.</summary>
        static List<Location> Track()
        {
            var path = Environment.GetEnvironmentVariable("VALNERIO_TRACK");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new List<Location>();
            }
            return File.ReadAllLines(path)
                .Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Where(parts => parts.Length > 0)
                .Select(parts => new Location(GpsProvider)
                {
                    Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
                })
                .ToList();
        }
    }
}
