// Stand-in for Xamarin.Essentials Location and DistanceUnits: a point and the great-circle distance between two points.
using System;

namespace Xamarin.Essentials
{
    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public partial class Location
    {
        const double EarthRadiusKm = 6371.0;
        const double KmPerMile = 1.609344;

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }

        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// Haversine distance between two points, in the unit asked for.
        /// </summary>
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            return CalculateDistance(locationStart.Latitude, locationStart.Longitude, locationEnd.Latitude, locationEnd.Longitude, units);
        }

        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            var dLat = ToRadians(latitudeEnd - latitudeStart);
            var dLon = ToRadians(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var km = EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km / KmPerMile : km;
        }

        static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
