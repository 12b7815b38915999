namespace ValneRio.Services
{
    using ValneRio.Core.NetStandard.Models;

    /// <summary>
    /// Toast message.
    /// </summary>
    public interface IToastMessage
    {
        /// <summary>
        /// Longs the toast.
        /// </summary>
        /// <param name="message">Message.</param>
        void LongToast(string message, ToastMessageViewStyle toastMessageViewStyle = ToastMessageViewStyle.Info);

        /// <summary>
        /// Shorts the toast.
        /// </summary>
        /// <param name="message">Message.</param>
        void ShortToast(string message, ToastMessageViewStyle toastMessageViewStyle = ToastMessageViewStyle.Info);

        /// <summary>
        /// The text for key in the app's language.
        /// </summary>
        string GetLocalizedString(string key);
    }
}
