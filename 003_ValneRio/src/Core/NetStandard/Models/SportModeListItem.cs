/*
 * Wraps one recorded workout session for display, turning its start and end times and step total
 * into list text. Distance is estimated at 0.75 m per step. It is shown in miles or kilometres
 * according to the registration's distance units, which are read from ContextService on every
 * access. Speed divides that distance by the session's elapsed hours. Route points are fetched
 * from LocationEntryDatabase for the session's time window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.Models
{
	public class SportModeListItem : INotifyPropertyChanged
	{
		public Guid Id;
		public SportModeSessionData SportModeSessionData;
		public DateTime StartDate;
		public DateTime EndDate;
		/// <summary>
		/// Truncates toward zero, so a 90-second session counts as 1 minute and seconds are dropped
		/// from every display built on it.
		/// </summary>
		public int DurationInMinutes { get { return (int)(EndDate - StartDate).TotalMinutes; } }
		public PeriodDataType PeriodDataType;
		public string Title;

		public string Address;

		public SportModeListItem()
		{
			// Each item gets a fresh identifier on construction, so two items built for the same
			// session never share an Id.
			Id = Guid.NewGuid();
		}

		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public string StartDateDisplayText
		{
			get
			{
				// For Day periods only the local time of day is shown; any other period also
				// includes the date.
				if (PeriodDataType == PeriodDataType.Day)
				{
					return StartDate.ToLocalTime().ToString("HH:mm:ss");
				}
				else
				{
					return StartDate.ToLocalTime().ToString("dd MMMM yyyy HH:mm:ss");
				}
			}
		}

		public string DurationInMinutesDisplayText
		{
			get { return GetReadableTimeSpan(new TimeSpan(0, DurationInMinutes, 0)); }
		}


		public long TotalSteps

		{
			// SportModeSessionData must be assigned before any step, distance, heart-rate or speed
			// member is read, or these getters throw NullReferenceException.
			get { return SportModeSessionData.TotalSteps; }
		}

		public double TotalDistanceValue
		{
			get { return (float)(SportModeSessionData.TotalSteps) * HealthDataService.STRIDE_FACTOR; }
		}

		public string TotalDistance
		{
			get
			{
				// Example: 2000 steps give 1500 m, shown as 1.50 km or 0.93 mi; 4000 steps give
				// 3000 m, whose 3.00 becomes 3 once the .00 is stripped.
				float distance = (float)(SportModeSessionData.TotalSteps) * HealthDataService.STRIDE_FACTOR;
				if (ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles)
				{
					return $"{distance / 1609.34f:0.00}".Replace(".00", "");
				}
				else
				{
					return $"{distance / 1000f:0.00}".Replace(".00", "");
				}
			}
		}

		public string DistanceTitle
		{
			get
			{
				if (ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles)
				{
					return "mi";
				}
				else
				{
					return "KM";
				}
			}
		}

		public string MinHeartRate
		{
			get
			{
				// Zero is treated as no reading and shown as a placeholder.
				if (SportModeSessionData.MinHeartRate == 0)
				{
					return "--";
				}
				else
				{
					return SportModeSessionData.MinHeartRate.ToString();
				}
			}
		}

		public string MaxHeartRate
		{
			get
			{
				if (SportModeSessionData.MaxHeartRate == 0)
				{
					return "--";
				}
				else
				{
					return SportModeSessionData.MaxHeartRate.ToString();
				}
			}
		}

		/// <summary>
		/// Peels off whole days, then hours, then minutes, joining only the non-zero parts with
		/// commas. 1500 minutes gives 1 day, 1 hour, and anything under a minute gives an empty
		/// string.
		/// </summary>
		public string GetReadableTimeSpan(TimeSpan value)
		{
			string result = "";
			int days = (int)value.TotalDays;
			if (days >= 1)
			{
				result = days.ToString() + " day" + (days > 1 ? "s" : string.Empty);
				value = value.Add(TimeSpan.FromDays(-1 * Math.Floor(value.TotalDays)));
			}

			int hours = (int)value.TotalHours;
			if (hours >= 1)
			{
				if (days >= 1) result += ", ";
				result += hours.ToString() + " hour" + (hours > 1 ? "s" : string.Empty);
				value = value.Add(TimeSpan.FromHours(-1 * Math.Floor(value.TotalHours)));
			}

			int minutes = (int)value.TotalMinutes;
			if (minutes >= 1)
			{
				if (days >= 1 || hours >= 1) result += ", ";
				result += minutes.ToString() + " minute" + (minutes > 1 ? "s" : string.Empty);
			}
			return result;
		}

		public float SpeedValue
		{
			get
			{
				float passedHours = (float)(EndDate - StartDate).TotalHours;
				float distance = (float)(SportModeSessionData.TotalSteps) * HealthDataService.STRIDE_FACTOR;

				if (ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles)
				{
					distance = distance / 1609.34f;
				}
				else
				{
					distance = distance / 1000f;
				}


				// If StartDate equals EndDate, passedHours is zero and the speed is reported as zero.
				if (passedHours == 0)
				{
					return 0f;
				}
				return distance / passedHours;
			}
		}

		public string SpeedUnitsDisplayText
		{
			get {
				if (ContextService.Instance.Registration.DistanceUnits == DistanceUnits.Miles)
				{
					return "mph";
				}
				else
				{
					return "km/h";
				}
			}
		}

		public async Task<List<LocationEntry>> GetLocationEntriesAsync()
		{
			// Both bounds go through ToUniversalTime before the query; that call treats an
			// Unspecified kind as local time.
			return await LocationEntryDatabase.Instance.GetLocationEntriesAsync(this.StartDate.ToUniversalTime(), this.EndDate.ToUniversalTime());
		}
	}
}
