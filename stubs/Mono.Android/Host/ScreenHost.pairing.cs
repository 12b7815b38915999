// Stand-in for the phone's touch input on a round dial (a view with getMax/getProgress, such as the app's CircularSeekBarView): `type ID N` drags its pointer to N.
using System;
using System.Globalization;
using Android.Views;

namespace Host
{
    public static partial class ScreenHost
    {
        /// <summary>A finger drag on a round dial: down on its pointer, over to the point of progress N, up. Null when done, else what went wrong.</summary>
        static string TurnDial(View view, string id, string text)
        {
            var getMax = view.GetType().GetMethod("getMax", System.Type.EmptyTypes);
            var getProgress = view.GetType().GetMethod("getProgress", System.Type.EmptyTypes);
            if (getMax == null || getProgress == null)
            {
                return "type " + id + ": not a text field";
            }
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int progress))
            {
                return "type " + id + ": not a number: " + text;
            }
            if (!view.Enabled)
            {
                return "type " + id + ": disabled";
            }
            int max = (int)getMax.Invoke(view, null);
            long time = Android.OS.SystemClock.UptimeMillis();
            Touch(view, MotionEventActions.Down, (int)getProgress.Invoke(view, null), max, time);
            Touch(view, MotionEventActions.Move, progress, max, time + 100);
            Touch(view, MotionEventActions.Up, progress, max, time + 200);
            return null;
        }

        /// <summary>A touch on the dial's circle at the angle of the progress, clockwise from twelve o'clock.</summary>
        static void Touch(View view, MotionEventActions action, int progress, int max, long time)
        {
            double angle = 2 * Math.PI * progress / Math.Max(1, max);
            float radius = Math.Min(view.Width, view.Height) / 3f;
            float x = view.Width / 2f + radius * (float)Math.Sin(angle);
            float y = view.Height / 2f - radius * (float)Math.Cos(angle);
            view.DispatchTouchEvent(MotionEvent.Obtain(time, time, action, x, y, 0));
        }
    }
}
