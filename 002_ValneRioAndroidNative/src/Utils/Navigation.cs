/*
 * Implements the shared navigation service on Android. Each method opens one screen by calling a
 * static StartActivity helper on the matching activity, passing along the view model, date, item
 * or flag it was given. Parameters typed as object are Android views handed over for
 * shared-element transitions. They are cast with as, so a value of another type reaches the
 * activity as null. Several methods reach the same activity with different arguments, such as the
 * sport list and the sport detail.
 */
namespace ValneRio.AndroidNative.Utils
{
	using Android.Content;
	using AndroidX.CardView.Widget;
	using ValneRio.AndroidNative.UI.Activities;
	using ValneRio.Core.NetStandard.Interfaces;
	using ValneRio.Core.NetStandard.Models;
	using ValneRio.Core.NetStandard.ViewModels;
	using System;
	using System.Collections.Generic;


	public class Navigation : IUINavigationService
	{
		#region Methods

		public void ShowDashboard(bool allowTransition)
		{
			DashboardActivity.StartActivity(allowTransition);
		}

		/// <summary>
		/// The onboarding steps below all pass on the caller's NewDeviceViewModel, so choices
		/// gathered on one screen travel with it to the next. Which step follows which is decided
		/// by the caller.
		/// </summary>
		public void ShowNewDeviceCalibrationHours(NewDeviceViewModel viewModel)
		{
			NewDeviceCalibrationHoursActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceCalibrationMinutes(NewDeviceViewModel viewModel)
		{
			NewDeviceCalibrationMinutesActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceCalibrationOverview(NewDeviceViewModel viewModel)
		{
			NewDeviceCalibrationOverviewActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceCloudAccess(NewDeviceViewModel viewModel)
		{
			NewDeviceCloudAccessActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceGenderSelection(NewDeviceViewModel viewModel)
		{
			NewDeviceGenderSelectionActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceGoalSelection(NewDeviceViewModel viewModel)
		{
			NewDeviceGoalSelection2Activity.StartActivity(viewModel);
		}

		public void ShowNewDeviceHeightSelection(NewDeviceViewModel viewModel)
		{
			NewDeviceHeightSelectionActivity.StartActivity(viewModel);
		}

		public void ShowNewDevicePairing(NewDeviceViewModel viewModel)
		{
			NewDevicePairingActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceRegistration(NewDeviceViewModel viewModel)
		{
			NewDeviceRegistrationActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceRegistrationEnd(NewDeviceViewModel viewModel)
		{
			NewDeviceRegistrationEndActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceTellUsAboutYou(NewDeviceViewModel viewModel)
		{
			NewDeviceTellUsAboutYouActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceWeightSelection(NewDeviceViewModel viewModel)
		{
			NewDeviceWeightSelectionActivity.StartActivity(viewModel);
		}

		/// <summary>
		/// Opens the registration start screen, a different activity from ShowNewDeviceRegistration
		/// and ShowNewDeviceRegistrationEnd.
		/// </summary>
		public void ShowRegistration(NewDeviceViewModel viewModel)
		{
			NewDeviceRegistrationStartActivity.StartActivity(viewModel);
		}

		public void ShowSettings()
		{
			SettingsActivity.StartActivity(false);
		}

		public void ShowStats()
		{
			// Opens the same list as ShowSportModeList, but passes false where that method passes
			// true.
			SportModeListActivity.StartActivity(false);
		}

		public void ShowStepsDetail(object stepsProgressView, object stepsCardView, object progressView, object primaryTextView, object secondaryTextView)
		{
			// Each argument must be the exact view type expected, since a mismatched cast yields
			// null here rather than an exception.
			StepsDetailActivity.StartActivity(stepsProgressView as UI.Views.StepsProgressView, stepsCardView as UI.Views.StepsCardView,
				progressView as UI.Views.ProgressView, primaryTextView as global::Android.Widget.TextView, secondaryTextView as global::Android.Widget.TextView);
		}

		/// <summary>
		/// Without source views the detail opens without a shared-element transition.
		/// </summary>
		public void ShowStepsDetail()
		{
			// Needs an activity tracked by the current-activity plugin; the intent is built from
			// the application context and started from that activity.
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(new Intent(global::Android.App.Application.Context, typeof(StepsDetailActivity)));
		}

		/// <summary>
		/// The picked country comes back as the "Country" extra of the current activity's
		/// OnActivityResult (request code CountrySelectorActivity.CountrySelectorResultKey), not
		/// through the handler.
		/// </summary>
		public void ShowCountrySelector(Action<Country> selectedHandler)
		{
			CountrySelectorActivity.StartActivityForResult();
		}

		public void ShowHeartRateDetail(object cardView, object titleTextView)
		{
			// CardView here is the AndroidX type, so other card classes arrive as null.
			HeartRateDetailActivity.StartActivity(cardView as CardView, titleTextView as global::Android.Widget.TextView);
		}



		public void ShowWatch()
		{
			WatchActivity.StartActivity();
		}

		public void ShowGeneralConditions()
		{
			GeneralConditionsActivity.StartActivity();
		}

		public void ShowAddSteps(DateTime dateTime)
		{
			// The add-entry screens for steps, heart rate, calories and distance all receive the
			// caller's date unchanged.
			AddStepsActivity.StartActivity(dateTime);
		}

		public void ShowFirmwareUpdate()
		{
			FirmwareUpdateActivity.StartActivity();
		}


		public void ShowAddHeartRate(DateTime dateTime)
		{
			AddHeartRateActivity.StartActivity(dateTime);
		}

		public void ShowSportModeList()
		{
			SportModeListActivity.StartActivity(true);
		}

		public void ShowSportModeDetail(SportModeListItem item, object sportModeView)
		{
			// The cast view is passed first and the item second, the reverse of this method's
			// parameter order.
			SportModeDetailActivity.StartActivity(sportModeView as UI.Views.SportModeView, item);
		}

		public void ShowCaloriesDetail(object cardView, object textView)
		{
			CaloriesDetailActivity.StartActivity(cardView as CardView, textView as global::Android.Widget.TextView);
		}

		public void ShowAddCalories(DateTime dateTime)
		{
			AddCaloriesActivity.StartActivity(dateTime);
		}

		public void ShowDistanceDetail(object cardView, object textView)
		{
			DistanceDetailActivity.StartActivity(cardView as CardView, textView as global::Android.Widget.TextView);
		}

		public void ShowAddDistance(DateTime dateTime)
		{
			AddDistanceActivity.StartActivity(dateTime);
		}

		public void ShowLogFile()
		{
			LogFileActivity.StartActivity();
		}

		public void ShowSupport1()
		{
			Support1Activity.StartActivity();
		}

		public void ShowSupport2()
		{
			Support2Activity.StartActivity();
		}

		public void ShowSupport3()
		{
			Support3Activity.StartActivity();
		}

		public void ShowSportModeDetailMap(SportModeListItem item, object mapView, List<LocationEntry> entries)
		{
			SportModeDetailMapActivity.StartActivity(item);
		}

		public void ShowNewDeviceHeartRateRecordTimeSelection(NewDeviceViewModel viewModel)
		{
			NewDeviceHeartRateRecordTimeSelectionActivity.StartActivity(viewModel);
		}

		public void ShowNewDeviceWeeklyWorkoutGoalSelection(NewDeviceViewModel viewModel)
		{
			NewDeviceWeeklyWorkoutGoalSelectionActivity.StartActivity(viewModel);
		}

		/// <summary>
		/// These two open NewDevice onboarding activities and take the onboarding view model, like
		/// the steps above.
		/// </summary>
		public void ShowWorkoutHeartRateRecordTimeSelection(NewDeviceViewModel viewModel)
		{
			NewDeviceWorkoutHeartRateRecordTimeSelectionActivity.StartActivity(viewModel);
		}

		public void ShowWorkoutGpsRecordSelection(NewDeviceViewModel viewModel)
		{
			NewDeviceWorkoutGPSRecordSelectionActivity.StartActivity(viewModel);
		}

		public void ShowSportModeWizard()
		{
			SportModeWizardActivity.StartActivity();
		}

		public void ShowLastSportSession(SportModeListItem item)
		{
			// Opens the same detail activity as ShowSportModeDetail, with null in place of a
			// source view.
			SportModeDetailActivity.StartActivity(null, item);
		}

		#endregion
	}
}
