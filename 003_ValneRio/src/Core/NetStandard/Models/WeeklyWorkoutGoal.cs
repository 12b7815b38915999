namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Weekly workout goal.
    /// </summary>
    public enum WeeklyWorkoutGoal
    {
        /// <summary>
        /// The _75 minutes moderate.
        /// </summary>
        _75MinutesModerate,

        /// <summary>
        /// The _150 minutes moderate.
        /// </summary>
        _150MinutesModerate,

        /// <summary>
        /// The _75 minutes olympic.
        /// </summary>
        _75MinutesOlympic,

        /// <summary>
        /// The _150 minutes olympic.
        /// </summary>
        _150MinutesOlympic,
        // Names the app uses for the same values.
        minutes75_150min_moderate = _75MinutesModerate,
        minutes150_150min_moderate = _150MinutesModerate,
        minutes75_75min_olympic = _75MinutesOlympic,
        minutes150_75min_olympic = _150MinutesOlympic
    }
}
