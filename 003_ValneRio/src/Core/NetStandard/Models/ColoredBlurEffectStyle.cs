namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Colored blur effect style.
    /// </summary>
    public enum ColoredBlurEffectStyle
    {
        /// <summary>
        /// The colored.
        /// </summary>
        Colored,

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
        ExtraDark,
        // Names the app uses for the same values.
        SystemChromeMaterial = Colored
    }
}
