// Stand-in for AndroidX.Fragment.App.FragmentManager: the fragments an activity holds (pager pages).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class FragmentManager : Java.Lang.Object
    {
        readonly List<(Fragment Fragment, int ContainerId)> _Added = new List<(Fragment, int)>();

        internal FragmentManager(FragmentActivity host)
        {
            Host = host;
        }

        internal FragmentActivity Host { get; }

        /// <summary>Adds a fragment: its view is built and put in the container (when given).</summary>
        internal void Add(Fragment fragment, ViewGroup container, int containerId, string tag)
        {
            fragment.Tag = tag;
            _Added.Add((fragment, containerId));
            // The fragment is built and resumed immediately, not when a transaction is later
            // committed as in AndroidX.
            var view = fragment.PerformCreateView(this, container);
            if (view != null && container != null && view.Parent == null)
            {
                container.AddView(view);
            }
        }

        internal void Remove(Fragment fragment)
        {
            int index = _Added.FindIndex(f => f.Fragment == fragment);
            if (index < 0)
            {
                return;
            }
            _Added.RemoveAt(index);
            var view = fragment.View;
            if (view?.Parent is ViewGroup parent)
            {
                parent.RemoveView(view);
            }
            fragment.PerformRemove();
        }
    }
}
