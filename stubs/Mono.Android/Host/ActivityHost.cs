// Stand-in for Android's activity manager: the app's back stack, lifecycle order, launch flags and results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Host
{
    public static class ActivityHost
    {
        static readonly List<Activity> _Stack = new List<Activity>();
        static readonly Dictionary<Activity, List<(int Request, Result Code, Intent Data)>> _PendingResults = new Dictionary<Activity, List<(int, Result, Intent)>>();

        /// <summary>The activities from bottom to top.</summary>
        public static IReadOnlyList<Activity> Stack => UiThread.Invoke(() => _Stack.ToArray());

        /// <summary>The foreground activity (null when the app has none).</summary>
        public static Activity Top => _Stack.Count > 0 ? _Stack[_Stack.Count - 1] : null;

        /// <summary>As on Android, the start happens later on the main thread, not inside the caller.</summary>
        public static void StartActivity(Activity from, Intent intent, int requestCode, Bundle options)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            var type = intent.Component?.Type;
            // An intent naming no class is dropped silently here, whereas Android resolves
            // implicit intents against installed apps and throws ActivityNotFoundException when
            // none matches.
            if (type == null)
            {
                // Another app's activity (browser, mail, phone): no such app on this phone.
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(type))
            {
                throw new Android.Content.ActivityNotFoundException("Unable to find explicit activity class " + type.FullName);
            }
            UiThread.Post(() => Launch(from, type, new Intent(intent), requestCode));
        }

        static void Launch(Activity from, Type type, Intent intent, int requestCode)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var mode = attribute?.LaunchMode ?? LaunchMode.Multiple;
            var flags = intent.Flags;
            var previous = Top;
            var toFinish = new List<Activity>();

            if ((flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0)
            {
                toFinish.AddRange(_Stack);
            }
            else
            {
                int existing = _Stack.FindLastIndex(a => a.GetType() == type && !a.IsFinishing);
                bool reuse = (mode == LaunchMode.SingleTop || (flags & ActivityFlags.SingleTop) != 0) && previous != null && previous.GetType() == type;
                // SingleInstance is handled like SingleTask within this single stack, whereas
                // Android gives a singleInstance activity a task of its own.
                if (existing >= 0 && ((flags & ActivityFlags.ClearTop) != 0 || mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance))
                {
                    toFinish.AddRange(_Stack.Skip(existing + 1));
                    bool keep = mode != LaunchMode.Multiple || (flags & ActivityFlags.SingleTop) != 0;
                    // A kept activity is only resumed here and gets no OnNewIntent call with the
                    // new intent, unlike Android, which hands the intent to it through
                    // onNewIntent.
                    if (keep)
                    {
                        foreach (var a in toFinish.AsEnumerable().Reverse())
                        {
                            Finish(a, now: true, resumeBelow: false, destroy: false);
                        }
                        // As on Android, the kept activity starts before the finished ones stop.
                        ResumeTop();
                        toFinish.ForEach(Destroy);
                        return;
                    }
                    toFinish.Add(_Stack[existing]);
                }
                else if (reuse)
                {
                    // A reused SingleTop activity is left as it is, with no OnNewIntent call,
                    // whereas Android passes it the new intent through onNewIntent.
                    return;
                }
            }

            var activity = (Activity)AppHost.Create(type, null);
            activity.AttachBase(new ContextImpl());
            activity.Intent = intent;
            activity._NoHistory = attribute?.NoHistory == true || (flags & ActivityFlags.NoHistory) != 0;
            if (requestCode >= 0)
            {
                activity._ResultTo = from;
                activity._RequestCode = requestCode;
            }
            if (previous != null && !previous.IsFinishing)
            {
                previous.PerformPause();
                previous.Window.RunExitTransition();
            }
            _Stack.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
            {
                Finish(activity, now: true);
                return;
            }
            activity.PerformStart();
            activity.PerformResume();
            Show(activity);

            foreach (var a in toFinish.AsEnumerable().Reverse())
            {
                Finish(a, now: true);
            }
            if (previous != null && _Stack.Contains(previous))
            {
                if (previous._NoHistory)
                {
                    Finish(previous, now: true);
                }
                else
                {
                    previous.PerformStop();
                }
            }
        }

        static void Show(Activity activity)
        {
            activity.Window.DecorView.DispatchAttachedToWindow();
            activity.Window.DecorView.RequestLayout();
            activity.Window.RunEnterTransition();
            activity.OnWindowFocusChanged(true);
        }

        public static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
            {
                return;
            }
            activity.IsFinishing = true;
            UiThread.Post(() => Finish(activity, now: true));
        }

        static void Finish(Activity activity, bool now, bool resumeBelow = true, bool destroy = true)
        {
            if (!_Stack.Contains(activity))
            {
                return;
            }
            activity.IsFinishing = true;
            bool wasTop = activity == Top;
            if (activity._ResultTo != null)
            {
                if (!_PendingResults.TryGetValue(activity._ResultTo, out var list))
                {
                    _PendingResults[activity._ResultTo] = list = new List<(int, Result, Intent)>();
                }
                list.Add((activity._RequestCode, activity._ResultCode, activity._ResultData));
            }
            if (wasTop)
            {
                activity.PerformPause();
                activity.Window.RunExitTransition();
            }
            Remove(activity);
            if (wasTop && resumeBelow)
            {
                ResumeTop();
            }
            if (destroy)
            {
                Destroy(activity);
            }
        }

        static void Destroy(Activity activity)
        {
            if (!activity.IsDestroyed)
            {
                activity.PerformStop();
                activity.IsDestroyed = true;
                ScreenHost.DismissDialogsOf(activity);
                activity.Window.DecorView.DispatchDetachedFromWindow();
                activity.PerformDestroy();
            }
        }

        static void Remove(Activity activity)
        {
            _Stack.Remove(activity);
            _PendingResults.Remove(activity);
        }

        static void ResumeTop()
        {
            var top = Top;
            if (top == null)
            {
                return;
            }
            if (_PendingResults.TryGetValue(top, out var results))
            {
                _PendingResults.Remove(top);
                foreach (var r in results)
                {
                    top.PerformActivityResult(r.Request, r.Code, r.Data);
                }
            }
            if (!top.IsResumed)
            {
                top.PerformStart();
                top.PerformResume();
                Show(top);
            }
        }

        /// <summary>The back key: an open dialog takes it first, else the foreground activity.</summary>
        public static void Back()
        {
            var dialog = ScreenHost.TopDialog;
            if (dialog != null)
            {
                dialog.OnBackPressed();
                return;
            }
            Top?.OnBackPressed();
        }

        /// <summary>Home key / MoveTaskToBack: every activity stops; the back stack stays.</summary>
        public static bool MoveToBackground()
        {
            var top = Top;
            if (top != null && top.IsStarted)
            {
                top.PerformPause();
                top.PerformStop();
            }
            return top != null;
        }

        /// <summary>Returning from the background: the foreground activity restarts.</summary>
        public static void MoveToForeground()
        {
            var top = Top;
            if (top != null && !top.IsStarted)
            {
                ResumeTop();
            }
        }

        /// <summary>The phone grants what the app asks for; the answer comes later, as on Android.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            UiThread.Post(() =>
            {
                if (!activity.IsDestroyed)
                {
                    // Every permission is granted with no prompt and no manifest check, whereas on
                    // Android the user may deny, and permissions the manifest does not declare are
                    // denied.
                    activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray());
                }
            });
        }
    }
}

namespace Android.Content
{
    public partial class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message)
            : base(message)
        {
        }
    }
}
