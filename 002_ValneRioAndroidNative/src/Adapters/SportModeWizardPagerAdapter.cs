/*
 * Feeds a ViewPager one SportModeWizardFragment per wizard item. Each fragment gets the item at
 * its position and whatever ItemSelected holds when the page is created, so set the callback
 * before pages are requested.
 */
namespace ValneRio.AndroidNative.Adapters
{
	using Android.Graphics;
	using AndroidX.Fragment.App;
	using AndroidX.ViewPager.Widget;
	using Microcharts;
	using ValneRio.AndroidNative.UI.Fragments;
	using ValneRio.AndroidNative.UI.Views;
	using ValneRio.Core.NetStandard.Models;
	using System;
	using System.Collections.Generic;

	public class SportModeWizardPagerAdapter : FragmentStatePagerAdapter
	{
		public List<SportModeWizardItem> Items;
		public Action<SportModeWizardItem> ItemSelected;

		public SportModeWizardPagerAdapter(FragmentManager fm, List<SportModeWizardItem> items) : base(fm)
		{
			this.Items = items;
		}

		public override int Count => this.Items.Count;

		public override Fragment GetItem(int position)
		{
			return new SportModeWizardFragment(this.Items[position], this.ItemSelected);

		}
	}
}
