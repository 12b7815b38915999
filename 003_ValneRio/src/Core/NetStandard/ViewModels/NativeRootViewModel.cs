namespace ValneRio.Core.NetStandard.ViewModels
{
    /// <summary>
    /// The view models the app's screens and cards share, so the dashboard and its cards see the
    /// same figures.
    /// </summary>
    public class NativeRootViewModel
    {
        private NativeRootViewModel()
        {
        }

        private class NestedSingleton
        {
            internal static readonly NativeRootViewModel singleton = new NativeRootViewModel();
        }

        public static NativeRootViewModel Instance { get => NestedSingleton.singleton; }

        public NativeDashboardViewModel DashboardViewModel { get; } = new NativeDashboardViewModel();
        public WatchTimeViewModel WatchTimeViewModel { get; } = new WatchTimeViewModel();
        public WatchSubDialViewModel WatchSubDialViewModel { get; } = new WatchSubDialViewModel();
        public WatchNotificationViewModel WatchNotificationViewModel { get; } = new WatchNotificationViewModel();
    }

    /// <summary>
    /// The root of the view models shared with the sport-mode screens.
    /// </summary>
    public class RootViewModel
    {
        private RootViewModel()
        {
        }

        private class NestedSingleton
        {
            internal static readonly RootViewModel singleton = new RootViewModel();
        }

        public static RootViewModel Instance { get => NestedSingleton.singleton; }

        public SportModeWizardViewModel SportModeWizardViewModel { get; } = new SportModeWizardViewModel();
    }

    /// <summary>
    /// The watch-time panel sets the hands from the phone's clock and keeps no state of its own.
    /// </summary>
    public class WatchTimeViewModel : BaseViewModel
    {
    }

    /// <summary>
    /// The sub-dial panel keeps no state of its own.
    /// </summary>
    public class WatchSubDialViewModel : BaseViewModel
    {
    }
}
