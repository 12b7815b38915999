/*
 * Runs a callback on a weak reference's target only while that target is still alive.
 */
using System;

namespace ValneRio.AndroidNative.Utils
{
    public static class WeakUtil
    {
        public static bool Execute<T>(WeakReference<T> reference, Func<T, bool> action) where T : class
        {
            // A collected target skips the action, and the reference itself must not be null.
            if (reference.TryGetTarget(out T target))
            {
                return action(target);
            }

            // A result of false means either a collected target or an action that returned false.
            return false;
        }

        public static void Execute<T>(WeakReference<T> reference, Action<T> action) where T : class
        {
            if (reference.TryGetTarget(out T target))
            {
                action(target);
            }
        }
    }
}
