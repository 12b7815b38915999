// Stand-in for Android.OS.Looper: the message loop of a thread (the host runs the main one).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public partial class Looper : Java.Lang.Object
    {
        [ThreadStatic]
        static Looper _ThreadLooper;

        static Looper _MainLooper;

        readonly object _Lock = new object();
        readonly List<(long Due, long Seq, Action Action)> _Queue = new List<(long, long, Action)>();
        long _Seq;
        int _Busy;

        public static Looper MainLooper => _MainLooper;

        public static Looper MyLooper() => _ThreadLooper;

        public static void Prepare()
        {
            // A second Prepare on a thread keeps the existing Looper, where Android throws a
            // RuntimeException.
            if (_ThreadLooper == null)
            {
                _ThreadLooper = new Looper();
            }
        }

        public static void PrepareMainLooper()
        {
            Prepare();
            _MainLooper = _ThreadLooper;
        }

        /// <summary>Runs the calling thread's queue (for good).</summary>
        public static void Loop()
        {
            // Without an earlier Prepare this fails with a NullReferenceException, where Android
            // throws a RuntimeException.
            _ThreadLooper.RunLoop();
        }

        internal static long Now => Environment.TickCount64;

        internal void Enqueue(Action action, long due)
        {
            lock (_Lock)
            {
                _Queue.Add((due, _Seq++, action));
                Monitor.PulseAll(_Lock);
            }
        }

        /// <summary>True when nothing is due now and no message is running.</summary>
        internal bool IsIdle
        {
            get
            {
                lock (_Lock)
                {
                    long now = Now;
                    return _Busy == 0 && !_Queue.Exists(m => m.Due <= now);
                }
            }
        }

        void RunLoop()
        {
            while (true)
            {
                Action action;
                lock (_Lock)
                {
                    while (true)
                    {
                        int best = -1;
                        for (int i = 0; i < _Queue.Count; i++)
                        {
                            if (best < 0 || _Queue[i].Due < _Queue[best].Due || (_Queue[i].Due == _Queue[best].Due && _Queue[i].Seq < _Queue[best].Seq))
                            {
                                best = i;
                            }
                        }
                        long now = Now;
                        if (best >= 0 && _Queue[best].Due <= now)
                        {
                            action = _Queue[best].Action;
                            _Queue.RemoveAt(best);
                            _Busy++;
                            break;
                        }
                        int wait = best < 0 ? Timeout.Infinite : (int)Math.Max(1, _Queue[best].Due - now);
                        Monitor.Wait(_Lock, wait);
                    }
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // An action's exception is reported and the loop goes on, where on Android it
                    // leaves Loop and ends the thread.
                    Host.UiThread.ReportCrash(e);
                }
                finally
                {
                    lock (_Lock)
                    {
                        _Busy--;
                        Monitor.PulseAll(_Lock);
                    }
                }
            }
        }
    }
}
