// Stand-in for Android.OS.Handler: posts actions to a Looper's queue.
using System;

namespace Android.OS
{
    public partial class Handler : Java.Lang.Object
    {
        readonly Looper _Looper;

        /// <summary>
        /// A null looper is accepted here and fails only at the first Post, where Android's
        /// constructor throws.
        /// </summary>
        public Handler(Looper looper)
        {
            _Looper = looper;
        }

        public bool Post(Action action)
        {
            _Looper.Enqueue(action, Looper.Now);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            _Looper.Enqueue(action, Looper.Now + Math.Max(0, delayMillis));
            return true;
        }
    }
}
