// Stand-in for the phone's touch input on a date or time picker: `type ID yyyy-MM-dd` on a DatePicker, `type ID HH:mm` on a TimePicker, as the user's pick.
using System;
using System.Globalization;
using Android.Views;
using Android.Widget;

namespace Host
{
    public static partial class ScreenHost
    {
        /// <summary>The user picks the date or time TEXT on the picker (its change events fire as they do). Null when done, else what went wrong.</summary>
        static string Pick(View view, string id, string text)
        {
            bool isDate = view is DatePicker;
            string format = isDate ? "yyyy-MM-dd" : "HH:mm";
            if (!DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var picked))
            {
                return "type " + id + ": not a " + (isDate ? "date" : "time") + " (" + format + "): " + text;
            }
            if (!view.Enabled)
            {
                return "type " + id + ": disabled";
            }
            if (view is DatePicker datePicker)
            {
                datePicker.DateTime = picked;
            }
            else
            {
                var timePicker = (TimePicker)view;
                timePicker.Hour = picked.Hour;
                timePicker.Minute = picked.Minute;
            }
            return null;
        }
    }
}
