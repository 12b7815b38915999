using System;
using ValneRio.AndroidNative.Utils;
using ValneRio.Services;

namespace ValneRio.AndroidNative
{
    /// <summary>
    /// Lets the shared services run work on the Android main thread.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        public void BeginInvokeOnMainThread(Action action)
        {
            // Posted, so the caller goes on at once even when it is on the main thread already.
            UiThreadUtil.RunOnUiThread(action);
        }
    }
}
