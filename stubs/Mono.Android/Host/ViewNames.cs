// Stand-in for the names Android gives the views it builds itself (dialog buttons, list rows): kept for the screen.
using System.Runtime.CompilerServices;
using Android.Views;

namespace Host
{
    public static class ViewNames
    {
        static readonly ConditionalWeakTable<View, string> _Names = new ConditionalWeakTable<View, string>();

        public static void Set(View view, string name) => _Names.AddOrUpdate(view, name);

        /// <summary>The id name of the view ("android:button1" for framework views), or null.</summary>
        public static string Get(View view)
        {
            if (_Names.TryGetValue(view, out var name))
            {
                return name;
            }
            return view.Id > 0 ? AppHost.Table?.GetName(view.Id) : null;
        }
    }
}
