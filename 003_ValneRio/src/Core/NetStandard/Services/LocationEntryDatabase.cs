/*
 * Stores LocationEntry rows in a SQLite file named LocationEntry.db3 in the documents folder,
 * through one lazily created shared instance. The date-range read also smooths each point with a
 * new KalmanGpsFilter, passing a mean distance per entry as the accuracy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using ValneRio.Core.NetStandard.Models;
using System.Linq;
using Newtonsoft.Json;

namespace ValneRio.Core.NetStandard.Services
{
    public class LocationEntryDatabase
    {
        readonly SQLiteAsyncConnection _database;

        private LocationEntryDatabase(string dbPath)
        {
            // With true, sqlite-net stores DateTime columns as ticks.
            _database = new SQLiteAsyncConnection(dbPath, true);
            // Blocks until the table exists, so no query can run before it is created.
            _database.CreateTableAsync<LocationEntry>().Wait();
        }

        static LocationEntryDatabase database;
        public static LocationEntryDatabase Instance
        {
            get
            {
                if (database == null)
                {
                    database = new LocationEntryDatabase(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "LocationEntry.db3"));
                }
                return database;
            }
        }

        public Task<List<LocationEntry>> GetLocationEntriesAsync()
        {
            return _database.Table<LocationEntry>().ToListAsync();
        }

        public async Task<List<LocationEntry>> GetLocationEntriesAsync(DateTime startDate, DateTime endDate)
        {
            var entries = await _database.Table<LocationEntry>().Where(i => i.DateUTC >= startDate && i.DateUTC <= endDate).ToListAsync();
            // A new filter per call, so smoothing restarts at the first entry of this range.
            var filter = new KalmanGpsFilter();
            var filteredCoordinates = new List<LocationEntry>();

            // Example: a Distance() of 0.5 over 10 entries gives 50, while 0.1 over 10 gives 10,
            // which is raised to 20. With no entries the loop is skipped and an empty list is
            // returned.
            var meanDistance = (entries.Distance() * 1000) / entries.Count;
            if (meanDistance < 20)
            {
                meanDistance = 20;
            }
            foreach (var item in entries)
            {
                // meanDistance acts as the filter's accuracy: a larger value lowers the gain, so
                // each output moves less toward its raw point.
                filteredCoordinates.Add(filter.Process(item, meanDistance));
            }

            return filteredCoordinates;
        }
        public Task<LocationEntry> GetLocationEntryAsync(int id)
        {
            return _database.Table<LocationEntry>().Where(i => i.Id == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// An Id of 0 marks a row not yet stored, so it is inserted; any other Id updates the row
        /// with that key.
        /// </summary>
        public Task<int> SaveLocationEntryAsync(LocationEntry loc)
        {
            if (loc.Id != 0)
            {
                return _database.UpdateAsync(loc);
            }
            else
            {
                return _database.InsertAsync(loc);
            }
        }

        public Task<int> DeleteLocationEntryAsync(LocationEntry loc)
        {
            return _database.DeleteAsync(loc);
        }
    }
}
