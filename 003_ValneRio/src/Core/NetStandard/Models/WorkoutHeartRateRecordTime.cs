namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Workout heart rate record time.
    /// </summary>
    public enum WorkoutHeartRateRecordTime : byte
    {
        /// <summary>
        /// The every5 minutes.
        /// </summary>
        Every5Minutes = 26,

        /// <summary>
        /// The continous.
        /// </summary>
        Continous = 27,

        /// <summary>
        /// The dont record.
        /// </summary>
        DontRecord = 0,
        // Names the app uses for the same values.
        min5 = Every5Minutes,
        continous = Continous,
        ignore = DontRecord
    }
}
