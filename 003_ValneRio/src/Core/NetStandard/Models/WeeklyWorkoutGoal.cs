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
        _150MinutesOlympic
    }
}
