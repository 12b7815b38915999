// Stand-in for the phone's screen and touch input: what is shown (activity, views, dialogs), taps and typing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Host
{
    public static partial class ScreenHost
    {
        static readonly List<Dialog> _Dialogs = new List<Dialog>();

        internal static void AddDialog(Dialog dialog) => _Dialogs.Add(dialog);

        internal static void RemoveDialog(Dialog dialog) => _Dialogs.Remove(dialog);

        /// <summary>The activity on the screen: the top one while the app is in the foreground.</summary>
        static Activity Shown => ActivityHost.Top is Activity top && top.IsStarted ? top : null;

        internal static Dialog TopDialog => Shown == null ? null : _Dialogs.LastOrDefault(d => (d.Context as Activity) == null || (d.Context as Activity) == Shown);

        internal static void DismissDialogsOf(Activity activity)
        {
            foreach (var dialog in _Dialogs.Where(d => d.Context == activity).ToList())
            {
                dialog.Dismiss();
            }
        }

        /// <summary>The current screen, one line each: the activity, its shown views, then the open dialogs.</summary>
        public static string Dump() => UiThread.Invoke(() =>
        {
            var sb = new StringBuilder();
            var top = Shown;
            sb.Append("screen ").Append(top == null ? "-" : top.GetType().Name).Append('\n');
            if (top != null)
            {
                DumpChildren(sb, top.Window.DecorView);
            }
            foreach (var dialog in top == null ? new List<Dialog>() : _Dialogs)
            {
                sb.Append("dialog ").Append(dialog.GetType().Name).Append('\n');
                DumpChildren(sb, dialog.DecorView);
            }
            return sb.ToString();
        });

        static void DumpChildren(StringBuilder sb, View decor)
        {
            var group = (ViewGroup)decor;
            for (int i = 0; i < group.ChildCount; i++)
            {
                DumpView(sb, group.GetChildAt(i), 1);
            }
        }

        static void DumpView(StringBuilder sb, View view, int depth)
        {
            sb.Append(' ', depth * 2).Append(Describe(view)).Append('\n');
            if (view.Visibility == ViewStates.Visible && view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    DumpView(sb, group.GetChildAt(i), depth + 1);
                }
            }
        }

        public static string Describe(View view)
        {
            var sb = new StringBuilder();
            sb.Append(ViewNames.Get(view) ?? "-").Append(' ').Append(view.GetType().Name);
            string text = TextOf(view);
            if (text != null)
            {
                sb.Append(' ').Append(Quote(text));
            }
            sb.Append(view.Visibility == ViewStates.Visible ? " visible" : view.Visibility == ViewStates.Gone ? " gone" : " invisible");
            sb.Append(view.Enabled ? " enabled" : " disabled");
            var isChecked = Property(view, "Checked");
            if (isChecked is bool c)
            {
                sb.Append(c ? " checked" : " unchecked");
            }
            if (view.Selected)
            {
                sb.Append(" selected");
            }
            if (Property(view, "CurrentItem") is int item)
            {
                sb.Append(" item=").Append(item);
            }
            return sb.ToString();
        }

        static string TextOf(View view)
        {
            if (view is TextView textView)
            {
                return textView.Text ?? "";
            }
            if (view is Android.Webkit.WebView web)
            {
                // A page's visible text, or its address when it was loaded from one.
                return web.Data == null ? web.Url : VisibleText(web.Data);
            }
            if (view is DatePicker datePicker)
            {
                return datePicker.DateTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
            if (view is TimePicker timePicker)
            {
                return timePicker.Hour.ToString("00") + ":" + timePicker.Minute.ToString("00");
            }
            if (view.GetType().GetMethod("ToString", System.Type.EmptyTypes).DeclaringType.IsSubclassOf(typeof(View)))
            {
                // A view that tells its own state (a chart's entries, a map's camera and route).
                return view.ToString();
            }
            return Property(view, "Query") is string query ? query : null;
        }

        static string VisibleText(string html)
        {
            string text = Regex.Replace(html, @"<(script|style)\b.*?</\1\s*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", " ");
            return Regex.Replace(System.Net.WebUtility.HtmlDecode(text), @"\s+", " ").Trim();
        }

        static object Property(View view, string name)
        {
            var property = view.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            try
            {
                return property?.GetIndexParameters().Length == 0 ? property.GetValue(view) : null;
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        /// <summary>The shown views of the front window (the top dialog, else the activity), in screen order.</summary>
        static IEnumerable<View> ShownViews()
        {
            var dialog = TopDialog;
            var root = dialog != null ? dialog.DecorView : Shown?.Window.DecorView;
            return root == null ? Enumerable.Empty<View>() : Walk(root);
        }

        static IEnumerable<View> Walk(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return view;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Walk(group.GetChildAt(i)))
                    {
                        yield return child;
                    }
                }
            }
        }

        static View Find(string id)
        {
            return ShownViews().FirstOrDefault(v => ViewNames.Get(v) is string name && (name == id || name == "android:" + id))
                ?? throw new CommandException("no shown view " + id);
        }

        /// <summary>A finger tap on the view (or on item N of a list or pager): a touch down and up, taken by the view or the nearest parent that handles touches.</summary>
        public static string Tap(string id, int? item) => UiThread.Invoke(() =>
        {
            var view = Find(id);
            if (item is int n)
            {
                var current = view.GetType().GetProperty("CurrentItem", BindingFlags.Public | BindingFlags.Instance);
                object before = null;
                if (current != null && current.CanWrite && current.PropertyType == typeof(int))
                {
                    before = current.GetValue(view);
                    current.SetValue(view, n);
                }
                var itemView = ItemView(view, n);
                if (itemView == null)
                {
                    if (before != null)
                    {
                        current.SetValue(view, before);
                    }
                    throw new CommandException(id + " has no item " + n);
                }
                view = UnderFinger(itemView) ?? itemView;
                if (ScrollIntoView(itemView) && !view.HasOnClickListeners && !view.Clickable)
                {
                    return null;
                }
            }
            else
            {
                // The finger lands on the view's area: the view, or a child under it, that takes touches gets them.
                view = UnderFinger(view) ?? view;
            }
            long time = Android.OS.SystemClock.UptimeMillis();
            return Touch(view, "tap", id, MotionEvent.Obtain(time, time, MotionEventActions.Down, 1, 1, 0),
                MotionEvent.Obtain(time, time + 60, MotionEventActions.Up, 1, 1, 0));
        });

        /// <summary>
        /// The shown view under the finger that takes the touch: the view itself, else a child's (a FrameLayout's children
        /// overlap, so the one on top first, as a swipe row's surface lies over its buttons); null when none does.
        /// </summary>
        static View UnderFinger(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return null;
            }
            if (view.HasOnClickListeners || view.Clickable)
            {
                return view;
            }
            var group = view as ViewGroup;
            int count = group?.ChildCount ?? 0;
            for (int i = 0; i < count; i++)
            {
                var taken = UnderFinger(group.GetChildAt(view is FrameLayout ? count - 1 - i : i));
                if (taken != null)
                {
                    return taken;
                }
            }
            return null;
        }

        /// <summary>
        /// A finger's gesture on the view: the touch down goes to the view or the nearest parent that takes it, the rest of
        /// the gesture to that one. Null when taken by an enabled view (as it was when the finger landed), else what went wrong.
        /// </summary>
        static string Touch(View view, string command, string id, MotionEvent down, params MotionEvent[] rest)
        {
            for (var target = view; target != null; target = target.Parent as View)
            {
                bool enabled = target.Enabled;
                if (target.DispatchTouchEvent(down))
                {
                    foreach (var e in rest)
                    {
                        target.DispatchTouchEvent(e);
                    }
                    return enabled ? null : command + " " + id + ": disabled";
                }
            }
            return command + " " + id + ": nothing takes the " + command;
        }

        /// <summary>A finger scrolling the enclosing ScrollView until the item sits in its middle (a scroll picker's choice); false when no ScrollView holds it.</summary>
        static bool ScrollIntoView(View item)
        {
            int y = 0;
            View view = item;
            while (view.Parent is ViewGroup parent && parent is not ScrollView)
            {
                if (parent is LinearLayout linear && linear.Orientation == Orientation.Vertical)
                {
                    for (int i = 0; i < parent.ChildCount && parent.GetChildAt(i) != view; i++)
                    {
                        var sibling = parent.GetChildAt(i);
                        y += sibling.Visibility == ViewStates.Gone ? 0 : sibling.Height;
                    }
                }
                view = parent;
            }
            if (view.Parent is not ScrollView scroll)
            {
                return false;
            }
            scroll.ScrollTo(0, Math.Max(0, y + item.Height / 2 - scroll.Height / 2));
            return true;
        }

        /// <summary>Item N of a list (the row bound for position N), of a pager (page N), or else the N-th shown child.</summary>
        static View ItemView(View list, int n)
        {
            var method = list.GetType().GetMethod("FindViewHolderForAdapterPosition", new[] { typeof(int) })
                ?? list.GetType().GetMethod("FindViewHolderForLayoutPosition", new[] { typeof(int) });
            if (method != null)
            {
                var holder = method.Invoke(list, new object[] { n });
                if (holder?.GetType().GetProperty("ItemView")?.GetValue(holder) is View itemView)
                {
                    return itemView;
                }
            }
            var page = list.GetType().GetMethod("GetPageView", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(int) }, null);
            if (page != null)
            {
                return page.Invoke(list, new object[] { n }) as View;
            }
            // Else the N-th shown child.
            var group = list as ViewGroup;
            for (int i = 0, shown = 0; group != null && i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child.Visibility != ViewStates.Gone && shown++ == n)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>Typing into a text field: its text becomes TEXT (a picker takes TEXT as its pick, a dial as its progress).</summary>
        public static string Type(string id, string text) => UiThread.Invoke(() =>
        {
            var view = Find(id);
            if (view is DatePicker || view is TimePicker)
            {
                return Pick(view, id, text);
            }
            if (view is not TextView textView)
            {
                return TurnDial(view, id, text);
            }
            if (!view.Enabled)
            {
                return "type " + id + ": disabled";
            }
            view.RequestFocus();
            textView.Text = text;
            return null;
        });
    }

    /// <summary>A typed command that cannot be done on the current screen (no such view, no such item).</summary>
    public sealed class CommandException : Exception
    {
        public CommandException(string message)
            : base(message)
        {
        }
    }
}
