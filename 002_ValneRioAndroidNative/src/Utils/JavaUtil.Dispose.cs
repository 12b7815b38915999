/*
 * The single-argument Dispose that every multi-argument overload ends in: a live wrapper is
 * disposed, and the caller's reference is cleared either way.
 */
using Android.Runtime;

namespace ValneRio.AndroidNative.Utils
{
    public static partial class JavaUtil
    {
        public static void Dispose<T>(ref T obj)
            where T : IJavaObject
        {
            // A zero handle counts as null, so a wrapper that is already dead is not disposed twice.
            if (JavaUtil.IsNotNull(obj))
            {
                obj.Dispose();
            }

            obj = default(T);
        }
    }
}
