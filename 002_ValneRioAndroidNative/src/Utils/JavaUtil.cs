/*
 * Null checks for Java-backed wrappers, plus overloads that dispose two to seven wrapper
 * references in one call. A wrapper whose native Handle is IntPtr.Zero is treated exactly like a
 * null reference. This lets callers such as UIHelper.Dispose skip objects that no longer point at
 * a Java object. Each multi-argument Dispose hands all but its last argument to the overload one
 * size smaller, then passes the last one to the single-argument Dispose<T>, so references are
 * always released strictly left to right.
 */
using Android.Runtime;
using System;

namespace ValneRio.AndroidNative.Utils
{
    public static partial class JavaUtil
    {
        public static bool IsNull(IJavaObject obj)
        {
            // The short-circuit keeps Handle from being read on a null reference, and a zero
            // Handle means the wrapper has no Java object behind it.
            return obj == null || obj.Handle == IntPtr.Zero;
        }

        public static bool IsNull(params IJavaObject[] objects)
        {
            // An empty or null array counts as null, so IsNull() with no arguments returns true.
            if (objects == null || objects.Length == 0)
            {
                return true;
            }

            // Returns true at the first null or zero-handle entry and false only when every entry
            // is live; a call with a single argument binds to the non-params overload above
            // instead.
            foreach (IJavaObject obj in objects)
            {
                if (JavaUtil.IsNull(obj))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsNotNull(IJavaObject obj)
        {
            return !JavaUtil.IsNull(obj);
        }

        public static void Dispose<T, U>(ref T fst, ref U snd)
            where T : IJavaObject
            where U : IJavaObject
        {
            // The arguments stay by ref all the way down, so the caller's own variables are what
            // reach the single-argument Dispose.
            Dispose<T>(ref fst);
            Dispose<U>(ref snd);
        }

        public static void Dispose<T, U, V>(ref T fst, ref U snd, ref V trd)
            where T : IJavaObject
            where U : IJavaObject
            where V : IJavaObject
        {
            Dispose<T, U>(ref fst, ref snd);
            Dispose<V>(ref trd);
        }

        public static void Dispose<T, U, V, W>(ref T fst, ref U snd, ref V trd, ref W fth)
            where T : IJavaObject
            where U : IJavaObject
            where V : IJavaObject
            where W : IJavaObject
        {
            Dispose<T, U, V>(ref fst, ref snd, ref trd);
            Dispose<W>(ref fth);
        }

        public static void Dispose<T, U, V, W, X>(ref T fst, ref U snd, ref V trd, ref W fth, ref X fif)
            where T : IJavaObject
            where U : IJavaObject
            where V : IJavaObject
            where W : IJavaObject
            where X : IJavaObject
        {
            Dispose<T, U, V, W>(ref fst, ref snd, ref trd, ref fth);
            Dispose<X>(ref fif);
        }

        public static void Dispose<T, U, V, W, X, Y>(ref T fst, ref U snd, ref V trd, ref W fth, ref X fif, ref Y six)
            where T : IJavaObject
            where U : IJavaObject
            where V : IJavaObject
            where W : IJavaObject
            where X : IJavaObject
            where Y : IJavaObject
        {
            Dispose<T, U, V, W, X>(ref fst, ref snd, ref trd, ref fth, ref fif);
            Dispose<Y>(ref six);
        }

        public static void Dispose<T, U, V, W, X, Y, Z>(ref T fst, ref U snd, ref V trd, ref W fth, ref X fif, ref Y six, ref Z sev)
            where T : IJavaObject
            where U : IJavaObject
            where V : IJavaObject
            where W : IJavaObject
            where X : IJavaObject
            where Y : IJavaObject
            where Z : IJavaObject
        {
            // With seven arguments the recursion unwinds through six, five and so on down to two,
            // so fst is disposed first and sev last.
            Dispose<T, U, V, W, X, Y>(ref fst, ref snd, ref trd, ref fth, ref fif, ref six);
            Dispose<Z>(ref sev);
        }
    }
}
