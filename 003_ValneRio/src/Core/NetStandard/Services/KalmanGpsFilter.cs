using System;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.Core.NetStandard.Services
{
    /// <summary>
    /// One-dimensional Kalman filter over latitude and longitude with a shared variance. Feed
    /// points in time order through one instance for each track.
    /// </summary>
    public class KalmanGpsFilter
    {
        /// <summary>
        /// A negative variance marks the filter as not yet seeded by a first point.
        /// </summary>
        private double variance = -1;
        // timestamp of the last correction
        private DateTime timestamp;
        // current best estimation of latitude
        private double lat;
        // current best estimation of longitude
        private double lng;
        // the "speed", how fast the predicted variance grows. simple 3m/s by default
        private double decay;
        private double minAccuracy = 1.0f;

        public KalmanGpsFilter(double decay = 3)
        {
            this.decay = decay;
            variance = -1;
            minAccuracy = 1;
        }

        public LocationEntry Process(LocationEntry entry, double accuracy = 1)
        {
            return Process(entry.Latitude, entry.Longitude, accuracy, entry.DateUTC);
        }

        /// <summary>
        /// Accuracy is in metres and is clamped to at least minAccuracy, so the gain can never
        /// divide by zero.
        /// </summary>
        public LocationEntry Process(double lat, double lng, double accuracy, DateTime dateTime)
        {
            if (accuracy < minAccuracy)
            {
                accuracy = minAccuracy;
            }

            if (variance < 0)
            {
                // if variance < 0, object is unitialised, so initialise with current values
                timestamp = dateTime;
                this.lat = lat;
                this.lng = lng;
                variance = accuracy * accuracy;
            }
            else
            {
                // else apply Kalmann filter
                var ts = TimeSpan.FromTicks(dateTime.Ticks - timestamp.Ticks);
                var TimeInc = ts.TotalMilliseconds;
                // Points with equal or earlier timestamps add no process noise and leave the
                // stored timestamp unchanged.
                if (TimeInc > 0)
                {
                    // Variance grows by decay² per second. With decay 3 and a 2000 ms gap it grows
                    // by 18.
                    variance += TimeInc * decay * decay / 1000;
                    timestamp = dateTime;
                }

                // The gain is between 0 and 1: near 1 when the estimate is uncertain, so the new
                // point dominates, and near 0 when the reading is noisy.
                var K = variance / (variance + accuracy * accuracy);

                this.lat += K * (lat - this.lat);
                this.lng += K * (lng - this.lng);

                variance = (1 - K) * variance;
            }

            // The result is stamped with the input point's time.
            return new LocationEntry()
            {
                DateUTC = dateTime,
                Latitude = this.lat,
                Longitude = this.lng
            };
        }
    }
}
