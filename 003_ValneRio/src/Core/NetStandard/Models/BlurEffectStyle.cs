namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Blur effect style.
    /// </summary>
    public enum BlurEffectStyle
    {
        /// <summary>
        /// The extra light.
        /// </summary>
        ExtraLight,

        /// <summary>
        /// The light.
        /// </summary>
        Light,

        /// <summary>
        /// The dark.
        /// </summary>
        Dark,

        /// <summary>
        /// The extra dark.
        /// </summary>
        ExtraDark
    }
}
