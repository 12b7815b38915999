/*
 * Checks for the main thread and posts work to it through one Handler bound to the main Looper,
 * created once along with the class.
 */
using Android.OS;
using System;

namespace ValneRio.AndroidNative.Utils
{
    public static class UiThreadUtil
    {
        public static bool IsOnUiThread()
        {
            // True only when the calling thread's Looper is the main one.
            return Looper.MyLooper() == Looper.MainLooper;
        }

        public static void RunOnUiThread(Action action)
        {
            if (action == null)
            {
                return;
            }

            // Always posts, even from the UI thread, so the action runs later; a null action is
            // ignored.
            handler.Post(action);
        }

        class UiHandler : Handler
        {
            public UiHandler()
                : base(Looper.MainLooper)
            {

            }
        }

        static readonly UiHandler handler = new UiHandler();
    }
}
