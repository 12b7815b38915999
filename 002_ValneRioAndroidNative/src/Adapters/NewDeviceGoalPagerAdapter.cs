/*
 * Pages through a fixed copy of the goal list, creating one GoalFragment per goal. Each time the
 * pager asks for a fragment's position, the fragment is first told to reload its content.
 */
using Android.Runtime;
using AndroidX.Fragment.App;
using ValneRio.AndroidNative.Objects;
using ValneRio.AndroidNative.UI.Fragments;
using ValneRio.Core.NetStandard.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValneRio.AndroidNative.Adapters
{
    public class NewDeviceGoalPagerAdapter : FragmentStatePagerAdapter
    {
        private List<Goal> _GoalItems;

        public NewDeviceGoalPagerAdapter(FragmentManager fm, IEnumerable<Goal> items) : base(fm)
        {
            // The list is copied, so later changes to the caller's collection do not change the
            // pages.
            _GoalItems = items.ToList();
        }

        public override int Count => _GoalItems.Count();

        public override Fragment GetItem(int position)
        {
            return new GoalFragment(_GoalItems[position]);
        }

        /// <summary>
        /// The pager calls this for each live fragment after a data change notification. The base
        /// result keeps the fragment in place, so pages are reloaded, not recreated.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            ((GoalFragment)@object).Reload();
            return base.GetItemPosition(@object);
        }
    }
}
