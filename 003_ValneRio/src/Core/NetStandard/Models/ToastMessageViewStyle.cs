namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Toast message view style.
    /// </summary>
    public enum ToastMessageViewStyle
    {
        /// <summary>
        /// The error.
        /// </summary>
        Error,

        /// <summary>
        /// The warning.
        /// </summary>
        Warning,

        /// <summary>
        /// The info.
        /// </summary>
        Info,

        /// <summary>
        /// The transparent.
        /// </summary>
        Transparent,
        Success,
        NativeAlt,
        PlainAlt,
        Danger = Error,
        OfflineMode = Warning,
        Primary = Transparent
    }
}
