// Stand-in for AndroidX.Fragment.App.FragmentStatePagerAdapter: one fragment per page, added to the pager through the activity's FragmentManager.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public abstract partial class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorSetUserVisibleHint = 0;
        public const int BehaviorResumeOnlyCurrentFragment = 1;

        readonly FragmentManager _FragmentManager;
        readonly List<Fragment> _Fragments = new List<Fragment>();

        public FragmentStatePagerAdapter(FragmentManager fm) : this(fm, BehaviorSetUserVisibleHint)
        {
        }

        /// <summary>
        /// The behavior value is ignored; AndroidX uses it to resume only the current fragment.
        /// </summary>
        public FragmentStatePagerAdapter(FragmentManager fm, int behavior)
        {
            _FragmentManager = fm;
        }

        protected FragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (position < _Fragments.Count && _Fragments[position] != null)
            {
                return _Fragments[position];
            }
            var fragment = GetItem(position);
            while (_Fragments.Count <= position)
            {
                _Fragments.Add(null);
            }
            _Fragments[position] = fragment;
            _FragmentManager.Add(fragment, container, container.Id, null);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = (Fragment)@object;
            int index = _Fragments.IndexOf(fragment);
            if (index >= 0)
            {
                _Fragments[index] = null;
            }
            // No state is saved for the removed page, while AndroidX saves it for the page's next
            // fragment.
            _FragmentManager.Remove(fragment);
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}
