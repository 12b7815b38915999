/*
 * Wraps one recorded sleep session for display, with light and deep sleep minutes set by the
 * caller and turned into readable durations. Total sleep is the sum of the two phases and is kept
 * separate from the wall-clock span between StartDate and EndDate. The date and time-range text
 * come from SleepModeSessionData, so it must be set before those are read.
 */
using System;
using System.ComponentModel;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.Models
{
	public class SleepModeListItem : INotifyPropertyChanged
	{
		public SleepModeSessionData SleepModeSessionData;
		public DateTime StartDate;
		public DateTime EndDate;
		public int LightSleepInMinutes;
		public int DeepSleepInMinutes;

		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public string LightSleepDisplayText
		{
			get
			{
				return GetReadableTimeSpan(new TimeSpan(0, LightSleepInMinutes, 0));
			}
		}

		public string DeepSleepDisplayText
		{
			get
			{
				return GetReadableTimeSpan(new TimeSpan(0, DeepSleepInMinutes, 0));
			}
		}

		public int SleepDurationInMinutes
		{
			// Counts only the two phase totals, so it need not equal SessionDurationInMinutes.
			get { return LightSleepInMinutes + DeepSleepInMinutes; }
		}

		public int SessionDurationInMinutes
		{
			get { return (int)(EndDate - StartDate).TotalMinutes; }
		}

		public string StartDateDisplayText
		{
			get
			{
				// The dd. custom format prints the day of month with a trailing dot, for example
				// 07.
				return SleepModeSessionData.StartDate.ToString("dd.");
			}
		}

		public string StartTimeDisplayText
		{
			get
			{
				// H drops the leading zero on hours, giving text such as 23:15 - 6:40.
				return string.Format("{0:H:mm} - {1:H:mm}", SleepModeSessionData.StartDate, SleepModeSessionData.EndDate);
			}
		}

		public string DurationInMinutesDisplayText
		{
			get { return "(" + GetReadableTimeSpan(new TimeSpan(0, SleepDurationInMinutes, 0)) + ")"; }
		}

		public string DurationInMinutesShortDisplayText
		{
			get
			{
				if (SleepDurationInMinutes == 0)
				{
					return "--:--";
				}
				else
				{
					var ts = new TimeSpan(0, SleepDurationInMinutes, 0);
					// The duration is placed on a DateTime only so it can be formatted. Just
					// hour-of-day and minutes print, so 1500 minutes shows 1:00.
					var dt = new DateTime(ts.Ticks);
					return dt.ToString("H:mm");
				}
			}
		}

		/// <summary>
		/// Same day, hour and minute breakdown as the workout item: 90 minutes gives 1 hour, 30
		/// minutes. Zero gives an empty string, which DurationInMinutesDisplayText wraps as ().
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
	}
}
