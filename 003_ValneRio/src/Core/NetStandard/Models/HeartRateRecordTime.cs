namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Heart rate record time.
    /// </summary>
    public enum HeartRateRecordTime : byte
    {
        /// <summary>
        /// The every2 hours.
        /// </summary>
        Every2Hours = 42,

        /// <summary>
        /// The every30 minutes.
        /// </summary>
        Every30Minutes = 43,

        /// <summary>
        /// The every5 minutes.
        /// </summary>
        Every5Minutes = 44,

        /// <summary>
        /// The dont record.
        /// </summary>
        DontRecord = 0,
        // Names the app uses for the same values.
        _2Hours = Every2Hours,
        _30Minutes = Every30Minutes,
        _5Minutes = Every5Minutes
    }
}
