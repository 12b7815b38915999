/*
 * Drives a step-by-step calibration of watch hands or subdials. The constructor picks a list of
 * steps from a flag, and setting Items makes its first step current. The view reads CurrentItem
 * for the image and instruction text, is notified through ItemChanged when the step changes, and
 * calls one of the Start methods to turn the current part clockwise or counter-clockwise. Each
 * Start method only raises the event matching the current step's type, so the code listening to
 * those events does the actual movement. Two parallel sets of events and Start methods exist, the
 * second with names ending in 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.ViewModels
{
    public class DeviceCalibrationViewModel : BaseViewModel
    {
        private List<Calibration> _Items;
        private Calibration _CurrentItem;

        public event Action ItemChanged;

        /// <summary>
        /// After SetObservableProperty stores the list, the first step becomes current; an empty
        /// list gives a null current step.
        /// </summary>
        public List<Calibration> Items
        {
            get { return _Items; }
            set
            {
                SetObservableProperty(ref _Items, value);
                if (Items != null)
                    CurrentItem = _Items.FirstOrDefault();
                else
                    CurrentItem = null;
            }
        }

        public Calibration CurrentItem
        {
            get { return _CurrentItem; }
            // ItemChanged fires on every assignment, including when the list is replaced and when
            // it is cleared to null.
            set
            {
                SetObservableProperty(ref _CurrentItem, value);
                ItemChanged?.Invoke();
            }
        }

        /// <summary>
        /// When isSMW2 is false there are four steps: hour, minute, left subdial and right subdial.
        /// When it is true there are only hour and minute steps, with their own image names.
        /// </summary>
        public DeviceCalibrationViewModel(bool isSMW2)
        {
            if(!isSMW2)
            {
				Items = new List<Calibration>() {

					new Calibration()
					{
						Type = CalibrationType.Hours,
						ImageName = "HourCalibration",
						CalibrateText = "MOVE THE HOUR TO 6 O’CLOCK"
					},
					new Calibration()
					{
						Type = CalibrationType.Minutes,
						ImageName = "MinuteCalibration",
						CalibrateText = "MOVE THE MINUTE TO 12 O’CLOCK"
					},
					new Calibration()
					{
						Type = CalibrationType.LeftSubdial,
						ImageName = "LeftSubdialCalibration",
						CalibrateText = "MOVE THE POWER TO THE MINIMUM"
					},
					new Calibration()
					{
						Type = CalibrationType.RightSubdial,
						ImageName = "RightSubdialCalibration",
						CalibrateText = "MOVE THE ACTIVITY TO THE MINIMUM"
					}
				};
			}
			else
			{
				Items = new List<Calibration>() {

					new Calibration()
					{
						Type = CalibrationType.Hours,
						ImageName = "HourCalibrationSC2",
						CalibrateText = "MOVE THE HOUR TO 6 O’CLOCK"
					},
					new Calibration()
					{
						Type = CalibrationType.Minutes,
						ImageName = "MinuteCalibrationSC2",
						CalibrateText = "MOVE THE MINUTE TO 12 O’CLOCK"
					}
				};
			}
        }

		public event Action HourCWCalibrationStarted;
		public event Action HourCCWCalibrationStarted;
		public event Action MinuteCWCalibrationStarted;
		public event Action MinuteCCWCalibrationStarted;
		public event Action LeftSubdialCWCalibrationStarted;
		public event Action LeftSubdialCCWCalibrationStarted;
		public event Action RightSubdialCWCalibrationStarted;
		public event Action RightSubdialCCWCalibrationStarted;

		public event Action HourCWCalibrationStarted2;
		public event Action HourCCWCalibrationStarted2;
		public event Action MinuteCWCalibrationStarted2;
		public event Action MinuteCCWCalibrationStarted2;
		public event Action LeftSubdialCWCalibrationStarted2;
		public event Action LeftSubdialCCWCalibrationStarted2;
		public event Action RightSubdialCWCalibrationStarted2;
		public event Action RightSubdialCCWCalibrationStarted2;

		/// <summary>
		/// Requires a non-null CurrentItem, since its Type is read without a check; a type with no
		/// case raises nothing.
		/// </summary>
		public void StartCWCalibration()
        {
            switch (CurrentItem.Type)
            {
                case CalibrationType.Hours: HourCWCalibrationStarted?.Invoke(); break;

                case CalibrationType.Minutes: MinuteCWCalibrationStarted?.Invoke(); break;
                case CalibrationType.LeftSubdial: LeftSubdialCWCalibrationStarted?.Invoke(); break;
                case CalibrationType.RightSubdial: RightSubdialCWCalibrationStarted?.Invoke(); break;

            }
        }
        public void StartCCWCalibration()
        {
            switch (CurrentItem.Type)
            {
                case CalibrationType.Hours: HourCCWCalibrationStarted?.Invoke(); break;
                case CalibrationType.Minutes: MinuteCCWCalibrationStarted?.Invoke(); break;
                case CalibrationType.LeftSubdial: LeftSubdialCCWCalibrationStarted?.Invoke(); break;
                case CalibrationType.RightSubdial: RightSubdialCCWCalibrationStarted?.Invoke(); break;

            }
        }

		/// <summary>
		/// Same dispatch as StartCWCalibration but raises the events ending in 2, so listeners for
		/// one set never see calls made through the other.
		/// </summary>
		public void StartCWCalibration2()
		{
			switch (CurrentItem.Type)
			{
				case CalibrationType.Hours: HourCWCalibrationStarted2?.Invoke(); break;

				case CalibrationType.Minutes: MinuteCWCalibrationStarted2?.Invoke(); break;
				case CalibrationType.LeftSubdial: LeftSubdialCWCalibrationStarted2?.Invoke(); break;
				case CalibrationType.RightSubdial: RightSubdialCWCalibrationStarted2?.Invoke(); break;

			}
		}
		public void StartCCWCalibration2()
		{
			switch (CurrentItem.Type)
			{
				case CalibrationType.Hours: HourCCWCalibrationStarted2?.Invoke(); break;
				case CalibrationType.Minutes: MinuteCCWCalibrationStarted2?.Invoke(); break;
				case CalibrationType.LeftSubdial: LeftSubdialCCWCalibrationStarted2?.Invoke(); break;
				case CalibrationType.RightSubdial: RightSubdialCCWCalibrationStarted2?.Invoke(); break;

			}
		}

	}
}
