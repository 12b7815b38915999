namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Workout GPS record.
    /// </summary>
    public enum WorkoutGPSRecord
    {
        /// <summary>
        /// The no.
        /// </summary>
        No = 0,

        /// <summary>
        /// The yes.
        /// </summary>
        Yes = 1,
        // Names the app uses for the same values.
        enable = Yes,
        GPSOn = Yes,
        AllAllowed = Yes,
        ignore = No,
        GPSOff = No
    }
}
