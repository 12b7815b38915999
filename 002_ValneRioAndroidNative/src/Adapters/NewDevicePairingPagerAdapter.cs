/*
 * Pages through device items, creating one DeviceFragment per item and passing it the
 * DeviceItemSelected callback.
 */
using Android.Runtime;
using AndroidX.Fragment.App;
using ValneRio.AndroidNative.Objects;
using ValneRio.AndroidNative.UI.Fragments;
using System;
using System.Collections.Generic;

namespace ValneRio.AndroidNative.Adapters
{
    public class NewDevicePairingPagerAdapter : FragmentStatePagerAdapter
    {
        /// <summary>
        /// The caller's list is kept as given, not copied, so Count follows changes to it.
        /// </summary>
        public List<DeviceItem> Items;
        public Action<DeviceItem> DeviceItemSelected;

        public NewDevicePairingPagerAdapter(FragmentManager fm, List<DeviceItem> items) : base(fm)
        {
            Items = items;
        }

        public override int Count => Items.Count;

        public override Fragment GetItem(int position)
        {
            // The callback is read when each page is created, so it must be set before the pager
            // builds fragments.
            return new DeviceFragment(Items[position], DeviceItemSelected);
        }
    }
}
