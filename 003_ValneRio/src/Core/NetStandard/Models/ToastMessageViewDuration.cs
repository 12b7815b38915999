namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Toast message view duration.
    /// </summary>
    public enum ToastMessageViewDuration
    {
        /// <summary>
        /// The short.
        /// </summary>
        Short,

        /// <summary>
        /// The infinite.
        /// </summary>
        Infinite,
        // Names the app uses for the same values.
        Forever = Infinite
    }
}
