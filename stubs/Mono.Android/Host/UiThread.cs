// Stand-in for Android's main thread: one thread running the main Looper, with a SynchronizationContext for awaits.
using System;
using System.Threading;
using Android.OS;

namespace Host
{
    public static class UiThread
    {
        static Thread _Thread;

        /// <summary>Starts the main thread and its Looper; returns when it is ready.</summary>
        public static void Start()
        {
            if (_Thread != null)
            {
                return;
            }
            var ready = new ManualResetEventSlim();
            _Thread = new Thread(() =>
            {
                Looper.PrepareMainLooper();
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(Looper.MainLooper));
                ready.Set();
                Looper.Loop();
            }) { Name = "main", IsBackground = true };
            _Thread.Start();
            ready.Wait();
        }

        public static bool IsCurrent => Looper.MyLooper() != null && Looper.MyLooper() == Looper.MainLooper;

        public static void Post(Action action) => new Handler(Looper.MainLooper).Post(action);

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
            {
                return func();
            }
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try
                {
                    result = func();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        public static void Invoke(Action action) => Invoke<object>(() =>
        {
            action();
            return null;
        });

        /// <summary>Waits until nothing is due on the main queue for a short while (or the time limit passes).</summary>
        public static void WaitIdle(int maxMilliseconds = 3000)
        {
            long end = Environment.TickCount64 + maxMilliseconds;
            int quiet = 0;
            while (Environment.TickCount64 < end && quiet < 3)
            {
                Thread.Sleep(15);
                quiet = Looper.MainLooper.IsIdle ? quiet + 1 : 0;
            }
        }

        /// <summary>An exception escaped a message on the main thread: as on Android, the app dies.</summary>
        public static event Action<Exception> Crashed;

        public static void ReportCrash(Exception e)
        {
            var handler = Crashed;
            if (handler != null)
            {
                handler(e);
            }
            else
            {
                Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
                Environment.Exit(1);
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _Looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _Looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => new Handler(_Looper).Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Looper.MyLooper() == _Looper)
                {
                    d(state);
                }
                else
                {
                    Invoke(() => d(state));
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
