/*
 * Carries the display settings of one sport-mode wizard step: two titles, the step type, a
 * countdown value and whether the tab bar is shown.
 */
namespace ValneRio.Core.NetStandard.Models
{
    public class SportModeWizardItem
    {
        public string TopTitle { get; set; }
        public string BottomTitle { get; set; }
        public SportModeWizardType SportModeWizardType { get; set; }
        public int Countdown { get; set; }
        public bool ShowTabBar { get; set; }
    }
}
