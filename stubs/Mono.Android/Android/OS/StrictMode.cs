// Stand-in for Android.OS.StrictMode: thread policies (nothing is enforced here).
namespace Android.OS
{
    public sealed partial class StrictMode : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing here, where Android installs the policy for the calling thread.
        /// </summary>
        public static void SetThreadPolicy(ThreadPolicy policy)
        {
        }

        public sealed partial class ThreadPolicy : Java.Lang.Object
        {
            public sealed partial class Builder : Java.Lang.Object
            {
                public Builder PermitAll() => this;

                public ThreadPolicy Build() => new ThreadPolicy();
            }
        }
    }
}
