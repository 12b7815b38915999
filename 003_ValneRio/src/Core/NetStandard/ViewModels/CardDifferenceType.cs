namespace ValneRio.Core.NetStandard.ViewModels
{
    /// <summary>
    /// Card difference type.
    /// </summary>
    public enum CardDifferenceType
    {
        /// <summary>
        /// The light.
        /// </summary>
        Light,

        /// <summary>
        /// The normal.
        /// </summary>
        Normal,

        /// <summary>
        /// The positive.
        /// </summary>
        Positive,

        /// <summary>
        /// The negative.
        /// </summary>
        Negative,
        // Names the app uses for the same values.
        None = Light,
        Neutral = Normal
    }
}
