using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.ViewModels
{
    /// <summary>
    /// Figures for the dashboard, the detail screens and the sport-mode list, all read from
    /// HealthDataService for one period at a time (a day, a week from Monday, a month or a year).
    /// A new view model shows today.
    /// </summary>
    public class NativeDashboardViewModel : BaseViewModel
    {
        /// <summary>
        /// Grams of CO2 a car gives off per kilometre; walking the distance instead saves them.
        /// </summary>
        private const double CO2_GRAMS_PER_KM = 120.0;

        private const HealthDataSource SOURCE = HealthDataSource.Rensavel;

        private PeriodDataType _CurrentPeriodDataType = PeriodDataType.Day;

        public event Action PeriodChanged;

        public NativeDashboardViewModel()
        {
            SetPeriod(DateTime.Today);
            Reload();
        }

        /// <summary>
        /// Changing the type keeps the period that holds the current start date.
        /// </summary>
        public PeriodDataType CurrentPeriodDataType
        {
            get { return _CurrentPeriodDataType; }
            set
            {
                _CurrentPeriodDataType = value == PeriodDataType.NotSet ? PeriodDataType.Day : value;
                SetPeriodDate(CurrentPeriodDateFrom);
            }
        }

        public DateTime CurrentPeriodDateFrom { get; private set; }
        public DateTime CurrentPeriodDateTo { get; private set; }

        public DashboardPeriodData DashboardPeriodData { get; private set; } = new DashboardPeriodData();

        /// <summary>
        /// Steps of the period as a whole percentage of the daily goal times the days in it.
        /// </summary>
        public int TotalGoalProgress { get; private set; }

        /// <summary>
        /// -1 until the watch has reported its battery.
        /// </summary>
        public int BatteryLevel { get; set; } = -1;

        /// <summary>
        /// Today's step counter as the watch shows it.
        /// </summary>
        public int DailySteps { get; set; }

        public SportModeListItem LastSportSession { get; private set; }

        public string LastSportModeSessionDistanceText
        {
            get { return LastSportSession?.TotalDistance ?? "0"; }
        }

        public string LastSportModeSessionDateText
        {
            get { return LastSportSession?.StartDate.ToString("dd.MM.yyyy HH:mm"); }
        }

        public string PeriodDateFormat
        {
            get
            {
                switch (CurrentPeriodDataType)
                {
                    case PeriodDataType.Month:
                        return "MMMM yyyy";
                    case PeriodDataType.Year:
                        return "yyyy";
                    default:
                        return "dd.MM.yyyy";
                }
            }
        }

        /// <summary>
        /// Moves to the period holding date, recomputes its figures and tells the listeners.
        /// </summary>
        public void SetPeriodDate(DateTime date)
        {
            SetPeriod(date);
            Reload();
            PeriodChanged?.Invoke();
        }

        public DateTime GetPreviousPeriodDate()
        {
            return Shift(CurrentPeriodDateFrom, -1);
        }

        /// <summary>
        /// Gives back CurrentPeriodDateFrom when the next period would start after today.
        /// </summary>
        public DateTime GetNextPeriodDate()
        {
            var next = Shift(CurrentPeriodDateFrom, 1);
            return next > DateTime.Today ? CurrentPeriodDateFrom : next;
        }

        /// <summary>
        /// Compares the period with the one before it: steps, distance in metres, heart rate.
        /// </summary>
        public void Reload()
        {
            var health = HealthDataService.Instance;
            var previousFrom = Shift(CurrentPeriodDateFrom, -1);
            var previousTo = CurrentPeriodDateFrom.AddDays(-1);
            var data = new DashboardPeriodData();

            data.CurrentPeriodData.Steps = (int)health.GetStepsSum(CurrentPeriodDataType, CurrentPeriodDateFrom, EndOfDay(CurrentPeriodDateTo), SOURCE);
            data.CurrentPeriodData.Distance = health.GetDistanceSum(CurrentPeriodDataType, CurrentPeriodDateFrom, EndOfDay(CurrentPeriodDateTo), SOURCE);
            data.NextToLastPeriodData.Steps = (int)health.GetStepsSum(CurrentPeriodDataType, previousFrom, EndOfDay(previousTo), SOURCE);
            data.NextToLastPeriodData.Distance = health.GetDistanceSum(CurrentPeriodDataType, previousFrom, EndOfDay(previousTo), SOURCE);

            // Boxed ints: the screens show them as text and unbox them as int.
            data.CurrentPeriodData.AverateHeartRate = (int)health.GetHeartRateAverage(CurrentPeriodDateFrom, CurrentPeriodDateTo, SOURCE);
            data.CurrentPeriodData.MinHeartRate = (int)health.GetHeartRateMin(CurrentPeriodDateFrom, CurrentPeriodDateTo, SOURCE);
            data.CurrentPeriodData.MaxHeartRate = (int)health.GetHeartRateMax(CurrentPeriodDateFrom, CurrentPeriodDateTo, SOURCE);
            data.NextToLastPeriodData.AverateHeartRate = (int)health.GetHeartRateAverage(previousFrom, previousTo, SOURCE);
            data.NextToLastPeriodData.MinHeartRate = (int)health.GetHeartRateMin(previousFrom, previousTo, SOURCE);
            data.NextToLastPeriodData.MaxHeartRate = (int)health.GetHeartRateMax(previousFrom, previousTo, SOURCE);

            var lastHeartRate = health.GetLastHeartRate(SOURCE);
            if (lastHeartRate != null)
            {
                data.LastHeartRate = ((int)lastHeartRate.Rate).ToString();
                data.LastHeartRateDate = lastHeartRate.StartDate.ToLocalTime().ToString("dd.MM.yyyy HH:mm");
            }

            DashboardPeriodData = data;

            float stepsGoal = ContextService.Instance.Registration?.StepsGoal ?? 10000;
            var days = (CurrentPeriodDateTo - CurrentPeriodDateFrom).Days + 1;
            TotalGoalProgress = stepsGoal <= 0 ? 0 : (int)(data.CurrentPeriodData.Steps / (stepsGoal * days) * 100);
        }

        /// <summary>
        /// The days of the week holding date, from Monday up to date itself.
        /// </summary>
        public IEnumerable<DateTime> UpTo(DateTime date)
        {
            var first = WeekStart(date);
            var dates = new List<DateTime>();
            for (var day = first; day <= date.Date; day = day.AddDays(1))
            {
                dates.Add(day);
            }
            return dates;
        }

        /// <summary>
        /// The steps of the days from dateFrom to dateTo, both included; a whole month (dateTo the
        /// next month's 1st) ends before dateTo.
        /// </summary>
        public float GetStepsSum(DateTime dateFrom, DateTime dateTo)
        {
            var end = dateTo == dateFrom.AddMonths(1) ? dateTo.AddTicks(-1) : EndOfDay(dateTo);
            return (float)HealthDataService.Instance.GetStepsSum(RangeType(dateFrom, dateTo), dateFrom.Date, end, SOURCE);
        }

        /// <summary>
        /// The watch's daily totals of the days from dateFrom to dateTo.
        /// </summary>
        public double GetDailyStepsSum(DateTime dateFrom, DateTime dateTo)
        {
            return HealthDataService.Instance.GetDailyStepsSum(RangeType(dateFrom, dateTo), dateFrom.Date, dateTo.Date, SOURCE);
        }

        public IEnumerable<ChartData> GetStepsChartData(DateTime dateFrom, DateTime dateTo)
        {
            return HealthDataService.Instance.GetStepsGroupedByDate(CurrentPeriodDataType, dateFrom, dateTo, SOURCE);
        }

        public IEnumerable<HeartRateChartData> GetHeartRateChartData(DateTime dateFrom, DateTime dateTo)
        {
            return HealthDataService.Instance.GetHeartRateGroupedByDate(CurrentPeriodDataType, dateFrom, dateTo, SOURCE);
        }

        /// <summary>
        /// Every stored session, the newest first; type only sets how the items show their dates.
        /// </summary>
        public IEnumerable<SportModeListItem> GetSportModeSessions(HealthDataSource source, PeriodDataType periodDataType)
        {
            return HealthDataService.Instance.GetSportModeSessionData(DateTime.MinValue, DateTime.MaxValue, source, periodDataType)
                .OrderByDescending(i => i.StartDate)
                .ToList();
        }

        /// <summary>
        /// This week's sessions (from Monday) summed up, or null when there is none this week.
        /// </summary>
        public SportModeWeekItem GetSportModeWeekData(List<SportModeListItem> items)
        {
            var weekStart = WeekStart(DateTime.Today);
            var week = items?.Where(i => i.StartDate.Date >= weekStart).ToList();
            if (week == null || week.Count == 0)
            {
                return null;
            }

            return new SportModeWeekItem
            {
                Duration = TimeSpan.FromMinutes(week.Sum(i => Math.Max(0, i.DurationInMinutes))),
                TotalSteps = week.Sum(i => i.TotalSteps),
            };
        }

        /// <summary>
        /// Deletes the session's records and rebuilds the sessions, so the list no longer shows it.
        /// </summary>
        public bool DeleteSportItem(SportModeListItem item)
        {
            if (item?.SportModeSessionData == null)
            {
                return false;
            }

            try
            {
                HealthDataService.Instance.DeleteSportItem(item);
                ReloadSportModeSessions();
                return true;
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite(ex.ToString());
                return false;
            }
        }

        public void ReloadSportModeSessions()
        {
            HealthDataService.Instance.ReloadSportModeSessions(HealthDataService.Instance.SportModes);
            LastSportSession = GetSportModeSessions(SOURCE, PeriodDataType.Day).FirstOrDefault();
        }

        public SleepModeListItem GetLastSleepModeSession()
        {
            return HealthDataService.Instance.GetSleepModeSessionData(DateTime.MinValue, DateTime.MaxValue, SOURCE)
                .OrderByDescending(i => i.StartDate)
                .FirstOrDefault();
        }

        /// <summary>
        /// The time of the last sync the dashboard stored, or DateTime.MinValue before the first.
        /// </summary>
        public async Task<DateTime> GetLastSyncDateAsync()
        {
            var storage = SecureDataStorageService.Instance.DataStorageFactory;
            if (storage == null)
            {
                return DateTime.MinValue;
            }

            var text = await storage.LoadAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastUsedSyncDateUTC.ToString(), SecureDataStorageRegistrationKeys.LastUsedSyncDateUTC.ToString());
            if (string.IsNullOrEmpty(text))
            {
                text = await storage.LoadAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastSyncDateUTC.ToString(), SecureDataStorageRegistrationKeys.LastSyncDateUTC.ToString());
            }

            // Written with the phone's own time separator, so both that and the invariant one are
            // accepted.
            if (!string.IsNullOrEmpty(text) &&
                (DateTime.TryParseExact(text, "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ||
                 DateTime.TryParseExact(text, "dd.MM.yyyy HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out date)))
            {
                return date;
            }

            return DateTime.MinValue;
        }

        public async Task<string> GetLastSyncDateTitleAsync()
        {
            var date = await GetLastSyncDateAsync();
            if (date == DateTime.MinValue)
            {
                return LocalizationService.Instance.GetLocalizedString("dashboard_not_synced");
            }

            return $"{LocalizationService.Instance.GetLocalizedString("dashboard_last_sync")} {date:dd.MM.yyyy HH:mm}";
        }

        /// <summary>
        /// The CO2 in grams saved by walking every stored distance instead of driving it. The sum
        /// runs in the background and the result comes back through completed.
        /// </summary>
        public void GetCO2(Action<double> completed)
        {
            Task.Run(() =>
            {
                try
                {
                    var metres = HealthDataService.Instance.GetDistanceSum(PeriodDataType.Year, DateTime.MinValue, DateTime.MaxValue, SOURCE);
                    completed?.Invoke(metres / 1000.0 * CO2_GRAMS_PER_KM);
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
            });
        }

        private void SetPeriod(DateTime date)
        {
            date = date.Date;
            switch (CurrentPeriodDataType)
            {
                case PeriodDataType.Week:
                    CurrentPeriodDateFrom = WeekStart(date);
                    CurrentPeriodDateTo = CurrentPeriodDateFrom.AddDays(6);
                    break;
                case PeriodDataType.Month:
                    CurrentPeriodDateFrom = new DateTime(date.Year, date.Month, 1);
                    CurrentPeriodDateTo = CurrentPeriodDateFrom.AddMonths(1).AddDays(-1);
                    break;
                case PeriodDataType.Year:
                    CurrentPeriodDateFrom = new DateTime(date.Year, 1, 1);
                    CurrentPeriodDateTo = new DateTime(date.Year, 12, 31);
                    break;
                default:
                    CurrentPeriodDateFrom = date;
                    CurrentPeriodDateTo = date;
                    break;
            }
        }

        private DateTime Shift(DateTime date, int periods)
        {
            switch (CurrentPeriodDataType)
            {
                case PeriodDataType.Week:
                    return date.AddDays(7 * periods);
                case PeriodDataType.Month:
                    return date.AddMonths(periods);
                case PeriodDataType.Year:
                    return date.AddYears(periods);
                default:
                    return date.AddDays(periods);
            }
        }

        private static DateTime WeekStart(DateTime date)
        {
            var daysSinceMonday = ((int)date.DayOfWeek + 6) % 7;
            return date.Date.AddDays(-daysSinceMonday);
        }

        private static DateTime EndOfDay(DateTime date)
        {
            return date.Date.AddDays(1).AddTicks(-1);
        }

        /// <summary>
        /// A single day takes that day's total; a longer range adds the days up.
        /// </summary>
        private static PeriodDataType RangeType(DateTime dateFrom, DateTime dateTo)
        {
            return dateFrom.Date == dateTo.Date ? PeriodDataType.Day : PeriodDataType.Week;
        }
    }
}
