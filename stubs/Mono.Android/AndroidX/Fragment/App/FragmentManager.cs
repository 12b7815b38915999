// Stand-in for AndroidX.Fragment.App.FragmentManager and FragmentTransaction: the fragments an activity holds.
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

        public IList<Fragment> Fragments => _Added.Select(f => f.Fragment).ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => _Added.Select(f => f.Fragment).LastOrDefault(f => f.Tag == tag);

        public Fragment FindFragmentById(int id) => _Added.LastOrDefault(f => f.ContainerId == id).Fragment;

        public bool ExecutePendingTransactions() => false;

        /// <summary>Adds a fragment: its view is built and put in the container (when given).</summary>
        internal void Add(Fragment fragment, ViewGroup container, int containerId, string tag)
        {
            fragment.Tag = tag;
            _Added.Add((fragment, containerId));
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

    public partial class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _Manager;
        readonly List<Action> _Operations = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            _Manager = manager;
        }

        ViewGroup Container(int id) => _Manager.Host.FindViewById(id) as ViewGroup;

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            _Operations.Add(() => _Manager.Add(fragment, Container(containerViewId), containerViewId, tag));
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag)
        {
            _Operations.Add(() => _Manager.Add(fragment, null, 0, tag));
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            _Operations.Add(() =>
            {
                foreach (var old in _Manager.Fragments.Where(f => f.View?.Parent == Container(containerViewId)).ToList())
                {
                    _Manager.Remove(old);
                }
                _Manager.Add(fragment, Container(containerViewId), containerViewId, tag);
            });
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            _Operations.Add(() => _Manager.Remove(fragment));
            return this;
        }

        public FragmentTransaction AddToBackStack(string name) => this;

        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public int Commit()
        {
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(CommitNow);
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();

        public void CommitNow()
        {
            foreach (var operation in _Operations)
            {
                operation();
            }
            _Operations.Clear();
        }
    }
}
