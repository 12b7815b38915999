/*
 * Holds one health reading for display: its type, a raw source object, a time span and a numeric
 * value. It turns these into text: a value with a unit or a sleep or sport label, a local start
 * time, and a duration or sport state. DisplayValue and DurationInMinutesDisplayText cast
 * SourceData to SleepModeData or SportModeData according to HealthType, so the stored object must
 * match the type. DurationInMinutesDisplayText passes DurationInMinutes through
 * GetReadableTimeSpan to build text such as "(1 hour, 5 minutes)".
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class DataListItem
    {
        public HealthType HealthType;
        /// <summary>
        /// Must be a SleepModeData when HealthType is Sleep and a SportModeData when it is Sport.
        /// It is not read for other types.
        /// </summary>
        public object SourceData;
        public DateTime StartDate;
        public DateTime EndDate;
        public double Value;

        public string DisplayValue
        {
            get
            {
                // The default number format of Value starts the text. Any HealthType without a
                // case below shows only this number.
                var value = Value.ToString();

                switch (HealthType)
                {
                    case HealthType.Distance:
                        value += "m";
                        break;
                    case HealthType.Steps:
                        // Only values above 1 get the plural, so 0 reads "0 step" and 1 reads "1
                        // step".
                        if (Value > 1)
                            value += " steps";
                        else
                            value += " step";
                        break;
                    case HealthType.Heartrate:
                        value += "bpm";
                        break;
                    case HealthType.Energy:
                        value += "cal";
                        break;
                    case HealthType.Sleep:
                        var item = (SleepModeData)SourceData;
                        // A SleepModeState without a case here leaves the numeric text in place.
                        switch (item.SleepModeState)
                        {
                            case SleepModeState.Awake:
                                value = "Awake";
                                break;
                            case SleepModeState.LightSleep:
                                value = "Light sleep";
                                break;
                            case SleepModeState.DeepSleep:
                                value = "Deep sleep";
                                break;
                            case SleepModeState.Alive:
                                value = "Alive";
                                break;
                        }
                        break;
                    case HealthType.Sport:
                        var sportItem = (SportModeData)SourceData;
                        // Sport readings ignore Value and show the source's heart rate and step
                        // count, e.g. "72bpm, 1200 steps".
                        value = $"{sportItem.HeartRate}bpm, {sportItem.StepCount} steps";
                        break;
                }

                return value;
            }
        }

        public int DurationInMinutes
        {
            get
            {
                // Spans under one minute report 1 minute so that a duration is always shown.
                if ((EndDate - StartDate).TotalMinutes < 1)
                    return 1;
                // The cast drops partial minutes, so 2 minutes 50 seconds gives 2. A span that is
                // negative or shorter than a minute returns 1 through the check above, so the
                // result is always at least 1.
                return (int)(EndDate - StartDate).TotalMinutes;
            }
        }

        public string StartDateDisplayText
        {
            get
            {
                // A StartDate of Kind Utc or Unspecified is treated as UTC and shifted to the
                // device's time zone. The 24-hour format then gives text such as "07:05".
                return StartDate.ToLocalTime().ToString("HH:mm");
            }
        }

        public string DurationInMinutesDisplayText
        {
            get
            {
                if (HealthType == HealthType.Sport)
                {
                    var sportModeData = ((SportModeData)SourceData);

                    // Sport items with one of these four states show the state name instead of a
                    // duration. Any other state falls through to the duration text.
                    switch (sportModeData.SportModeState)
                    {
                        case SportModeState.Realtime:
                            return "Realtime";
                        case SportModeState.SportModeStart:
                            return "Start";
                        case SportModeState.SportModeRunning:
                            return "Running";
                        case SportModeState.SportModeEnd:
                            return "End";
                    }
                }

                // DurationInMinutes is never below 1, so the brackets always contain at least "1
                // minute".
                return "(" + GetReadableTimeSpan(TimeSpan.FromMinutes(DurationInMinutes)) + ")";
            }
        }

        /// <summary>
        /// Builds text from whole days, hours and minutes, subtracting each counted unit before
        /// reading the next. Seconds are dropped, and a span under one minute gives an empty
        /// string. For example, 1565 minutes gives "1 day, 2 hours, 5 minutes", and 60 minutes
        /// gives "1 hour".
        /// </summary>
        public string GetReadableTimeSpan(TimeSpan value)
        {
            string retVal = "";

            var days = (int)value.TotalDays;
            if (days >= 1)
            {
                retVal = days.ToString() + " day" + ((days > 1) ? "s" : string.Empty);
                // Removing the whole days leaves only the remainder, so TotalHours below counts
                // hours under 24.
                value = value.Add(TimeSpan.FromDays(-1 * days));
            }

            var hours = (int)value.TotalHours;
            if (hours >= 1)
            {
                if (days >= 1)
                    retVal += ", ";

                retVal += hours.ToString() + " hour" + ((hours > 1) ? "s" : string.Empty);
                value = value.Add(TimeSpan.FromHours(-1 * hours));
            }

            var minutes = (int)value.TotalMinutes;
            if (minutes >= 1)
            {
                // A comma separates minutes from any preceding day or hour part.
                if (days >= 1 || hours >= 1)
                    retVal += ", ";

                retVal += minutes.ToString() + " minute" + ((minutes > 1) ? "s" : string.Empty);
            }

            return retVal;
        }
    }
}
