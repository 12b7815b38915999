namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// What a screen asks of BaseActivity: its theme and layout, the title and which of the
    /// action bar, back button and tab bar it shows.
    /// </summary>
    public class ActivitySettings
    {
        public int ThemeId { get; set; }
        public int ContentViewId { get; set; }
        public string ActivityTitle { get; set; }
        public bool HideActionBar { get; set; }
        public bool HideBackButton { get; set; }
        public bool ShowCloseBackButton { get; set; }
        public bool ShowModalDialogBackButton { get; set; }
        public bool ShowTabBar { get; set; }
    }
}
