/*
 * Holds twelve watch notification slots as separate properties, Item01 to Item12, each null until
 * assigned. GetAllItems copies the current references into a new twelve-element array in slot
 * order, so index 0 is Item01 and index 11 is Item12. Replacing entries in that array leaves the
 * properties unchanged, but edits to the items themselves are shared.
 */
namespace ValneRio.Core.NetStandard.Models
{
    public class WatchNotificationData
    {
        public WatchNotificationData()
        {
        }

        public WatchNotificationItem Item01 { get; set; }
        public WatchNotificationItem Item02 { get; set; }
        public WatchNotificationItem Item03 { get; set; }
        public WatchNotificationItem Item04 { get; set; }
        public WatchNotificationItem Item05 { get; set; }
        public WatchNotificationItem Item06 { get; set; }
        public WatchNotificationItem Item07 { get; set; }
        public WatchNotificationItem Item08 { get; set; }
        public WatchNotificationItem Item09 { get; set; }
        public WatchNotificationItem Item10 { get; set; }
        public WatchNotificationItem Item11 { get; set; }
        public WatchNotificationItem Item12 { get; set; }

        public WatchNotificationItem[] GetAllItems()
        {
            return new WatchNotificationItem[]{Item01, Item02,Item03,Item04,Item05, Item06, Item07, Item08, Item09, Item10,Item11, Item12 };
        }
    }
}
