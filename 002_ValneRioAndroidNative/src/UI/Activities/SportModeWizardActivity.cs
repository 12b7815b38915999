/*
 * Plays a slideshow of sport mode steps. Each page stays on screen for a countdown, ticked once
 * per second, before the pager moves on. _Countdown is shared by the timer, Play and FragmentPlay.
 * _LastItem records which page's fragment must be stopped before the next one plays. Reaching the
 * last page ends the run: the timer halts, the countdown views disappear and a watch-again button
 * restarts from the first page. The timer and event handlers run only between OnResume and
 * OnPause.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using ValneRio.AndroidNative.UI.Fragments;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using Plugin.CurrentActivity;
using FFImageLoading;
using Android.Widget;
using ValneRio.Core.NetStandard.ViewModels;
using Android.Graphics;
using Android.Views;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;
using System.Collections.Generic;
using ValneRio.Core.NetStandard.Models;
using Android.Content.PM;
using ValneRio.AndroidNative.Adapters;

namespace ValneRio.AndroidNative.UI.Activities {
	[Activity(WindowSoftInputMode=SoftInput.AdjustPan)]
	public class SportModeWizardActivity : BaseActivity {
		#region Private vars

		private CirclePageIndicator _CirclePageIndicator;
		private ViewPager _ViewPager;
		private SportModeWizardPagerAdapter _PagerAdapter;
		private SportModeWizardViewModel _ViewModel;
		private ProgressBar _ProgressBar;
		private TextView _CountdownTextView;
		private System.Timers.Timer _CountdownTimer;
		private FixedMaterialButton _WatchAgainButton;
		/// <summary>
		/// Seconds per page; it stays in use until a page's item supplies its own countdown.
		/// </summary>
		private int _Countdown = 5;
		/// <summary>
		/// Position of the fragment that was last played, read by FragmentStop.
		/// </summary>
		private int _LastItem = 0;

		#endregion

		#region Init

		/// <summary>
		/// start activity
		/// </summary>
		public static void StartActivity() {
			var intent = new Intent(Android.App.Application.Context, typeof(SportModeWizardActivity));
			CrossCurrentActivity.Current.Activity.StartActivity(intent);
		}

		protected override ActivitySettings Initialize() {
			return new ActivitySettings {
				ThemeId = Resource.Style.AppTheme_ColoredStatusBar,
				ContentViewId = Resource.Layout.activity_sportmode_wizard,
				ActivityTitle = "",
				HideActionBar = false,
				HideBackButton = false,
				ShowTabBar = false,
				ShowCloseBackButton = true,
			};
		}

		protected override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);

			_ViewModel = RootViewModel.Instance.SportModeWizardViewModel;

			_ViewPager = FindViewById<ViewPager>(Resource.Id.view_pager);
			_PagerAdapter = new SportModeWizardPagerAdapter(SupportFragmentManager, new List<SportModeWizardItem>());
			_ViewPager.Adapter = _PagerAdapter;

			_PagerAdapter.Items = _ViewModel.Items;
			_PagerAdapter.NotifyDataSetChanged();

			_CirclePageIndicator = FindViewById<CirclePageIndicator>(Resource.Id.circle_page_indicator);
			_CirclePageIndicator.SetViewPager(_ViewPager);
			_CirclePageIndicator.SetSnap(true);

			_ProgressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);
			_CountdownTextView = FindViewById<TextView>(Resource.Id.textview_countdown);
			Style.StyleLabel(_CountdownTextView);

			_WatchAgainButton = FindViewById<FixedMaterialButton>(Resource.Id.button_watchagain);
			// Styled after layout through Post, because Height is still zero before then; a radius
			// of half the height gives rounded ends.
			_WatchAgainButton.Post(() => {
				Style.StyleButton_Invert_WithBorder(_WatchAgainButton, _WatchAgainButton.Height / 2);
			});
			_WatchAgainButton.Text = Loc.GetString("WATCH AGAIN");

			_CountdownTimer = new System.Timers.Timer();
			// The 1000 ms interval makes one tick a second. Elapsed fires off the UI thread, so
			// the handler marshals to it with RunOnUiThread.
			_CountdownTimer.Interval = 1000;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
		}

		protected override void OnResume() {
			base.OnResume();

			_ProgressBar.Visibility = ViewStates.Invisible;
			_CountdownTextView.Visibility = ViewStates.Invisible;

			_CountdownTimer.Elapsed += _CountdownTimer_Elapsed;
			_WatchAgainButton.Click += _WatchAgainButton_Click;
			_ViewPager.PageSelected += _ViewPager_PageSelected;

			Play();
		}

		protected override void OnPause() {
			base.OnPause();

			// Stopping the timer here means no ticks arrive while the screen is hidden.
			_CountdownTimer.Stop();
			_CountdownTimer.Elapsed -= _CountdownTimer_Elapsed;
			_WatchAgainButton.Click -= _WatchAgainButton_Click;
			_ViewPager.PageSelected -= _ViewPager_PageSelected;
		}
		#endregion


		#region Events

		private void _WatchAgainButton_Click(object sender, EventArgs e) {
			// Goes back to the first page, then restarts the countdown and the timer.
			_ViewPager.CurrentItem = 0;
			Play();
		}

		private void _CountdownTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			RunOnUiThread(() => {
				_Countdown--;
				// With a countdown of 5, the ticks show 4, 3, 2, 1 and then "..." at 0. The next
				// tick takes the count below zero and moves to the following page.
				if (_Countdown < 0) {
					if (_ViewPager.CurrentItem + 1 == _PagerAdapter.Items.Count) {
						// Last Item , stop
						Stop();
					}
					_ViewPager.SetCurrentItem(_ViewPager.CurrentItem + 1, true);
				}
				if (_Countdown == 0) {
					_CountdownTextView.Text = "...";
				}
				else {
					_CountdownTextView.Text = _Countdown.ToString();
				}
				// The bar's maximum was set to the starting countdown in Play, so it empties as
				// the count falls.
				_ProgressBar.SetProgress(_Countdown, true);
			});
		}

		private void _ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e) {
			// The previously played fragment is stopped before the newly selected one plays.
			// FragmentPlay also reloads _Countdown for the new page.
			FragmentStop();
			FragmentPlay();
			// Selecting the last page ends the run at once and shows the watch-again button.
			if (_ViewPager.CurrentItem + 1 == _PagerAdapter.Items.Count) {
				// Last Item , stop
				Stop();
			}
		}

		#endregion

		#region Private

		private void FragmentPlay() {
			_LastItem = _ViewPager.CurrentItem;
			// Asks the adapter for the fragment at the current position and records that position
			// for the next FragmentStop.
			var fragment = _PagerAdapter.InstantiateItem(_ViewPager, _ViewPager.CurrentItem) as Fragments.SportModeWizardFragment;
			fragment.Play();
			// Uses the item's own countdown when it has one, otherwise keeps the current value.
			_Countdown = fragment.Item?.Countdown ?? _Countdown;
		}

		private void FragmentStop() {
			var fragment = _PagerAdapter.InstantiateItem(_ViewPager, _LastItem) as Fragments.SportModeWizardFragment;
			fragment.Stop();
		}

		private void Play() {
			// Setting this to 1 makes the FragmentStop call below stop the fragment at position 1
			// before the current page plays.
			_LastItem = 1;
			// The bar starts full at the countdown value held before FragmentPlay runs.
			_ProgressBar.Max = _Countdown;
			_ProgressBar.Progress = _Countdown;
			_CountdownTextView.Text = _Countdown.ToString();
			_WatchAgainButton.Visibility = ViewStates.Gone;
			FragmentStop();
			FragmentPlay();
			_CountdownTimer.Start();
		}

		/// <summary>
		/// Ends the run: the current slide stops, the timer stops, the countdown views are
		/// removed from the layout and the watch-again button shows.
		/// </summary>
		private void Stop() {
			FragmentStop();
			_CountdownTimer.Stop();
			_CountdownTextView.Visibility = ViewStates.Gone;
			_ProgressBar.Visibility = ViewStates.Gone;
			_WatchAgainButton.Visibility = ViewStates.Visible;
		}

		#endregion
	}
}
