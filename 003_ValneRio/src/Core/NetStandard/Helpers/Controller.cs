namespace ValneRio.Core.NetStandard.Helpers
{
    /// <summary>
    /// Holds the data shared with the cloud side; the movement sync stores its guide here.
    /// </summary>
    public class Controller
    {
        private Controller()
        {
        }

        private class NestedSingleton
        {
            internal static readonly Controller singleton = new Controller();
        }

        public static Controller Instance { get => NestedSingleton.singleton; }

        public CloudData CloudData { get; } = new CloudData();
    }

    public class CloudData
    {
        public GuideData Guide { get; set; }
    }

    /// <summary>
    /// The first movement time read from the watch, as text.
    /// </summary>
    public class GuideData
    {
        public string Data { get; set; }
    }
}
