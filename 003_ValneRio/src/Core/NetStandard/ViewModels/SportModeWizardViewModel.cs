using System.Collections.Generic;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.ViewModels
{
    /// <summary>
    /// The slides that show how a workout is started and stopped on the watch.
    /// </summary>
    public class SportModeWizardViewModel : BaseViewModel
    {
        /// <summary>
        /// Seconds each slide stays before the wizard moves on.
        /// </summary>
        private const int SLIDE_SECONDS = 5;

        private List<SportModeWizardItem> _Items;

        public List<SportModeWizardItem> Items
        {
            get
            {
                // Built on first read, so the texts are localized only when needed.
                if (_Items == null)
                {
                    _Items = new List<SportModeWizardItem>
                    {
                        Slide(SportModeWizardType.Step1, "step1"),
                        Slide(SportModeWizardType.Step2, "step2"),
                        Slide(SportModeWizardType.Step3, "step3"),
                        Slide(SportModeWizardType.Step4, "step4"),
                        Slide(SportModeWizardType.Step5, "step5"),
                        Slide(SportModeWizardType.Step6, "step6"),
                    };
                }
                return _Items;
            }
            set { SetObservableProperty(ref _Items, value); }
        }

        private static SportModeWizardItem Slide(SportModeWizardType type, string name)
        {
            return new SportModeWizardItem
            {
                SportModeWizardType = type,
                TopTitle = LocalizationService.Instance.GetLocalizedString($"sport_mode_wizard_{name}_title"),
                BottomTitle = LocalizationService.Instance.GetLocalizedString($"sport_mode_wizard_{name}_description"),
                Countdown = SLIDE_SECONDS,
                ShowTabBar = false,
            };
        }
    }
}
