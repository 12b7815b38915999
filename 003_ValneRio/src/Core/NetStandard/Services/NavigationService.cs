/*
 * Shared entry point for moving between screens: every Show method hands its arguments unchanged
 * to the IUINavigationService held in UINavigationService, which does the actual display. The only
 * logic of its own is in ShowRegistration, which builds the NewDeviceViewModel.
 * UINavigationService must be assigned before any Show call, because each one dereferences it
 * directly. View arguments are plain objects and reach the UI implementation untouched.
 */
using System;
using System.Collections.Generic;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.ViewModels;
using Xamarin.Essentials;

namespace ValneRio.Core.NetStandard.Services
{
    public class NavigationService
    {
        private NavigationService()
        {

        }

        public static NavigationService Instance
        {
            get
            {
                return NestedSingleton.singleton;
            }
        }

        /// <summary>
        /// Can be reassigned at any time; later calls go to whichever implementation was assigned
        /// last.
        /// </summary>
        public IUINavigationService UINavigationService { get; set; }

        /// <summary>
        /// allowTransition is passed through as given; this class does not interpret it.
        /// </summary>
        public void ShowDashboard(bool allowTransition)
        {
            UINavigationService.ShowDashboard(allowTransition);
        }

        public void ShowRegistration(bool newDeviceRegistration)
        {
            // True builds a view model constructed with true and nothing else set. False builds
            // one constructed with false and attaches the Registration currently held by
            // ContextService, so that screen starts from existing data.
            if (newDeviceRegistration)
            {
                UINavigationService.ShowRegistration(new NewDeviceViewModel(newDeviceRegistration));
            }
            else
            {
                var viewModel = new NewDeviceViewModel(false);
                viewModel.Registration = ContextService.Instance.Registration;
                UINavigationService.ShowRegistration(viewModel);
            }
        }

        /// <summary>
        /// Each new-device method forwards the view model its caller holds; this service keeps no
        /// copy, so the wizard's state lives only in that object.
        /// </summary>
        public void ShowNewDevicePairing(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDevicePairing(viewModel);
        }

        public void ShowNewDeviceWeightSelection(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceWeightSelection(viewModel);
        }

        public void ShowNewDeviceHeightSelection(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceHeightSelection(viewModel);
        }

        public void ShowNewDeviceGoalSelection(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceGoalSelection(viewModel);
        }

        public void ShowNewDeviceGenderSelection(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceGenderSelection(viewModel);
        }

        public void ShowNewDeviceRegistration(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceRegistration(viewModel);
        }

        public void ShowNewDeviceCloudAccess(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceCloudAccess(viewModel);
        }

        public void ShowNewDeviceRegistrationEnd(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceRegistrationEnd(viewModel);
        }

        public void ShowSettings()
        {
            UINavigationService.ShowSettings();
        }

        public void ShowStats()
        {
            UINavigationService.ShowStats();
        }

        public void ShowWatch()
        {
            UINavigationService.ShowWatch();
        }

        /// <summary>
        /// This class enforces no order between the new-device screens; any of them can be shown at
        /// any time.
        /// </summary>
        public void ShowNewDeviceCalibrationMinutes(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceCalibrationMinutes(viewModel);
        }

        public void ShowNewDeviceCalibrationOverview(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceCalibrationOverview(viewModel);
        }

        public void ShowNewDeviceTellUsAboutYou(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceTellUsAboutYou(viewModel);
        }

        public void ShowNewDeviceCalibrationHours(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceCalibrationHours(viewModel);
        }

        public void ShowStepsDetail()
        {
            UINavigationService.ShowStepsDetail();
        }

        /// <summary>
        /// Overload carrying five view objects; the parameterless overload above passes none, and
        /// the UI side decides what to do with each one.
        /// </summary>
        public void ShowStepsDetail(object stepsProgressView, object stepsCardView, object progressView, object primaryTextView, object secondaryTextView)
        {
            UINavigationService.ShowStepsDetail(stepsProgressView, stepsCardView, progressView, primaryTextView, secondaryTextView);
        }

