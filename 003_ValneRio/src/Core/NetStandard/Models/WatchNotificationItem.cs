/*
 * Describes one watch notification slot: a fixed position set once in the constructor, plus an
 * item type and a contact name and phone number. Newtonsoft's JsonIgnore keeps Selected out of
 * JSON. Clear resets the type to NotSet and the text fields to empty strings, keeping the position
 * and Selected as they are.
 */
using Newtonsoft.Json;

namespace ValneRio.Core.NetStandard.Models
{
    public class WatchNotificationItem
    {
        public WatchNotificationItem(WatchNotificationItemPosition itemPosition)
        {
            ItemPosition = itemPosition;
        }

        public WatchNotificationItemType ItemType { get; set; }
        public WatchNotificationItemPosition ItemPosition { get; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public string Phone { get; set; }

        [JsonIgnore]
        public bool Selected { get; set; }

        public void Clear()
        {
            ItemType = WatchNotificationItemType.NotSet;
            FirstName = "";
            Surname = "";
            Phone = "";
        }
    }
}
