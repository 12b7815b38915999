/*
 * Lets the user choose one of four heart rate recording intervals, either during new device
 * registration or when editing an existing device. StartActivity passes a view model as a JSON
 * intent extra, and OnCreate rebuilds it. OnResume copies the stored interval into a pending
 * selection and attaches the click handlers; OnPause detaches them. Each option click changes only
 * the pending selection, and Reload repaints the buttons to show it. The Next button writes the
 * selection back, sends it to the BLE device (connecting first if needed), then either saves and
 * closes or moves on to the weekly workout goal step.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
	[Activity(WindowSoftInputMode = SoftInput.AdjustResize)]
	public class NewDeviceHeartRateRecordTimeSelectionActivity : BaseActivity
	{
		#region Variables

		// Models
		private NewDeviceViewModel _ViewModel;

		// Views
		private FixedMaterialButton _NextButton;

		private TextView _TitleTextView;
		private TextView _DescriptionTextView;

		private FixedMaterialButton _2HoursButton;
		private FixedMaterialButton _30MinutesButton;
		private FixedMaterialButton _5MinutesButton;
		private FixedMaterialButton _DontRecordButton;

		// Shared
		private HeartRateRecordTime _CurrentHeartRateRecordTime;

		#endregion Variables

		#region Public and override methods

		/// <summary>
		/// Serializes the view model into the "ViewModel" extra with null properties left out and
		/// default-valued ones kept. The intent is built from the application context but started
		/// from the activity the CurrentActivity plugin reports, so a current activity must exist.
		/// </summary>
		public static void StartActivity(NewDeviceViewModel viewModel)
		{
			Intent intent = new Intent(global::Android.App.Application.Context, typeof(NewDeviceHeartRateRecordTimeSelectionActivity));
			intent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel,
								   Formatting.None,
								   new JsonSerializerSettings
								   {
									   DefaultValueHandling = DefaultValueHandling.Include,
									   NullValueHandling = NullValueHandling.Ignore
								   }));
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
		}

		protected override ActivitySettings Initialize()
		{
			return new ActivitySettings
			{
				ThemeId = Resource.Style.Quavemex_ThemeLight_DialogFragmentTheme,
				ContentViewId = Resource.Layout.activity_new_device_heart_rate_record_time_selection,
				ActivityTitle = $"",
				HideActionBar = true,
				HideBackButton = false
			};
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The intent must carry the "ViewModel" extra written by StartActivity, because the
			// code below and in OnResume uses _ViewModel without null checks.
			_ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

			_TitleTextView = FindViewById<TextView>(Resource.Id.activity_new_device_heart_rate_record_time_selection_title_text_view);
			Style.StyleLabel_PageTitle(_TitleTextView);
			_TitleTextView.Text = Loc.GetString("registration_heart_rate_record_selection_title");

			_DescriptionTextView = FindViewById<TextView>(Resource.Id.activity_new_device_heart_rate_record_time_selection_description_text_view);
			Style.StyleLabel_PageSubTitle(_DescriptionTextView);
			_DescriptionTextView.Text = Loc.GetString("registration_heart_rate_record_selection_description");

			_2HoursButton = FindViewById<FixedMaterialButton>(Resource.Id.activity_new_device_heart_rate_record_time_selection_button_2_hours);
			// Post defers styling until after layout, when Height is known; a radius of half the
			// height rounds the ends fully. Reload then runs so the selected button's highlight is
			// painted again on top of this styling.
			_2HoursButton.Post(() =>
			{
				Style.StyleButton_Invert_WithBorder(_2HoursButton, _2HoursButton.Height / 2);
				Reload();
			});
			_2HoursButton.Text = Loc.GetString("registration_heart_rate_record_selection_button_2_hours");

			_30MinutesButton = FindViewById<FixedMaterialButton>(Resource.Id.activity_new_device_heart_rate_record_time_selection_button_30_minutes);
			_30MinutesButton.Post(() =>
			{
				Style.StyleButton_Invert_WithBorder(_30MinutesButton, _30MinutesButton.Height / 2);
				Reload();
			});
			_30MinutesButton.Text = Loc.GetString("registration_heart_rate_record_selection_button_30_minutes");

			_5MinutesButton = FindViewById<FixedMaterialButton>(Resource.Id.activity_new_device_heart_rate_record_time_selection_button_5_minutes);
			_5MinutesButton.Post(() =>
			{
				Style.StyleButton_Invert_WithBorder(_5MinutesButton, _5MinutesButton.Height / 2);
				Reload();
			});
			_5MinutesButton.Text = Loc.GetString("registration_heart_rate_record_selection_button_5_minutes");

			_DontRecordButton = FindViewById<FixedMaterialButton>(Resource.Id.activity_new_device_heart_rate_record_time_selection_button_dont_record);
			_DontRecordButton.Post(() =>
			{
				Style.StyleButton_Invert_WithBorder(_DontRecordButton, _DontRecordButton.Height / 2);
				Reload();
			});
			_DontRecordButton.Text = Loc.GetString("registration_heart_rate_record_selection_button_dont_record");

			_NextButton = FindViewById<FixedMaterialButton>(Resource.Id.activity_heart_rate_record_selection_next_button);
			_NextButton.Post(() =>
			{
				Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
			});
			// The same screen serves first registration and later editing, so the label switches
			// between next and save.
			if (_ViewModel.NewDeviceRegistration)
				_NextButton.Text = Loc.GetString("misc_next");
			else
				_NextButton.Text = Loc.GetString("misc_save");
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Every resume re-reads the view model's stored value, so a selection not yet
			// confirmed with Next is replaced by it.
			_CurrentHeartRateRecordTime = _ViewModel.Registration.HeartRateRecordTime;
			Reload();
			// Handlers are added here and removed in OnPause as a pair, so each one is attached
			// exactly once while the activity is in the foreground.
			_NextButton.Click += _NextButton_Click;
			_2HoursButton.Click += _2HoursButton_Click;
			_30MinutesButton.Click += _30MinutesButton_Click;
			_5MinutesButton.Click += _5MinutesButton_Click;
			_DontRecordButton.Click += _DontRecordButton_Click;
		}

		protected override void OnPause()
		{
			base.OnPause();
			// These removals must mirror the additions in OnResume; otherwise a handler would be
			// attached again on the next resume and fire twice per click.
			_NextButton.Click -= _NextButton_Click;
			_2HoursButton.Click -= _2HoursButton_Click;
			_30MinutesButton.Click -= _30MinutesButton_Click;
			_5MinutesButton.Click -= _5MinutesButton_Click;
			_DontRecordButton.Click -= _DontRecordButton_Click;
		}

		#endregion Public and override methods

		#region OnClick and events methods

		/// <summary>
		/// Option handlers only change the pending selection and repaint; nothing is saved or sent
		/// until Next.
		/// </summary>
		private void _DontRecordButton_Click(object sender, EventArgs e)
		{
			_CurrentHeartRateRecordTime = HeartRateRecordTime.DontRecord;
			Reload();
		}

		private void _5MinutesButton_Click(object sender, EventArgs e)
		{
			_CurrentHeartRateRecordTime = HeartRateRecordTime._5Minutes;
			Reload();
		}

		private void _30MinutesButton_Click(object sender, EventArgs e)
		{
			_CurrentHeartRateRecordTime = HeartRateRecordTime._30Minutes;
			Reload();
		}

		private void _2HoursButton_Click(object sender, EventArgs e)
		{
			_CurrentHeartRateRecordTime = HeartRateRecordTime._2Hours;
			Reload();
		}

		private async void _NextButton_Click(object sender, EventArgs e)
		{
			// Set FWUpdate to true at this point to prevent BLE disconnect and connect being called more than once
			// Setting FWUpdate to false after calling this API
			BLEService.Instance.FWUpdate = true;

			// The view model is updated before the device call, so SaveGoalsAsync or the next
			// screen both see the chosen interval.
			_ViewModel.Registration.HeartRateRecordTime = _CurrentHeartRateRecordTime;
			// If a device is already connected, the value is sent and awaited here. Otherwise
			// ConnectDevice is called without await and sends the value from its callback, so the
			// save or navigation below can run before the device receives it.
			if (BLEService.Instance.DeviceConnected)
            {
				await BLEService.Instance.SetTargetHRPrecision(_CurrentHeartRateRecordTime, () =>
                {
					// Successful or unsuccessful fw update, set FWUpdate to false to allow normal operation
					BLEService.Instance.FWUpdate = false;
				});
            }
			else
            {
				// Bypass connection, discovery limiting conditions since FW Update enabled
				BLEService.Instance.ConnectDevice(false, async r =>
				{
					// On any result other than Connected, the value is not sent and FWUpdate is
					// cleared straight away, so the flag does not stay set.
					if (r == BLEService.ConnectResult.Connected)
                    {
						await BLEService.Instance.SetTargetHRPrecision(_CurrentHeartRateRecordTime, () =>
						{
							// Successful or unsuccessful fw update, set FWUpdate to false to allow normal operation
							BLEService.Instance.FWUpdate = false;
						});
					}
					else
						BLEService.Instance.FWUpdate = false;
				}, true, false);
			}

			// Editing mode saves the goals and closes this screen; registration mode keeps it open
			// and continues to the weekly workout goal selection.
			if (!_ViewModel.NewDeviceRegistration)
			{
				await _ViewModel.SaveGoalsAsync();
				Finish();
			}
			else
				NavigationService.Instance.ShowNewDeviceWeeklyWorkoutGoalSelection(_ViewModel);
		}

		#endregion OnClick and events methods

		#region Actions

		/// <summary>
		/// First restyles all four buttons to the plain look, then colors the text and border of
		/// the button that matches the pending selection. For example, _30Minutes highlights only
		/// the 30 minutes button. A value matching no case leaves all four plain.
		/// </summary>
		private void Reload()
		{
			Style.StyleButton_Invert_WithBorder(_2HoursButton, 0);
			Style.StyleButton_Invert_WithBorder(_30MinutesButton, 0);
			Style.StyleButton_Invert_WithBorder(_5MinutesButton, 0);
			Style.StyleButton_Invert_WithBorder(_DontRecordButton, 0);

			switch (_CurrentHeartRateRecordTime)
			{
				case HeartRateRecordTime._2Hours:
					_2HoursButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
					_2HoursButton.StrokeColor = ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
					break;

				case HeartRateRecordTime._30Minutes:
					_30MinutesButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
					_30MinutesButton.StrokeColor = ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
					break;

				case HeartRateRecordTime._5Minutes:
					_5MinutesButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
					_5MinutesButton.StrokeColor = ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
					break;

				case HeartRateRecordTime.DontRecord:
					_DontRecordButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
					_DontRecordButton.StrokeColor = ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
					break;
			}
		}

		#endregion Actions
	}
}