        /// <summary>
        /// The item is forwarded by reference, so the detail screen sees the same SportModeListItem
        /// the caller holds.
        /// </summary>
        public void ShowSportModeDetail(SportModeListItem item, object sportModeView)
        {
            UINavigationService.ShowSportModeDetail(item, sportModeView);
        }

        /// <summary>
        /// The entries are forwarded as the same list instance; this method neither copies nor
        /// filters them.
        /// </summary>
        public void ShowSportModeDetailMap(SportModeListItem item, object mapView, List<LocationEntry> entries)
        {
            UINavigationService.ShowSportModeDetailMap(item, mapView, entries);
        }

        public void ShowHeartRateDetail(object cardView, object titleTextView)
        {
            UINavigationService.ShowHeartRateDetail(cardView, titleTextView);
        }

        public void ShowGeneralConditions()
        {
            UINavigationService.ShowGeneralConditions();
        }

        /// <summary>
        /// The date is forwarded unchanged, with no conversion between local time and UTC; the
        /// add-heart-rate, add-calories and add-distance methods do the same.
        /// </summary>
        public void ShowAddSteps(DateTime dateTime)
        {
            UINavigationService.ShowAddSteps(dateTime);
        }

        public void ShowAddHeartRate(DateTime dateTime)
        {
            UINavigationService.ShowAddHeartRate(dateTime);
        }

        public void ShowFirmwareUpdate()
        {
            UINavigationService.ShowFirmwareUpdate();
        }

        public void ShowSportModeList()
        {
            UINavigationService.ShowSportModeList();
        }

        public void ShowCaloriesDetail(object cardView, object textView)
        {
            UINavigationService.ShowCaloriesDetail(cardView, textView);
        }

        public void ShowDistanceDetail(object cardView, object textView)
        {
            UINavigationService.ShowDistanceDetail(cardView, textView);
        }

        public void ShowAddCalories(DateTime dateTime)
        {
            UINavigationService.ShowAddCalories(dateTime);
        }

        public void ShowAddDistance(DateTime dateTime)
        {
            UINavigationService.ShowAddDistance(dateTime);
        }

        public void ShowLogFile()
        {
            UINavigationService.ShowLogFile();
        }

        /// <summary>
        /// The three support methods take no arguments and differ only in which interface method
        /// they call.
        /// </summary>
        public void ShowSupport1()
        {
            UINavigationService.ShowSupport1();
        }

        public void ShowSupport2()
        {
            UINavigationService.ShowSupport2();
        }

        public void ShowSupport3()
        {
            UINavigationService.ShowSupport3();
        }

        /// <summary>
        /// The heart-rate recording time and weekly workout goal steps, like the two workout steps
        /// below, also take the shared new-device view model.
        /// </summary>
        public void ShowNewDeviceHeartRateRecordTimeSelection(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceHeartRateRecordTimeSelection(viewModel);
        }

        public void ShowNewDeviceWeeklyWorkoutGoalSelection(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowNewDeviceWeeklyWorkoutGoalSelection(viewModel);
        }

        public void ShowWorkoutHeartRateRecordTimeSelection(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowWorkoutHeartRateRecordTimeSelection(viewModel);
        }

        public void ShowWorkoutGpsRecordSelection(NewDeviceViewModel viewModel)
        {
            UINavigationService.ShowWorkoutGpsRecordSelection(viewModel);
        }

        /// <summary>
        /// Takes no view model, unlike the other wizard-style steps.
        /// </summary>
        public void ShowSportModeWizard()
        {
            UINavigationService.ShowSportModeWizard();
        }

        public void ShowLastSportSession(SportModeListItem item)
        {
            UINavigationService.ShowLastSportSession(item);
        }

        /// <summary>
        /// The handler is handed to the UI side untouched; this class never calls it, so when and
        /// whether it fires depends on that implementation.
        /// </summary>
        public void ShowCountrySelector(Action<Country> selectedHandler)
        {
            UINavigationService.ShowCountrySelector(selectedHandler);
        }

        /// <summary>
        /// The explicit static constructor delays creating the instance until Instance is first
        /// read.
        /// </summary>
        class NestedSingleton
        {
            static NestedSingleton()
            {
            }
            internal static readonly NavigationService singleton = new NavigationService();
        }
    }
}
