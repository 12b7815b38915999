// Stand-in for Android.Views.InputMethods: the stand-in phone shows no soft keyboard, so hiding one does nothing.
using System;
using Android.OS;

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        ImeNull = 0,
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public partial class InputMethodManager : Java.Lang.Object
    {
        InputMethodManager()
        {
        }

        // The stand-in phone shows no soft keyboard, so there is never one to hide.
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
