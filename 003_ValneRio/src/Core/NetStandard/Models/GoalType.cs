namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Goal type.
    /// </summary>
    public enum GoalType
    {
        /// <summary>
        /// The regular.
        /// </summary>
        Regular,

        /// <summary>
        /// The active.
        /// </summary>
        Active,

        /// <summary>
        /// The very active.
        /// </summary>
        VeryActive,

        /// <summary>
        /// The nuts.
        /// </summary>
        Nuts
    }
}
