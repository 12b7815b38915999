/*
 * Stores one recorded position as a row of the SQLite LocationEntries table, with an
 * auto-incremented key, coordinates and a timestamp.
 */
using System;
using SQLite;

namespace ValneRio.Core.NetStandard.Models
{
    [Table("LocationEntries")]
    public class LocationEntry
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTime DateUTC { get; set; }
    }
}
