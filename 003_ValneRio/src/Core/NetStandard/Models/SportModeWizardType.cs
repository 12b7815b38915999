namespace ValneRio.Core.NetStandard.Models
{
    /// <summary>
    /// Sport mode wizard type.
    /// </summary>
    public enum SportModeWizardType
    {
        /// <summary>
        /// The start.
        /// </summary>
        Start,

        /// <summary>
        /// The step1.
        /// </summary>
        Step1,

        /// <summary>
        /// The step2.
        /// </summary>
        Step2,

        /// <summary>
        /// The step3.
        /// </summary>
        Step3,

        /// <summary>
        /// The step4.
        /// </summary>
        Step4,

        /// <summary>
        /// The step5.
        /// </summary>
        Step5,

        /// <summary>
        /// The end.
        /// </summary>
        End,
        // Names the app uses for the same values.
        Step6 = End
    }
}
