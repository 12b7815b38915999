namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Calibration type.
    /// </summary>
    public enum CalibrationType
    {
        /// <summary>
        /// The hours.
        /// </summary>
        Hours,

        /// <summary>
        /// The minutes.
        /// </summary>
        Minutes,

        /// <summary>
        /// The left subdial.
        /// </summary>
        LeftSubdial,

        /// <summary>
        /// The right subdial.
        /// </summary>
        RightSubdial
    }
}
