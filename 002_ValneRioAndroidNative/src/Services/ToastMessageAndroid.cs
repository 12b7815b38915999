using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Services;

namespace ValneRio.AndroidNative
{
    /// <summary>
    /// Shows the shared services' messages as in-app toasts. All of them share the
    /// DeviceConnection banner, so a newer message replaces the one before it.
    /// </summary>
    public class ToastMessageAndroid : IToastMessage
    {
        public void LongToast(string message, ToastMessageViewStyle toastMessageViewStyle = ToastMessageViewStyle.Info)
        {
            // A long toast stays until it is closed or replaced.
            MainApplication.Instance.ShowToast(message, ToastMessageViewType.DeviceConnection, toastMessageViewStyle, ToastMessageViewDuration.Infinite);
        }

        public void ShortToast(string message, ToastMessageViewStyle toastMessageViewStyle = ToastMessageViewStyle.Info)
        {
            MainApplication.Instance.ShowToast(message, ToastMessageViewType.DeviceConnection, toastMessageViewStyle, ToastMessageViewDuration.Short);
        }

        public string GetLocalizedString(string key)
        {
            return Loc.GetString(key);
        }
    }
}
