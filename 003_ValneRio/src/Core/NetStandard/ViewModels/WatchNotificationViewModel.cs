/*
 * Loads and saves the watch's twelve notification slots as one JSON string in secure storage,
 * keyed by the current user id and a fixed key. LoadDataAsync reads and deserializes it, then
 * fills each null slot with a cleared item for that slot's position before publishing the whole
 * object. SaveDataAsync writes the property back and needs a prior load.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.ViewModels
{
    /// <summary>
    /// The twelve notification slots of the watch, kept in the secure storage.
    /// </summary>
    public class WatchNotificationViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until LoadDataAsync has run.
        /// </summary>
        public WatchNotificationData WatchNotificationData { get; private set; }

        /// <summary>
        /// Loads the stored slots; a slot that was never stored comes back empty at its position.
        /// </summary>
        public async Task LoadDataAsync()
        {
            // data stays null when nothing is stored, the string is empty, or the read or parse
            // throws. Each of these cases falls through to a fresh object below.
            WatchNotificationData data = null;
            try
            {
                var json = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(SecureDataStorageType.WatchNotification,
                    ContextService.Instance.UserId, SecureDataStorageWatchNotificationKeys.NotificationData.ToString());
                if (!string.IsNullOrEmpty(json))
                {
                    data = JsonConvert.DeserializeObject<WatchNotificationData>(json);
                }
            }
            catch (Exception ex)
            {
                // A failed read is only logged. The caller still gets a full set of empty slots,
                // not an exception.
                LogService.Instance.LogWrite(ex.ToString());
            }

            data = data ?? new WatchNotificationData();
            // Each filler item is built for its own slot. For example, a null Item07 gets an item
            // made with position _07.
            data.Item01 = data.Item01 ?? Empty(WatchNotificationItemPosition._01);
            data.Item02 = data.Item02 ?? Empty(WatchNotificationItemPosition._02);
            data.Item03 = data.Item03 ?? Empty(WatchNotificationItemPosition._03);
            data.Item04 = data.Item04 ?? Empty(WatchNotificationItemPosition._04);
            data.Item05 = data.Item05 ?? Empty(WatchNotificationItemPosition._05);
            data.Item06 = data.Item06 ?? Empty(WatchNotificationItemPosition._06);
            data.Item07 = data.Item07 ?? Empty(WatchNotificationItemPosition._07);
            data.Item08 = data.Item08 ?? Empty(WatchNotificationItemPosition._08);
            data.Item09 = data.Item09 ?? Empty(WatchNotificationItemPosition._09);
            data.Item10 = data.Item10 ?? Empty(WatchNotificationItemPosition._10);
            data.Item11 = data.Item11 ?? Empty(WatchNotificationItemPosition._11);
            data.Item12 = data.Item12 ?? Empty(WatchNotificationItemPosition._12);
            // The property is assigned only after all twelve slots are filled, so it is never seen
            // half filled.
            WatchNotificationData = data;
        }

        public async Task SaveDataAsync()
        {
            if (WatchNotificationData == null)
            {
                // Saving before a load returns without writing, so the stored data stays as it
                // was.
                return;
            }

            // Unlike loading, a failed save is not caught here and reaches the caller.
            await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.WatchNotification,
                ContextService.Instance.UserId, SecureDataStorageWatchNotificationKeys.NotificationData.ToString(),
                JsonConvert.SerializeObject(WatchNotificationData));
        }

        private static WatchNotificationItem Empty(WatchNotificationItemPosition position)
        {
            var item = new WatchNotificationItem(position);
            item.Clear();
            return item;
        }
    }
}
