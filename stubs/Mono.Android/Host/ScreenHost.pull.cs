// Stand-in for the phone's touch input on a pull-to-refresh list (a SwipeRefreshLayout): `pull ID` drags a finger down its top part.
using Android.Views;

namespace Host
{
    public static partial class ScreenHost
    {
        /// <summary>How far the finger goes down: well past the pull distance a refresh needs.</summary>
        const float PullDistance = 300;

        /// <summary>A finger pull down on the view: down near its top, a move down, up; taken by the view or the nearest parent that handles touches.</summary>
        public static string Pull(string id) => UiThread.Invoke(() =>
        {
            var view = Find(id);
            long time = Android.OS.SystemClock.UptimeMillis();
            float x = view.Width / 2f, y = 10;
            return Touch(view, "pull", id, MotionEvent.Obtain(time, time, MotionEventActions.Down, x, y, 0),
                MotionEvent.Obtain(time, time + 100, MotionEventActions.Move, x, y + PullDistance, 0),
                MotionEvent.Obtain(time, time + 200, MotionEventActions.Up, x, y + PullDistance, 0));
        });
    }
}
