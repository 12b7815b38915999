namespace ValneRio.Core.NetStandard.Interfaces
{
    using System;
    using System.Collections.Generic;
    using ValneRio.Core.NetStandard.Models;
    using ValneRio.Core.NetStandard.ViewModels;

    /// <summary>
    /// UI navigation service interface.
    /// </summary>
    public interface IUINavigationService
    {
        /// <summary>
        /// Shows the dashboard.
        /// </summary>
        /// <param name="allowTransition">If set to <c>true</c> allow transition.</param>
        void ShowDashboard(bool allowTransition);

        /// <summary>
        /// Shows the registration.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowRegistration(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device pairing.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDevicePairing(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device weight selection.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceWeightSelection(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device height selection.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceHeightSelection(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device goal selection.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceGoalSelection(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device gender selection.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceGenderSelection(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device registration.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceRegistration(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device cloud access.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceCloudAccess(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device registration end.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceRegistrationEnd(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the settings.
        /// </summary>
        void ShowSettings();

        /// <summary>
        /// Shows the stats.
        /// </summary>
        void ShowStats();

        /// <summary>
        /// Shows the watch.
        /// </summary>
        void ShowWatch();

        /// <summary>
        /// Shows the new device calibration overview.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceCalibrationOverview(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device calibration minutes.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceCalibrationMinutes(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device calibration hours.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceCalibrationHours(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device tell us about you.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceTellUsAboutYou(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the steps detail.
        /// </summary>
        /// <param name="stepsProgressView">Steps progress view.</param>
        /// <param name="stepsCardView">Steps card view.</param>
        /// <param name="progressView">Progress view.</param>
        /// <param name="primaryTextView">Primary text view.</param>
        /// <param name="secondaryTextView">Secondary text view.</param>
        void ShowStepsDetail(object stepsProgressView, object stepsCardView, object progressView, object primaryTextView, object secondaryTextView);

        /// <summary>
        /// Shows the general conditions.
        /// </summary>
        void ShowGeneralConditions();

        /// <summary>
        /// Shows the add steps.
        /// </summary>
        /// <param name="dateTime">Date time.</param>
        void ShowAddSteps(DateTime dateTime);

        /// <summary>
        /// Shows the firmware update.
        /// </summary>
        void ShowFirmwareUpdate();

        /// <summary>
        /// Shows the steps detail.
        /// </summary>
        void ShowStepsDetail();

        /// <summary>
        /// Shows the heart rate detail.
        /// </summary>
        /// <param name="cardView">Card view.</param>
        /// <param name="titleTextView">Title text view.</param>
        void ShowHeartRateDetail(object cardView, object titleTextView);

        /// <summary>
        /// Shows the add heart rate.
        /// </summary>
        /// <param name="dateTime">Date time.</param>
        void ShowAddHeartRate(DateTime dateTime);

        /// <summary>
        /// Shows the sport mode list.
        /// </summary>
        void ShowSportModeList();

        /// <summary>
        /// Shows the sport mode detail.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="sportModeView">Sport mode view.</param>
        void ShowSportModeDetail(SportModeListItem item, object sportModeView);

        /// <summary>
        /// Shows the sport mode detail map.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="mapView">Map view.</param>
        /// <param name="entries">Entries.</param>
        void ShowSportModeDetailMap(SportModeListItem item, object mapView, List<LocationEntry> entries);

        /// <summary>
        /// Shows the calories detail.
        /// </summary>
        /// <param name="cardView">Card view.</param>
        /// <param name="textView">Text view.</param>
        void ShowCaloriesDetail(object cardView, object textView);

        /// <summary>
        /// Shows the add calories.
        /// </summary>
        /// <param name="dateTime">Date time.</param>
        void ShowAddCalories(DateTime dateTime);

        /// <summary>
        /// Shows the distance detail.
        /// </summary>
        /// <param name="cardView">Card view.</param>
        /// <param name="textView">Text view.</param>
        void ShowDistanceDetail(object cardView, object textView);

        /// <summary>
        /// Shows the add distance.
        /// </summary>
        /// <param name="dateTime">Date time.</param>
        void ShowAddDistance(DateTime dateTime);

        /// <summary>
        /// Shows the log file.
        /// </summary>
        void ShowLogFile();

        /// <summary>
        /// Shows the support1.
        /// </summary>
        void ShowSupport1();

        /// <summary>
        /// Shows the support2.
        /// </summary>
        void ShowSupport2();

        /// <summary>
        /// Shows the support3.
        /// </summary>
        void ShowSupport3();

        /// <summary>
        /// Shows the new device heart rate record time selection.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceHeartRateRecordTimeSelection(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the new device weekly workout goal selection.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowNewDeviceWeeklyWorkoutGoalSelection(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the workout heart rate record time selection.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowWorkoutHeartRateRecordTimeSelection(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the workout GPS record selection.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        void ShowWorkoutGpsRecordSelection(NewDeviceViewModel viewModel);

        /// <summary>
        /// Shows the sport mode wizard.
        /// </summary>
        void ShowSportModeWizard();

        /// <summary>
        /// Shows the last sport session.
        /// </summary>
        /// <param name="item">Item.</param>
        void ShowLastSportSession(SportModeListItem item);

        /// <summary>
        /// Shows the country selector.
        /// </summary>
        /// <param name="selectedHandler">Selected handler.</param>
        void ShowCountrySelector(Action<Country> selectedHandler);
    }
}
