/*
 * Adds up the distance along an ordered list of location entries by pairing each entry with the
 * next. Xamarin.Essentials computes each pair's distance in kilometres.
 */
using System.Collections.Generic;

namespace ValneRio.Core.NetStandard.Models
{
    public static class CoordinatesDistanceExtensions
    {
        public static double Distance(this List<LocationEntry> entries)
        {
            var distance = 0.0;

            // A null list or a single entry returns 0. An empty list also returns 0 because the
            // loop body never runs.
            if (entries == null || entries.Count == 1)
                return distance;

            for (int i = 0; i < entries.Count; i++)
            {
                // The last index has no following entry, so the loop stops there. For example,
                // three entries give two legs: 0 to 1 and 1 to 2.
                if (i + 1 > entries.Count - 1)
                    break;

                var from = new Xamarin.Essentials.Location(entries[i].Latitude, entries[i].Longitude);
                var to = new Xamarin.Essentials.Location(entries[i + 1].Latitude, entries[i + 1].Longitude);

                distance += Xamarin.Essentials.Location.CalculateDistance(from, to, Xamarin.Essentials.DistanceUnits.Kilometers);
            }

            return distance;
        }
    }
}
