/*
 * Records location readings by stamping each one with the current UTC time and handing it to the
 * shared LocationEntryDatabase, all through one lazily created instance. StartLogging and
 * StopLogging only flip IsLogging and write marker entries to LogService. Storing a reading does
 * not look at the flag.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using ValneRio.Core.NetStandard.Models;
using System.Timers;

namespace ValneRio.Core.NetStandard.Services
{
    public class LocationEntryLogger
    {
        static LocationEntryLogger instance;

        public static LocationEntryLogger Instance
        {
            get
            {
                // Built on first access and reused after that, so all callers share one IsLogging
                // flag.
                if (instance == null)
                {
                    instance = new LocationEntryLogger();
                }

                return instance;
            }
        }

        private LocationEntryLogger()
        {
        }


        public async Task StoreLocationEntry(double latitude, double longitude)
        {
            LocationEntry locationEntry = new LocationEntry
            { 
                DateUTC = DateTime.UtcNow,
                Latitude = latitude,
                Longitude = longitude,
            };

            await LocationEntryDatabase.Instance.SaveLocationEntryAsync(locationEntry);
        }


        public bool IsLogging { get; private set; } = false;
        public void StartLogging()
        {
            // A repeated start returns early, so the start entry is written only once per session.
            if (IsLogging == true)
                return;


            LogService.Instance.LogWrite("LocationEntryLogger.Logging.Start");

            IsLogging = true;
        }

        public async Task StopLogging()
        {
            // There is no guard here, so stopping while already stopped still writes both entries.
            LogService.Instance.LogWrite("LocationEntryLogger.Logging.Finished");
            LogService.Instance.LogWrite("LocationEntryLogger.Logging.Stop");

            IsLogging = false;
        }

        
    }

}
