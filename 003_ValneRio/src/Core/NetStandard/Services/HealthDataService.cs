/*
 * Holds one shared set of health records (steps, daily steps, distance, heart rate, sport and
 * sleep samples) in public arrays, and answers totals, averages, chart buckets and list rows from
 * them. New records arrive in batches: BeginReloadData empties the pending lists, the Add methods
 * fill them, and EndReloadData appends them to the arrays and writes every category as JSON to
 * per-user storage. LoadDataFromStorage and LoadSleepDataFromStorage read the arrays back. Loading
 * sport or sleep samples also rebuilds the derived session arrays. Most query methods only read
 * the arrays, filter by data source and date, and return 0, null or an empty sequence when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Services;

namespace ValneRio.Core.NetStandard.Services
{
    /// <summary>
    /// Instances come only through Instance, because the constructor below is private, so every
    /// caller shares these arrays and pending lists.
    /// </summary>
    public class HealthDataService
    {
        private HealthDataService()
        {
        }

        #region PROPERTIES

        public bool Native;

        #region Constants

        /// <summary>
        /// Energy per step, used by GetEnergyListData. Example: 2000 steps give 2000 × 0.045 = 90.
        /// </summary>
        public const float ENERGY_MULTIPLIER = 0.045f;

        /// <summary>
        /// Factor applied to step results when no distance record matches. Example: 8000 steps give
        /// 6000 as the distance value.
        /// </summary>
        public const float STRIDE_FACTOR = 0.75f;

        /// <summary>
        /// The public arrays are reassigned as a whole, never written element by element, by
        /// EndReloadData, the load methods and LoadDataFromExport. A caller that holds an older
        /// array keeps reading that snapshot.
        /// </summary>
        public DistanceData[] Distances = new DistanceData[0];

        public HeartRateData[] HeartRates = new HeartRateData[0];

        public SportModeData[] SportModes = new SportModeData[0];

        public SleepModeData[] SleepModes = new SleepModeData[0];

        /// <summary>
        /// Derived from SportModes by ReloadSportModeSessions. SaveDataToStorage does not write it.
        /// </summary>
        public SportModeSessionData[] SportModeSessions = new SportModeSessionData[0];

        /// <summary>
        /// Derived from SleepModes by ReloadSleepModeSessions and not saved on its own.
        /// </summary>
        public SleepModeSessionData[] SleepModeSessions = new SleepModeSessionData[0];

        public StepData[] Steps = new StepData[0];

        /// <summary>
        /// Daily step totals, kept apart from Steps. GetStepsAverage and GetStepsSum fall back to
        /// them when no Steps record matches, and GetDailyStepsSum reads only these.
        /// </summary>
        public StepData[] DailySteps = new StepData[0];


        /// <summary>
        /// Set by LoadDataFromExport and cleared by LoadDataFromStorage. EndReloadData reads it to
        /// decide whether to reload from storage before merging.
        /// </summary>
        public bool DataImported;

        /// <summary>
        /// The instance is created once, by type initialization of NestedSingleton, no later than
        /// the first read of this property.
        /// </summary>
        public static HealthDataService Instance => NestedSingleton.singleton;

        /// <summary>
        /// Pending records added between BeginReloadData and EndReloadData. No query sees them
        /// until EndReloadData merges them into the public arrays.
        /// </summary>
        List<DistanceData> _DistanceList = new List<DistanceData>();

        List<HeartRateData> _HeartRateList = new List<HeartRateData>();

        List<StepData> _StepList = new List<StepData>();

        List<StepData> _DailyStepList = new List<StepData>();

        List<SportModeData> _SportModeList = new List<SportModeData>();

        List<SleepModeData> _SleepModeList = new List<SleepModeData>();

        #endregion

        private class NestedSingleton
        {
            internal static readonly HealthDataService singleton = new HealthDataService();
        }

        public enum DataStorageHealtApiKeys
        {
            StepData,
            HeartRateData,
            DistanceData,
            DailyStepData,
            SportModes,
            SleepModes
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Resets both the public arrays, including the two session arrays, and the pending lists.
        /// Storage is not touched, so LoadDataFromStorage brings the saved records back.
        /// </summary>
        internal void Clear()
        {
            Distances = new DistanceData[0];

            Steps = new StepData[0];

            HeartRates = new HeartRateData[0];

            DailySteps = new StepData[0];

            SportModes = new SportModeData[0];

            SleepModes = new SleepModeData[0];

            SportModeSessions = new SportModeSessionData[0];

            SleepModeSessions = new SleepModeSessionData[0];

            _DistanceList.Clear();

            _HeartRateList.Clear();

            _StepList.Clear();

            _DailyStepList.Clear();

            _SportModeList.Clear();

            _SleepModeList.Clear();
        }

        /// <summary>
        /// Starts a batch by dropping pending records only. The public arrays stay as they are, so
        /// the coming batch is appended after them.
        /// </summary>
        public void BeginReloadData()
        {
            _DistanceList.Clear();

            _HeartRateList.Clear();

            _StepList.Clear();

            _DailyStepList.Clear();

            _SportModeList.Clear();

            _SleepModeList.Clear();
        }

        /// <summary>
        /// Starts a daily-step-only batch. It must run before each new batch, because
        /// EndReloadDataDailySteps leaves the pending list filled.
        /// </summary>
        public void BeginReloadDataDailySteps()
        {
            _DailyStepList.Clear();
        }

        /// <summary>
        /// Guards EndReloadData: a call made while it is still running returns at once and merges
        /// nothing.
        /// </summary>
        bool reloading;

        /// <summary>
        /// Appends each pending list after its array, so existing records come first and pending
        /// ones keep their add order. It then saves all six categories and empties the pending
        /// lists. There is no duplicate check: a record added twice, or already stored, appears
        /// twice. Example: 3 stored step records plus 2 pending give an array of 5.
        /// </summary>
        public void EndReloadData()
        {
            if (reloading)
                return;
            reloading = true;
            try
            {
                // When imported data is flagged, the arrays are first replaced from storage, which
                // also clears DataImported, and the merge builds on the stored records.
                if (DataImported)
                    LoadDataFromStorage();

                // Both branches give the same order, array first and pending records after it. The
                // else branch only skips the copy when the array is empty.
                if (Distances.Any())
                {
                    var distList = new List<DistanceData>();

                    distList.AddRange(Distances);
                    distList.AddRange(_DistanceList);
                    Distances = distList.ToArray();
                }
                else
                    Distances = _DistanceList.ToArray();

                if (HeartRates.Any())
                {
                    var HRList = new List<HeartRateData>();

                    HRList.AddRange(HeartRates);
                    HRList.AddRange(_HeartRateList);
                    HeartRates = HRList.ToArray();
                }
                else
                    HeartRates = _HeartRateList.ToArray();

                if (Steps.Any())
                {
                    var stepList = new List<StepData>();

                    stepList.AddRange(Steps);
                    stepList.AddRange(_StepList);
                    Steps = stepList.ToArray();
                }
                else
                    Steps = _StepList.ToArray();

                if (DailySteps.Any())
                {
                    var stepList = new List<StepData>();

                    stepList.AddRange(DailySteps);
                    stepList.AddRange(_DailyStepList);
                    DailySteps = stepList.ToArray();
                }
                else
                    DailySteps = _DailyStepList.ToArray();

                if (SportModes.Any())
                {
                    var smeList = new List<SportModeData>();

                    smeList.AddRange(SportModes);
                    smeList.AddRange(_SportModeList);
                    SportModes = smeList.ToArray();
                }
                else
                    SportModes = _SportModeList.ToArray();

                if (SleepModes.Any())
                {
                    var smeList = new List<SleepModeData>();

                    smeList.AddRange(SleepModes);
                    smeList.AddRange(_SleepModeList);
                    SleepModes = smeList.ToArray();
                }
                else
                    SleepModes = _SleepModeList.ToArray();

                // An exception here or earlier skips the clearing below, so the pending lists keep
                // their records.
                SaveDataToStorage();

                _DistanceList.Clear();

                _HeartRateList.Clear();

                _StepList.Clear();

                _DailyStepList.Clear();

                _SportModeList.Clear();

                _SleepModeList.Clear();
            }
            catch (Exception exc)
            {
                // Errors are logged and swallowed, so the caller gets no sign that the merge or
                // save failed.
                LogService.Instance.LogWrite(exc.ToString());
            }
            finally
            {
                // Reset in finally so that a failure does not block every later call.
                reloading = false;
            }
        }

        /// <summary>
        /// The same merge as EndReloadData, but for daily steps alone: no reentry guard, no reload
        /// from storage and no try/catch. It saves only the daily-step key and leaves
        /// _DailyStepList filled, so calling it twice appends the same records twice.
        /// </summary>
        public void EndReloadDataDailySteps()
        {
            if (DailySteps.Any())
            {
                var stepList = new List<StepData>();

                stepList.AddRange(DailySteps);
                stepList.AddRange(_DailyStepList);
                DailySteps = stepList.ToArray();
            }
            else
                DailySteps = _DailyStepList.ToArray();

            SaveDataToStorageDailySteps();
        }

        /// <summary>
        /// The Add methods only queue a record. Nothing is checked or saved until EndReloadData.
        /// </summary>
        public void AddDistance(DistanceData data)
        {
            _DistanceList.Add(data);

        }

        public void AddHeartRate(HeartRateData data)
        {
            _HeartRateList.Add(data);
        }

        public void AddStep(StepData data)
        {
            _StepList.Add(data);
        }

        public void AddDailyStep(StepData data)
        {
            _DailyStepList.Add(data);
        }

        public void AddSportMode(SportModeData data)
        {
            _SportModeList.Add(data);
        }

        public void AddSleepMode(SleepModeData data)
        {
            _SleepModeList.Add(data);
        }

        public void DownloadFromCloud(Action completed = null)
        {
            // The file name combines the user and device ids. The callback fires once the file has
            // been read, or the download has failed (the file name is then null).
            DataStorageService.Instance.CloudStorageService.ReadFile($"{DataStorageType.HealthData}-{ContextService.Instance.UserId}-{SecureDataStorageService.Instance.DeviceId}.data",
                $"{DataStorageType.HealthData}{ContextService.Instance.UserId}.txt", async (fileName, data) =>
            {
                // The callback reads the last-sync JSON from local health-data storage for the
                // current user. If none is stored, nothing is written to secure storage.
                var syncInfo = DataStorageService.Instance.DataStorageFactory.Load(DataStorageType.HealthData, ContextService.Instance.UserId, DataStorageHealthDataKeys.LastSync.ToString());

                // The sync date is stored as local "dd.MM.yyyy HH:mm" text in the invariant
                // culture, as the step total sync parses it back.
                if (!string.IsNullOrEmpty(syncInfo))
                {
                    var syncData = JsonConvert.DeserializeObject<LastSyncData>(syncInfo);

                    await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Device, SecureDataStorageRegistrationKeys.LastSyncDate.ToString(),
                        SecureDataStorageRegistrationKeys.LastSyncDate.ToString(), syncData.LastSyncDateUTC.ToLocalTime().ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));
                    // The step count is stored as its default text form, next to the sync date, in
                    // device secure storage.
                    await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Device, SecureDataStorageRegistrationKeys.LastSyncValue.ToString(),
                        SecureDataStorageRegistrationKeys.LastSyncValue.ToString(), syncData.LastSyncSteps.ToString());
                }

                // Runs after both awaited saves, or at once when no sync record exists.
                completed?.Invoke();
            });
        }

        /// <summary>
        /// For Day it returns the rounded sum of the matching Steps records, and for other periods
        /// their per-record average. When none match it uses DailySteps: entries are deduplicated
        /// by exact StartDate, keeping the first, and sorted newest first, and Day returns the
        /// newest entry. Example: records of 300 and 450 steps give 750 for Day and 375 for Week.
        /// </summary>
        internal double GetStepsAverage(PeriodDataType type, DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            // The bounds are compared with full local timestamps. Because the Date part always has
            // hour 0, a record starting in UTC hour 0 is kept only when it has at most 7500 steps.
            var responseStep = Steps
                .Where(s => s.DataSource == source && s.StartDate.ToLocalTime() >= dateFrom && s.StartDate.ToLocalTime() <= dateTo && (s.StartDate.ToUniversalTime().Hour != 0 || (s.StartDate.Date.Hour == 0 && s.Steps <= 7500)));

            if (responseStep.Any())
            {
                switch (type)
                {
                    case PeriodDataType.Day:
                        return Math.Round(responseStep.Sum(arg => arg.Steps), 0);
                    default:
                        return Math.Round(responseStep.Average(arg => arg.Steps), 0);
                }

            }

            // This fallback compares local calendar days only, so a daily entry counts when its
            // local day falls between the days of the two bounds.
            var responseDaily = DailySteps
                .Where(s => s.DataSource == source && s.StartDate.ToLocalTime().Date >= dateFrom.Date && s.StartDate.ToLocalTime().Date <= dateTo.Date)
                .GroupBy(s => s.StartDate)
                .Select(x => x.First())
                .OrderByDescending(r => r.StartDate);

            if (responseDaily.Any())
            {
                switch (type)
                {
                    case PeriodDataType.Day:
                        return responseDaily.First().Steps;
                    default:
                        return Math.Round(responseDaily.Average(arg => arg.Steps), 0);
                }
            }

            return 0;
        }

        /// <summary>
        /// Reads only DailySteps, deduplicated by local StartDate and sorted newest first. Day
        /// returns the newest entry's value and other periods the sum. Example: entries of 6000 and
        /// 8000 on two days give 14000 for Week and 8000, the later day, for Day.
        /// </summary>
        internal double GetDailyStepsSum(PeriodDataType type, DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            var responseDaily = DailySteps
                .Where(s => s.DataSource == source && s.StartDate.ToLocalTime().Date >= dateFrom.Date && s.StartDate.ToLocalTime().Date <= dateTo.Date)
                .GroupBy(s => s.StartDate.ToLocalTime())
                .Select(x => x.First())
                .OrderByDescending(r => r.StartDate.ToLocalTime());

            if (responseDaily.Any())
            {
                switch (type)
                {
                    case PeriodDataType.Day:
                        return responseDaily.First().Steps;
                    default:
                        return Math.Round(responseDaily.Sum(arg => arg.Steps), 0);
                }
            }

            return 0;
        }

        /// <summary>
        /// Unlike GetStepsAverage, every period returns the sum of the matching Steps records. The
        /// DailySteps fallback compares the stored StartDate days, not local ones.
        /// </summary>
        internal double GetStepsSum(PeriodDataType type, DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            // Each record's local date, at midnight, is compared with dateFrom and dateTo as
            // passed, time of day included. The same 7500-step limit applies to records in UTC
            // hour 0.
            var responseStep = Steps
                .Where(s => s.DataSource == source 
                && s.StartDate.ToLocalTime().Date >= dateFrom 
                && s.StartDate.ToLocalTime().Date <= dateTo 
                && (s.StartDate.ToUniversalTime().Hour != 0 || (s.StartDate.Date.Hour == 0 && s.Steps <= 7500)));

            if (responseStep.Any())
            {
                return Math.Round(responseStep.Sum(arg => arg.Steps), 0);
            }

            var responseDaily = DailySteps
                .Where(s => s.DataSource == source && s.StartDate.Date >= dateFrom.Date && s.StartDate.Date <= dateTo.Date)
                .GroupBy(s => s.StartDate)
                .Select(x => x.First())
                .OrderByDescending(r => r.StartDate);

            if (responseDaily.Any())
            {
                switch (type)
                {
                    case PeriodDataType.Day:
                        return responseDaily.First().Steps;
                    default:
                        return Math.Round(responseDaily.Sum(arg => arg.Steps), 0);
                }
            }

            return 0;
        }

        /// <summary>
        /// Filters Distances with a 5500 limit for records in UTC hour 0. Day sums and other
        /// periods average. With no match it returns GetStepsAverage times STRIDE_FACTOR, so Day
        /// with 4000 matching steps gives 3000.
        /// </summary>
        internal double GetDistanceAverage(PeriodDataType type, DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            var response = Distances.Where(d =>
                d.DataSource == source
                && d.StartDate.ToLocalTime() >= dateFrom
                && d.StartDate.ToLocalTime() <= dateTo
                && (d.StartDate.ToUniversalTime().Hour != 0 || (d.StartDate.Date.Hour == 0 && d.Distance <= 5500)));

            if (response.Any())
            {
                switch (type)
                {
                    case PeriodDataType.Day:
                        return Math.Round(response.Sum(arg => arg.Distance), 0);
                    default:
                        return Math.Round(response.Average(arg => arg.Distance), 0);
                }
            }

            return GetStepsAverage(type, dateFrom, dateTo, source) * STRIDE_FACTOR;
        }

        /// <summary>
        /// Sums the matching Distances for every period. With no match it returns GetStepsSum times
        /// STRIDE_FACTOR, which is 0 when there are no step data either.
        /// </summary>
        internal double GetDistanceSum(PeriodDataType type, DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            var response = Distances.Where(d =>
                    d.DataSource == source
                    && d.StartDate.ToLocalTime() >= dateFrom
                    && d.StartDate.ToLocalTime() <= dateTo
                    && (d.StartDate.ToUniversalTime().Hour != 0 || (d.StartDate.Date.Hour == 0 && d.Distance <= 5500)));

            if (response.Any())
            {
                return Math.Round(response.Sum(arg => arg.Distance), 0);
            }

            return GetStepsSum(type, dateFrom, dateTo, source) * STRIDE_FACTOR;
        }

        /// <summary>
        /// Turns the period into a window that ends today. Day is today only, Week goes back 7 days
        /// (eight calendar days inclusive), Month 30 and Year 365. Example: on the 10th, Week
        /// covers the 3rd to the 10th.
        /// </summary>
        internal double GetHeartRateAverage(PeriodDataType type, HealthDataSource source)
        {
            var dateFrom = DateTime.Now.Date;

            switch (type)
            {
                case PeriodDataType.Week:
                    dateFrom = dateFrom.AddDays(-7);
                    break;
                case PeriodDataType.Month:
                    dateFrom = dateFrom.AddDays(-30);
                    break;
                case PeriodDataType.Year:
                    dateFrom = dateFrom.AddDays(-365);
                    break;
                default:
                    break;
            }

            return GetHeartRateAverage(dateFrom, DateTime.Now.Date, source);
        }        

        /// <summary>
        /// Each record's local date, at midnight, is compared with the bounds as given. A startDate
        /// that carries a time of day therefore leaves that day's records out.
        /// </summary>
        internal double GetHeartRateAverage(DateTime startDate, DateTime endDate, HealthDataSource source)
        {
            if (!HeartRates.Any()) return 0;

            var response = HeartRates.Where(r =>
                r.DataSource == source && r.StartDate.ToLocalTime().Date >= startDate && r.StartDate.ToLocalTime().Date <= endDate);

            if (response.Any())
            {
                return Math.Round(response.Average(arg => arg.Rate), 0);
            }

            return 0;
        }

        /// <summary>
        /// Returns the newest record for the source by local start time, or null when there is
        /// none.
        /// </summary>
        internal HeartRateData GetLastHeartRate(HealthDataSource source)
        {
            return HeartRates.Where(r => r.DataSource == source).OrderByDescending(r => r.StartDate.ToLocalTime()).FirstOrDefault();
        }

        /// <summary>
        /// Returns the entry after the newest one in descending local start order, or null when
        /// there are fewer than two. Records with equal start times keep their array order.
        /// </summary>
        internal HeartRateData GetSecondLastHeartRate(HealthDataSource source)
        {
            var response = HeartRates.Where(r => r.DataSource == source).OrderByDescending(r => r.StartDate.ToLocalTime()).ToArray();

            return response.Length > 1 ? response[1] : null;
        }

        /// <summary>
        /// Min and Max compare whole local days on both sides, unlike GetHeartRateAverage. Both
        /// return 0 when HeartRates is empty or nothing matches.
        /// </summary>
        internal double GetHeartRateMin(DateTime startDate, DateTime endDate, HealthDataSource source)
        {
            if (!HeartRates.Any()) return 0;

            var response = HeartRates.Where(r =>
                    r.DataSource == source && r.StartDate.ToLocalTime().Date >= startDate.Date && r.StartDate.ToLocalTime().Date <= endDate.Date);

            if (response.Any())
            {
                return Math.Round(response.Min(arg => arg.Rate), 0);
            }

            return 0;
        }

        internal double GetHeartRateMax(DateTime startDate, DateTime endDate, HealthDataSource source)
        {
            if (!HeartRates.Any()) return 0;

            var response = HeartRates.Where(r =>
                r.DataSource == source && r.StartDate.ToLocalTime().Date >= startDate.Date && r.StartDate.ToLocalTime().Date <= endDate.Date);

            if (response.Any())
            {
                return Math.Round(response.Max(arg => arg.Rate), 0);
            }

            return 0;
        }

        /// <summary>
        /// Day takes the samples from the local day of date. Week, Month and Year take every sample
        /// on or after date minus 7, 30 or 365 days, with no upper bound, so samples later than
        /// date count too. Unknown periods and empty results give 0.
        /// </summary>
        internal double GetSportModeHeartRateAverage(DateTime date, PeriodDataType type, HealthDataSource source)
        {
            if (!SportModes.Any()) return 0;

            switch (type)
            {
                case PeriodDataType.Day:
                    var responseDay = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date == date.Date);

                    if (responseDay.Any())
                    {
                        return Math.Round(responseDay.Average(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Week:
                    var responseWeek = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-7));

                    if (responseWeek.Any())
                    {
                        return Math.Round(responseWeek.Average(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Month:
                    var responseMonth = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-30));

                    if (responseMonth.Any())
                    {
                        return Math.Round(responseMonth.Average(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Year:
                    var responseYear = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-365));

                    if (responseYear.Any())
                    {
                        return Math.Round(responseYear.Average(arg => arg.HeartRate), 0);
                    }

                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Uses the same windows as GetSportModeHeartRateAverage and returns the smallest HeartRate
        /// in the window, rounded.
        /// </summary>
        internal double GetSportModeHeartRateMin(DateTime date, PeriodDataType type, HealthDataSource source)
        {
            if (!SportModes.Any()) return 0;

            switch (type)
            {
                case PeriodDataType.Day:
                    var responseDay = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date == date.Date);

                    if (responseDay.Any())
                    {
                        return Math.Round(responseDay.Min(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Week:
                    var responseWeek = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-7));

                    if (responseWeek.Any())
                    {
                        return Math.Round(responseWeek.Min(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Month:
                    var responseMonth = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-30));

                    if (responseMonth.Any())
                    {
                        return Math.Round(responseMonth.Min(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Year:
                    var responseYear = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-365));

                    if (responseYear.Any())
                    {
                        return Math.Round(responseYear.Min(arg => arg.HeartRate), 0);
                    }

                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Uses the same windows again and returns the largest HeartRate, rounded.
        /// </summary>
        internal double GetSportModeHeartRateMax(DateTime date, PeriodDataType type, HealthDataSource source)
        {
            if (!SportModes.Any()) return 0;

            switch (type)
            {
                case PeriodDataType.Day:
                    var responseDay = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date == date.Date);

                    if (responseDay.Any())
                    {
                        return Math.Round(responseDay.Max(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Week:
                    var responseWeek = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-7));

                    if (responseWeek.Any())
                    {
                        return Math.Round(responseWeek.Max(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Month:
                    var responseMonth = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-30));

                    if (responseMonth.Any())
                    {
                        return Math.Round(responseMonth.Max(arg => arg.HeartRate), 0);
                    }

                    return 0;
                case PeriodDataType.Year:
                    var responseYear = SportModes.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-365));

                    if (responseYear.Any())
                    {
                        return Math.Round(responseYear.Max(arg => arg.HeartRate), 0);
                    }

                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reads SportModeSessions, not raw samples, with the same windows, and sums TotalSteps
        /// without rounding. Example: Day with sessions of 1200 and 800 steps gives 2000.
        /// </summary>
        internal double GetSportModeStepsTotal(DateTime date, PeriodDataType type, HealthDataSource source)
        {
            if (!SportModeSessions.Any()) return 0;

            switch (type)
            {
                case PeriodDataType.Day:
                    var responseDay = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date == date.Date);

                    if (responseDay.Any())
                    {
                        return responseDay.Sum(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Week:
                    var responseWeek = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-7));

                    if (responseWeek.Any())
                    {
                        return responseWeek.Sum(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Month:
                    var responseMonth = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-30));

                    if (responseMonth.Any())
                    {
                        return responseMonth.Sum(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Year:
                    var responseYear = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-365));

                    if (responseYear.Any())
                    {
                        return responseYear.Sum(x => x.TotalSteps);
                    }

                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the per-session average of TotalSteps, without rounding. Example: sessions of
        /// 1200 and 800 give 1000.
        /// </summary>
        internal double GetSportModeStepsAverage(DateTime date, PeriodDataType type, HealthDataSource source)
        {
            if (!SportModeSessions.Any()) return 0;

            switch (type)
            {
                case PeriodDataType.Day:
                    var responseDay = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date == date.Date);

                    if (responseDay.Any())
                    {
                        return responseDay.Average(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Week:
                    var responseWeek = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-7));

                    if (responseWeek.Any())
                    {
                        return responseWeek.Average(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Month:
                    var responseMonth = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-30));

                    if (responseMonth.Any())
                    {
                        return responseMonth.Average(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Year:
                    var responseYear = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-365));

                    if (responseYear.Any())
                    {
                        return responseYear.Average(x => x.TotalSteps);
                    }

                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the largest TotalSteps among the sessions in the window, using the same windows
        /// as the other sport methods.
        /// </summary>
        internal double GetSportModeDistancePeak(DateTime date, PeriodDataType type, HealthDataSource source)
        {
            if (!SportModeSessions.Any()) return 0;

            switch (type)
            {
                case PeriodDataType.Day:
                    var responseDay = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date == date.Date);

                    if (responseDay.Any())
                    {
                        return responseDay.Max(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Week:
                    var responseWeek = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-7));

                    if (responseWeek.Any())
                    {
                        return responseWeek.Max(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Month:
                    var responseMonth = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-30));

                    if (responseMonth.Any())
                    {
                        return responseMonth.Max(x => x.TotalSteps);
                    }

                    return 0;
                case PeriodDataType.Year:
                    var responseYear = SportModeSessions.Where(r =>
                           r.DataSource == source && r.StartDate.ToLocalTime().Date >= date.AddDays(-365));

                    if (responseYear.Any())
                    {
                        return responseYear.Max(x => x.TotalSteps);
                    }

                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Clears DataImported first, then replaces five arrays from storage.
        /// LoadSportModesFromStorage also rebuilds SportModeSessions, and SleepModes is loaded
        /// separately by LoadSleepDataFromStorage. Any exception is swallowed: arrays assigned
        /// before the failure hold stored data, and the rest keep their earlier contents.
        /// </summary>
        public void LoadDataFromStorage()
        {
            try
            {
                DataImported = false;

                Distances = LoadDistanceDataFromStorage().ToArray();
                Steps = LoadStepDataFromStorage().ToArray();
                HeartRates = LoadHeartRateDataFromStorage().ToArray();
                DailySteps = LoadDailyStepDataFromStorage().ToArray();
                SportModes = LoadSportModesFromStorage().ToArray();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Loads the sleep samples, which also rebuilds SleepModeSessions, then calls done
        /// synchronously. An exception skips done.
        /// </summary>
        public void LoadSleepDataFromStorage(Action done)
        {
            SleepModes = LoadSleepModesFromStorage().ToArray();

            done?.Invoke();
        }

        /// <summary>
        /// Takes the export's arrays by reference, without merging, and sets DataImported. The
        /// session arrays are not rebuilt here and nothing is saved.
        /// </summary>
        public void LoadDataFromExport(DataExport data)
        {
            DataImported = true;

            Distances = data.DistanceData;

            Steps = data.StepData;

            HeartRates = data.HeartRateData;

            DailySteps = data.DailyStepData;

            SportModes = data.SportData;

            SleepModes = data.SleepData;
        }

        /// <summary>
        /// Writes all six categories, each as one JSON array under its own key for the current
        /// user, replacing what was stored.
        /// </summary>
        public void SaveDataToStorage()
        {
            SaveDistanceDataToStorage(Distances);

            SaveStepDataToStorage(Steps);

            SaveHeartRateDataToStorage(HeartRates);

            SaveDailyStepDataToStorage(DailySteps);

            SaveSportModesToStorage(SportModes);

            SaveSleepModesToStorage(SleepModes);
        }

        /// <summary>
        /// Writes only the daily-step key, leaving the other categories as stored.
        /// </summary>
        public void SaveDataToStorageDailySteps()
        {
            SaveDailyStepDataToStorage(DailySteps);
        }

        void SaveDistanceDataToStorage(IEnumerable<DistanceData> data)
        {
            // NullValueHandling.Ignore leaves null properties out of the JSON, while
            // DefaultValueHandling.Include still writes zeros and other default values.
            var serializedData = JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include
            });

            DataStorageService.Instance.DataStorageFactory.Save(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.Distance.ToString(), serializedData);
        }

        void SaveStepDataToStorage(IEnumerable<StepData> data)
        {
            var serializedData = JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include
            });

            DataStorageService.Instance.DataStorageFactory.Save(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.Steps.ToString(), serializedData);
        }

        void SaveHeartRateDataToStorage(IEnumerable<HeartRateData> data)
        {
            var serializedData = JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include
            });

            DataStorageService.Instance.DataStorageFactory.Save(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.HeartRate.ToString(), serializedData);
        }

        void SaveDailyStepDataToStorage(IEnumerable<StepData> data)
        {
            var serializedData = JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include
            });

            DataStorageService.Instance.DataStorageFactory.Save(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.DailySteps.ToString(), serializedData);
        }

        void SaveSportModesToStorage(IEnumerable<SportModeData> data)
        {
            var serializedData = JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include
            });

            DataStorageService.Instance.DataStorageFactory.Save(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.SportMode.ToString(), serializedData);
        }

        void SaveSleepModesToStorage(IEnumerable<SleepModeData> data)
        {
            var serializedData = JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include
            });

            DataStorageService.Instance.DataStorageFactory.Save(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.SleepMode.ToString(), serializedData);
        }

        /// <summary>
        /// A missing or empty stored value gives an empty array. Otherwise the JSON is deserialized
        /// as it is.
        /// </summary>
        public IEnumerable<DistanceData> LoadDistanceDataFromStorage()
        {
            var data = DataStorageService.Instance.DataStorageFactory.Load(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.Distance.ToString());

            return string.IsNullOrEmpty(data) ? new DistanceData[0] : JsonConvert.DeserializeObject<IEnumerable<DistanceData>>(data);
        }

        public IEnumerable<StepData> LoadStepDataFromStorage()
        {
            var data = DataStorageService.Instance.DataStorageFactory.Load(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.Steps.ToString());

            return string.IsNullOrEmpty(data) ? new StepData[0] : JsonConvert.DeserializeObject<IEnumerable<StepData>>(data);
        }

        /// <summary>
        /// Passes the stored text straight to the deserializer and replaces a null result with an
        /// empty list.
        /// </summary>
        public IEnumerable<HeartRateData> LoadHeartRateDataFromStorage()
        {
            IEnumerable<HeartRateData> data = new List<HeartRateData>();

            data = JsonConvert.DeserializeObject<IEnumerable<HeartRateData>>(DataStorageService.Instance.DataStorageFactory.Load(DataStorageType.HealthData,
                ContextService.Instance.UserId,
                DataStorageHealthDataKeys.HeartRate.ToString()));

            if (data == null)
                data = new List<HeartRateData>();

            return data;
        }

        public IEnumerable<StepData> LoadDailyStepDataFromStorage()
        {
            var data = DataStorageService.Instance.DataStorageFactory.Load(DataStorageType.HealthData, ContextService.Instance.UserId,
                DataStorageHealthDataKeys.DailySteps.ToString());

            return string.IsNullOrEmpty(data) ? new StepData[0] : JsonConvert.DeserializeObject<IEnumerable<StepData>>(data);
        }

        /// <summary>
        /// Besides returning the samples, it rebuilds SportModeSessions from them, so the sessions
        /// always follow what was last loaded here.
        /// </summary>
        public IEnumerable<SportModeData> LoadSportModesFromStorage()
        {
            IEnumerable<SportModeData> data = new List<SportModeData>();

            data = JsonConvert.DeserializeObject<IEnumerable<SportModeData>>(DataStorageService.Instance.DataStorageFactory.Load(DataStorageType.HealthData,
                ContextService.Instance.UserId,
                DataStorageHealthDataKeys.SportMode.ToString()));

            if (data == null)
                data = new List<SportModeData>();

            ReloadSportModeSessions(data);

            return data;
        }

        /// <summary>
        /// Removes each sample of the item's session from a copy of SportModes; List.Remove takes
        /// the first equal entry per sample. It then replaces the array and saves it.
        /// SportModeSessions keeps the deleted session until ReloadSportModeSessions runs again. A
        /// null item changes nothing.
        /// </summary>
        public void DeleteSportItem(SportModeListItem item)
        {
            if (item == null)
                return;

            var sportModeLists = new List<SportModeData>(SportModes);

            foreach (var session in item.SportModeSessionData.SportModeDataList)
                sportModeLists.Remove(session);

            SportModes = sportModeLists.ToArray();

            SaveSportModesToStorage(sportModeLists);
        }

        /// <summary>
        /// Walks the samples in StartDate order. A start marker opens a session, an end marker sets
        /// the open session's EndDate to its own start, and every sample from a start onward,
        /// markers included, joins the open session. Samples before the first start belong to no
        /// session. Example: start 10:00, sample 10:20 and end 10:45 give one session from 10:00 to
        /// 10:45 with three samples.
        /// </summary>
        public void ReloadSportModeSessions(IEnumerable<SportModeData> list)
        {
            SportModeSessionData s = null;

            var sessions = new List<SportModeSessionData>();

            // Sorting puts markers and samples in time order, which the open-session logic below
            // depends on.
            foreach (var d in list.OrderBy(x => x.StartDate).ToArray())
            {
                if (d.SportModeState == SportModeState.SportModeStart)
                {
                    // A previous session that never saw an end keeps EndDate == MinValue ("not
                    // ended yet"); the rule after the loop closes it.
                    s = new SportModeSessionData();
                    s.DataSource = d.DataSource;
                    s.StartDate = d.StartDate;

                    sessions.Add(s);
                }

                // An end marker with no earlier start is ignored.
                if (d.SportModeState == SportModeState.SportModeEnd && s != null)
                {
                    s.EndDate = d.StartDate;
                }

                // Samples after an end marker but before the next start still join the last opened
                // session.
                if (s != null)
                {
                    s.SportModeDataList.Add(d);
                }
            }

            foreach (var session in sessions)
            {
                // Because the samples are sorted, an end marker never lies before its start, so
                // only sessions without an end match here.
                if (session.EndDate < session.StartDate)
                {
                    // The default end is 90 minutes after the start. If the last sample is not a
                    // start marker, the end is 90 minutes after that sample instead. Example:
                    // start 10:00, last sample 10:40 and no end give EndDate 12:10.
                    session.EndDate = session.StartDate.AddMinutes(90);

                    var lastData = session.SportModeDataList.LastOrDefault();

                    if (lastData != null && lastData.SportModeState != SportModeState.SportModeStart)
                    {
                        session.EndDate = lastData.StartDate.AddMinutes(90);
                    }
                }
            }

            SportModeSessions = sessions.ToArray();
        }

        /// <summary>
        /// Like the sport loader, it rebuilds SleepModeSessions from the loaded samples. The
        /// samples' EndDate values are recomputed there.
        /// </summary>
        public IEnumerable<SleepModeData> LoadSleepModesFromStorage()
        {
            IEnumerable<SleepModeData> data = new List<SleepModeData>();

            data = JsonConvert.DeserializeObject<IEnumerable<SleepModeData>>(DataStorageService.Instance.DataStorageFactory.Load(DataStorageType.HealthData,
                ContextService.Instance.UserId,
                DataStorageHealthDataKeys.SleepMode.ToString()));

            if (data == null)
                data = new List<SleepModeData>();

            ReloadSleepModeSessions(data);

            return data;
        }

        /// <summary>
        /// Parses the string two hex characters per byte and builds one sleep sample from bytes 3
        /// to 8. A non-hex pair throws, an odd last character is ignored, and fewer than 11 bytes
        /// throw when indexing.
        /// </summary>
        private SleepModeData GetTestSleepModeData(string record61dataString, HealthDataSource dataSource)
        {
            byte[] bytes = Enumerable.Range(0, record61dataString.Length / 2)
                             .Select(x => Convert.ToByte(record61dataString.Substring(x * 2, 2), 16))
                             .ToArray();

            var sleepModeState = bytes[3];
            var year = bytes[4];
            var month = bytes[5];
            var day = bytes[6];
            var hour = bytes[7];
            var minutes = bytes[8];
            var f = bytes[9];
            var g = bytes[10];

            // Byte 4 is added to 2000 to give the year. A zero there is replaced by the current
            // UTC year's offset from 2000.
            if (year == 0)
                year = (byte)(DateTime.UtcNow.Year - 2000);

            // Out-of-range month, day, hour or minute values make the DateTime constructor throw.
            var startDate = new DateTime(2000 + year, month, day, hour, minutes, 0, DateTimeKind.Utc);

            return new SleepModeData()
            {
                SleepState = sleepModeState,
                StartDate = startDate,
                DataSource = dataSource
            };
        }

        /// <summary>
        /// Works in three passes. First it sets each sample's EndDate from the next sample. Then it
        /// groups the samples into noon-to-noon local windows. Finally it drops windows with no
        /// light or deep sleep and pads the rest with state-0 filler at both ends. The result
        /// replaces SleepModeSessions, and the samples' EndDate values are changed in place.
        /// </summary>
        public void ReloadSleepModeSessions(IEnumerable<SleepModeData> list)
        {
            SleepModeSessionData s = null;

            var sessionDict = new Dictionary<DateTime, SleepModeSessionData>();

            // Used as the hour of day at which each session window opens, here 12.
            var minSessionDuration = 12;

            // Window length in hours, so each window runs from noon to the next noon.
            var maxSessionDuration = 24;

            // Sorted by local start, so each sample's successor in the loop below is the next one
            // in time.
            var sortedSanitizeData = list.OrderBy(x => x.StartDate.ToLocalTime()).ToArray();

            SleepModeData prevSleepModeData = null;

            foreach (var node in sortedSanitizeData)
            {
                if (prevSleepModeData != null)
                {
                    // Samples less than 4 hours apart chain: the earlier one ends at the later
                    // one's local start. A larger gap ends it 10 minutes after its own start, and
                    // so does the very last sample. Example: samples at 23:00, 01:00 and 06:00 end
                    // at 01:00, 01:10 and 06:10.
                    if ((node.StartDate - prevSleepModeData.StartDate).TotalHours < 4)
                    {
                        prevSleepModeData.EndDate = node.StartDate.ToLocalTime();
                    }
                    else
                    {
                        prevSleepModeData.EndDate = prevSleepModeData.StartDate.ToLocalTime().AddMinutes(10);
                    }
                }

                prevSleepModeData = node;
            }

            if (prevSleepModeData != null)
            {
                prevSleepModeData.EndDate = prevSleepModeData.StartDate.ToLocalTime().AddMinutes(10);
            }

            foreach (var d in sortedSanitizeData)
            {
                DateTime start = DateTime.Now;

                DateTime end = DateTime.Now;

                // Example: a sample at local 03:00 falls in the window that opened at 12:00 the
                // day before. A sample at 22:00 on that earlier day falls in the same window,
                // which closes at 12:00 on the later day.
                start = new DateTime(d.StartDate.ToLocalTime().Year, d.StartDate.ToLocalTime().Month, d.StartDate.ToLocalTime().Day,
                        minSessionDuration, 0, 0, DateTimeKind.Local);

                if (d.StartDate.ToLocalTime().TimeOfDay.TotalHours < minSessionDuration)
                {
                    start = start.AddDays(-1);
                }

                end = start.AddHours(maxSessionDuration);

                // The window start is the dictionary key, so all samples of one window share one
                // session. The session takes the data source of its first sample.
                if (sessionDict.ContainsKey(start))
                {
                    s = sessionDict[start];
                }
                else
                {
                    s = new SleepModeSessionData();
                    s.DataSource = d.DataSource;
                    s.StartDate = start;
                    s.EndDate = end;
                    sessionDict.Add(start, s);
                }

                s.SleepModeDataList.Add(d);
            }

            // Reset first, so that with no samples the array ends up empty instead of keeping
            // older sessions.
            SleepModeSessions = new SleepModeSessionData[0];

            if (sessionDict.Any())
            {
                SleepModeSessions = sessionDict.Values.ToArray();

                // A window is kept only when at least one of its samples is in DeepSleep or
                // LightSleep. Windows holding only other states are dropped.
                SleepModeSessions = SleepModeSessions.Where(i => i.SleepModeDataList.Any(e => e.SleepModeState == SleepModeState.DeepSleep || e.SleepModeState == SleepModeState.LightSleep)).ToArray();
            }

            #region sanitize & mapping

            //začiatok potenciálneho spánku, nie je na mieste - chýba - SleepState = 0 /// 00:00:00
            foreach (var sessions in SleepModeSessions)
            {
                // Every kept session has at least one sample, so index 0 exists. If the first
                // sample's stored hour differs from the window's opening hour, a state-0 filler
                // from the window start to that sample is put in front.
                var first = sessions.SleepModeDataList[0];

                if (first.StartDate.Hour != sessions.StartDate.Hour)
                {
                    var fillData = new SleepModeData();
                    fillData.DataSource = first.DataSource;
                    fillData.SleepState = 0;
                    fillData.StartDate = sessions.StartDate;
                    fillData.EndDate = first.StartDate;

                    sessions.SleepModeDataList.Insert(0, fillData);
                }

                // In the same way, a state-0 filler from the last sample's end to the window end
                // is appended when their hours differ. The check is by hour only, so a last sample
                // ending at 12:40 against a 12:00 window end gets no filler.
                var last = sessions.SleepModeDataList[sessions.SleepModeDataList.Count - 1]; ;

                if (last.EndDate.Hour != sessions.EndDate.Hour)
                {
                    var fillData = new SleepModeData();
                    fillData.DataSource = last.DataSource;
                    fillData.SleepState = 0;
                    fillData.EndDate = sessions.EndDate;
                    fillData.StartDate = last.EndDate;

                    sessions.SleepModeDataList.Add(fillData);
                }
            }

            #endregion
        }

        /// <summary>
        /// Returns today minus 365 days when nothing is stored. Otherwise it parses the round-trip
        /// "O" text written by SetLastHealtApiDownloadDate, keeping its DateTimeKind. Text in any
        /// other format throws.
        /// </summary>
        public async Task<DateTime> GetLastHealtApiDownloadedDate()
        {
            var lastDate = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(SecureDataStorageType.HealtApi, ContextService.Instance.UserId,
                SecureDataStorageHealtApiKeys.LastHealtApiDownloadedDate.ToString());

            if (string.IsNullOrEmpty(lastDate))
            {
                return DateTime.Today.AddDays(-365);
            }

            return DateTime.ParseExact(lastDate, "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// Stores the value in round-trip "O" form so that the getter's ParseExact reads it back
        /// exactly.
        /// </summary>
        public async Task SetLastHealtApiDownloadDate(DateTime dateTime)
        {
            var lastDate = dateTime.ToString("O");

            await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.HealtApi, ContextService.Instance.UserId,
                SecureDataStorageHealtApiKeys.LastHealtApiDownloadedDate.ToString(), lastDate);
        }

        #region CHARTS

        /// <summary>
        /// Day groups one local day's records by the stored StartDate hour, labelling each bucket
        /// with that hour on the first record's stored date as UTC. Week and Month group by stored
        /// date. Year groups by month number only, so the same month of different years shares one
        /// bucket, labelled by its first record. Every result is ordered by bucket start.
        /// </summary>
        public IEnumerable<ChartData> GetStepsGroupedByDate(PeriodDataType type, DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            IEnumerable<ChartData> chartData = new ChartData[0];

            switch (type)
            {
                case PeriodDataType.Day:
                    chartData = Steps
                                .Where(s => s.DataSource == source && s.StartDate.ToLocalTime().Date == dateFrom.Date)
                                .GroupBy(s => s.StartDate.Hour)
                                    .Select(g => new ChartData()
                                    {
                                        StartDate = new DateTime(g.First().StartDate.Year, g.First().StartDate.Month, g.First().StartDate.Day, g.Key, 0, 0, DateTimeKind.Utc),
                                        Value = g.Sum(v => v.Steps),
                                    });

                    chartData = chartData.OrderBy(x => x.StartDate);
                    break;
                case PeriodDataType.Week:
                    // The upper bound is one second before the end of dateTo, so a record at
                    // 23:59:59 local time or later on that day is left out.
                    chartData = Steps
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Date)
                                    .Select(g => new ChartData()
                                    {
                                        StartDate = g.Key,
                                        Value = g.Sum(v => v.Steps),
                                    });

                    chartData = chartData.OrderBy(x => x.StartDate);
                    break;
                case PeriodDataType.Month:
                    chartData = Steps
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Date)
                                    .Select(g => new ChartData()
                                    {
                                        StartDate = g.Key,
                                        Value = g.Sum(v => v.Steps),
                                    });

                    chartData = chartData.OrderBy(x => x.StartDate);
                    break;
                case PeriodDataType.Year:
                    chartData = Steps
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Month)
                                    .Select(g => new ChartData()
                                    {
                                        StartDate = g.First().StartDate,
                                        Value = g.Sum(v => v.Steps),
                                    });

                    chartData = chartData.OrderBy(x => x.StartDate);
                    break;
            }

            return chartData;
        }

        /// <summary>
        /// Uses the same bucketing as GetStepsGroupedByDate, but sums Distance.
        /// </summary>
        public IEnumerable<ChartData> GetDistanceGroupedByDate(PeriodDataType type, DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            IEnumerable<ChartData> chartData = new ChartData[0];

            switch (type)
            {
                case PeriodDataType.Day:
                    chartData = Distances
                                .Where(s => s.DataSource == source && s.StartDate.ToLocalTime().Date == dateFrom.Date)
                                .GroupBy(s => s.StartDate.Hour)
                                    .Select(g => new ChartData()
                                    {
                                        StartDate = new DateTime(g.First().StartDate.Year, g.First().StartDate.Month, g.First().StartDate.Day, g.Key, 0, 0, DateTimeKind.Utc),
                                        Value = g.Sum(v => v.Distance),
                                    });

                    chartData = chartData.OrderBy(x => x.StartDate);
                    break;
                case PeriodDataType.Week:
                    chartData = Distances
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Date)
                                    .Select(g => new ChartData()
                                    {
                                        StartDate = g.Key,
                                        Value = g.Sum(v => v.Distance),
                                    });

                    chartData = chartData.OrderBy(x => x.StartDate);
                    break;
                case PeriodDataType.Month:
                    chartData = Distances
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Date)
                                    .Select(g => new ChartData()
                                    {
                                        StartDate = g.Key,
                                        Value = g.Sum(v => v.Distance),
                                    });

                    chartData = chartData.OrderBy(x => x.StartDate);
                    break;
                case PeriodDataType.Year:
                    chartData = Distances
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Month)
                                    .Select(g => new ChartData()
                                    {
                                        StartDate = g.First().StartDate,
                                        Value = g.Sum(v => v.Distance),
                                    });

                    chartData = chartData.OrderBy(x => x.StartDate);
                    break;
            }

            return chartData;
        }

        /// <summary>
        /// Uses the same grouping and gives the min, max and average Rate per bucket. Unlike the
        /// step and distance charts, the buckets are not sorted, and each Day bucket keeps the
        /// first record's own StartDate.
        /// </summary>
        public IEnumerable<HeartRateChartData> GetHeartRateGroupedByDate(PeriodDataType type, DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            IEnumerable<HeartRateChartData> chartData = new HeartRateChartData[0];

            switch (type)
            {
                case PeriodDataType.Day:
                    chartData = HeartRates
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date == dateFrom.Date)
                                .GroupBy(s => s.StartDate.Hour)
                                    .Select(g => new HeartRateChartData()
                                    {
                                        StartDate = g.First().StartDate,
                                        MinRate = g.Min(h => h.Rate),
                                        MaxRate = g.Max(h => h.Rate),
                                        AverageRate = g.Average(h => h.Rate),
                                    });
                    break;

                case PeriodDataType.Week:
                    chartData = HeartRates
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Date)
                                    .Select(g => new HeartRateChartData()
                                    {
                                        StartDate = g.Key,
                                        MinRate = g.Min(h => h.Rate),
                                        MaxRate = g.Max(h => h.Rate),
                                        AverageRate = g.Average(h => h.Rate),
                                    });
                    break;
                case PeriodDataType.Month:
                    chartData = HeartRates
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Date)
                                    .Select(g => new HeartRateChartData()
                                    {
                                        StartDate = g.Key,
                                        MinRate = g.Min(h => h.Rate),
                                        MaxRate = g.Max(h => h.Rate),
                                        AverageRate = g.Average(h => h.Rate),
                                    });
                    break;
                case PeriodDataType.Year:
                    chartData = HeartRates
                                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime() < dateTo.Date.AddDays(1).AddSeconds(-1))
                                .GroupBy(i => i.StartDate.Month)
                                    .Select(g => new HeartRateChartData()
                                    {
                                        StartDate = g.First().StartDate,
                                        MinRate = g.Min(h => h.Rate),
                                        MaxRate = g.Max(h => h.Rate),
                                        AverageRate = g.Average(h => h.Rate),
                                    });
                    break;
            }

            return chartData;
        }

        /// <summary>
        /// Samples without a positive HeartRate are skipped, and the rest become one point each in
        /// StartDate order. The result is lazy and reads the list again on each enumeration.
        /// </summary>
        public IEnumerable<ChartData> GetSportModeChartDataHR(List<SportModeData> sportModeDataList, HealthDataSource source)
        {
            IEnumerable<ChartData> chartData = new ChartData[0];

            if (sportModeDataList == null || sportModeDataList.Count() == 0)
                return chartData;

            chartData = sportModeDataList.Where(i => i.DataSource == source && i.HeartRate > 0)
                             .OrderBy(i => i.StartDate)
                             .Select(i => new ChartData()
                             {
                                 StartDate = i.StartDate,
                                 Value = i.HeartRate,
                                 SportModeState = i.SportModeState,
                                 ChartDataType = ChartDataType.HR

                             });

            return chartData;
        }

        /// <summary>
        /// Works like the heart rate series but keeps samples with a positive StepCount.
        /// </summary>
        public IEnumerable<ChartData> GetSportModeChartDataSteps(List<SportModeData> sportModeDataList, HealthDataSource source)
        {
            IEnumerable<ChartData> chartData = new ChartData[0];

            if (sportModeDataList == null || sportModeDataList.Count() == 0)
                return chartData;

            chartData = sportModeDataList.Where(i => i.DataSource == source && i.StepCount > 0)
                             .OrderBy(i => i.StartDate)
                             .Select(i => new ChartData()
                             {
                                 StartDate = i.StartDate,
                                 Value = i.StepCount,
                                 SportModeState = i.SportModeState,
                                 ChartDataType = ChartDataType.Steps

                             });

            return chartData;
        }

        /// <summary>
        /// Returns the sessions whose local start day lies in the range, newest day first; sessions
        /// on the same day keep their array order. The query is lazy, so each enumeration creates
        /// new SportModeListItem objects over the array read here.
        /// </summary>
        public IEnumerable<SportModeListItem> GetSportModeSessionData(DateTime dateFrom, DateTime dateTo, HealthDataSource source,
            PeriodDataType periodDataType)
        {
            IEnumerable<SportModeListItem> dataList = new SportModeListItem[0];

            if (SportModeSessions == null || SportModeSessions.Count() == 0)
                return dataList;

            dataList = SportModeSessions
                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime().Date <= dateTo.Date)
                .OrderByDescending(i => i.StartDate.ToLocalTime().Date)
                .Select(i => new SportModeListItem()
                {
                    StartDate = i.StartDate.ToLocalTime(),
                    EndDate = i.EndDate.ToLocalTime(),
                    SportModeSessionData = i,
                    PeriodDataType = periodDataType
                });

            return dataList;
        }

        /// <summary>
        /// Sorted by stored StartDate, newest first. Light and deep minutes are sums of
        /// DurationInMinutes over the session's samples in each state.
        /// </summary>
        public IEnumerable<SleepModeListItem> GetSleepModeSessionData(DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            IEnumerable<SleepModeListItem> dataList = new SleepModeListItem[0];

            if (SleepModeSessions == null || SleepModeSessions.Count() == 0)
                return dataList;

            dataList = SleepModeSessions
                .Where(i => i.DataSource == source && i.StartDate.ToLocalTime().Date >= dateFrom.Date && i.StartDate.ToLocalTime().Date <= dateTo.Date)
                .OrderByDescending(i => i.StartDate)
                .Select(i => new SleepModeListItem()
                {
                    StartDate = i.StartDate.ToLocalTime(),
                    EndDate = i.EndDate.ToLocalTime(),
                    SleepModeSessionData = i,
                    LightSleepInMinutes = i.SleepModeDataList.Where(m => m.SleepModeState == SleepModeState.LightSleep).Sum(m => m.DurationInMinutes),
                    DeepSleepInMinutes = i.SleepModeDataList.Where(m => m.SleepModeState == SleepModeState.DeepSleep).Sum(m => m.DurationInMinutes),

                });

            return dataList;
        }

        /// <summary>
        /// Builds 30-minute buckets keyed by their local start. Each sample is cut into the buckets
        /// between its start rounded down and its end rounded up to the half hour. In each bucket
        /// the sample adds a 1-minute start bar, a middle bar and a 1-minute end bar, and the first
        /// sample in a bucket also gets a filler bar from the bucket start. A closing bar at the
        /// latest rounded end finishes the chart.
        /// </summary>
        public Dictionary<DateTime, List<SleepModeChartData>> GetSleepModeChartData(List<SleepModeData> sleepModeDataList, HealthDataSource source)
        {
            var collectionData = sleepModeDataList.Where(i => i.DataSource == source).OrderBy(i => i.StartDate.ToLocalTime());

            Dictionary<DateTime, List<SleepModeChartData>> chartMainContents = new Dictionary<DateTime, List<SleepModeChartData>>();

            DateTime lastDateTime = DateTime.MinValue;

            SleepModeState lastSleepState = SleepModeState.Awake;

            foreach (var sleep in collectionData)
            {
                // Example: a sample from 02:47 to 03:20 is drawn in the 02:30 and 03:00 buckets.
                var checkStartMinutes = GetSleepModeChartStartDate(sleep.StartDate.ToLocalTime());
                var checkEndMinutes = GetSleepModeChartEndDate(sleep.EndDate.ToLocalTime());

                //ak je konec intervalu vačší ako minule
                if (checkEndMinutes >= lastDateTime)
                {
                    // Keeps the latest rounded end and the state of the sample that reached it. On
                    // a tie the later sample in start order wins.
                    lastDateTime = checkEndMinutes;

                    lastSleepState = sleep.SleepModeState;
                }

                // Steps by half hours from the rounded start while below the rounded end. A sample
                // whose rounded start equals its rounded end gets no bucket.
                for (DateTime i = checkStartMinutes; i < checkEndMinutes; i = i.AddMinutes(30))
                {
                    List<SleepModeChartData> chartDataList = new List<SleepModeChartData>();

                    if (chartMainContents.ContainsKey(i))
                    {
                        chartDataList = chartMainContents[i];
                    }
                    else
                    {
                        chartMainContents.Add(i, chartDataList);
                    }

                    // In the sample's first bucket the bars begin at its real start; in later
                    // buckets they begin at the bucket start.
                    var realStartDate = i < sleep.StartDate.ToLocalTime() ? sleep.StartDate.ToLocalTime() : i; // StartDate IS REAL START DATE

                    // Filler is added once per bucket, spanning the gap before the real start,
                    // with at least 1 minute. Example: 02:47 in the 02:30 bucket gives 17, while a
                    // bar at the bucket start gives 0, raised to 1.
                    if (!chartDataList.Any())
                    {
                        var fillerBar = new SleepModeChartData
                        {
                            StartDate = i,
                            SleepModeState = sleep.SleepModeState,
                            Duration = (realStartDate - i).TotalMinutes
                        };

                        if (fillerBar.Duration < 1)
                            fillerBar.Duration = 1;

                        fillerBar.EndDate = realStartDate;

                        chartDataList.Add(fillerBar);
                    }

                    #region START - real start + 1 minute - small column

                    var startBar = new SleepModeChartData
                    {
                        StartDate = realStartDate,
                        SleepModeState = sleep.SleepModeState,
                        Duration = 1,
                        EndDate = realStartDate.AddMinutes(1)
                    };

                    chartDataList.Add(startBar);

                    #endregion

                    #region FROM START + 1 MINUTE TO END- 1 MINUTE

                    // The middle bar spans the sample's share of the bucket minus the two 1-minute
                    // bars. Example: 02:47 to 03:20 gives 13 − 2 = 11 in the 02:30 bucket, ending
                    // at 02:59, and 20 − 2 = 18 in the 03:00 bucket, ending at 03:19.
                    var middleBar = new SleepModeChartData
                    {
                        StartDate = startBar.EndDate,
                        SleepModeState = sleep.SleepModeState,
                        Duration = GetSleepModeChartDuration(i, realStartDate, sleep) - 2,
                        EndDate = GetSleepModeChartEndDate(i, realStartDate, sleep).AddMinutes(-1)
                    };

                    chartDataList.Add(middleBar);

                    #endregion

                    #region END - END - 1 MINUTE + 1 MINUTE

                    // Starts where the middle bar ends, so it closes the piece at the bucket end
                    // or the sample end.
                    var endBar = new SleepModeChartData
                    {
                        StartDate = middleBar.EndDate,
                        SleepModeState = sleep.SleepModeState,
                        Duration = 1,
                        EndDate = middleBar.EndDate.AddMinutes(1)
                    };

                    chartDataList.Add(endBar);

                    #endregion
                }
            }

            // The closing key is the largest rounded end, and every loop bucket starts before its
            // own sample's rounded end, so this Add never meets an existing key. The closing bar
            // spans 1 minute by its dates but carries Duration 30.
            if (collectionData.Any())
            {
                var closingBucket = new List<SleepModeChartData>();

                chartMainContents.Add(lastDateTime, closingBucket);

                SleepModeChartData closingBar = new SleepModeChartData();
                closingBar.StartDate = lastDateTime;
                closingBar.SleepModeState = lastSleepState;
                closingBar.Duration = 30;
                closingBar.EndDate = closingBar.StartDate.AddMinutes(1);

                closingBucket.Add(closingBar);
            }

            return chartMainContents;
        }

        /// <summary>
        /// Gives the minutes of the sample inside the 30-minute bucket starting at currentDateTime,
        /// using the TimeSpan Minutes component and capping at 30. If the bucket holds both start
        /// and end, it is end minus start; if it holds the end, 30 minus the overshoot; if it holds
        /// the start, bucket end minus start; otherwise 30.
        /// </summary>
        double GetSleepModeChartDuration(DateTime currentDateTime, DateTime realStartDate, SleepModeData data)
        {
            var duration = 0.0;

            // pri prvej kolekcií zobrazené časy máju odväzanie od začiatočného dátumu reálneho
            // pri poslednej kolekcií časy máju odväzanie od koncového dátumu reálneho

            if (currentDateTime < realStartDate && currentDateTime.AddMinutes(30) > data.EndDate.ToLocalTime())
            {
                duration = (data.EndDate.ToLocalTime() - realStartDate).Minutes;
            }
            else if ((currentDateTime.AddMinutes(30) > data.EndDate.ToLocalTime()))
            {
                duration = 30 - (currentDateTime.AddMinutes(30) - data.EndDate.ToLocalTime()).Minutes;
            }
            else if (currentDateTime < realStartDate)
            {
                duration = (currentDateTime.AddMinutes(30) - realStartDate).Minutes;
            }
            else
            {
                duration = 30;
            }

            if (duration > 30)
                duration = 30;

            return duration;
        }

        /// <summary>
        /// Ends the sample's piece at the bucket end or at the sample's local end, whichever comes
        /// first.
        /// </summary>
        DateTime GetSleepModeChartEndDate(DateTime currentDateTime, DateTime realStartDate, SleepModeData data)
        {
            if (currentDateTime.AddMinutes(30) > data.EndDate.ToLocalTime())
            {
                return data.EndDate.ToLocalTime();
            }

            return currentDateTime.AddMinutes(30);
        }

        /// <summary>
        /// Rounds down to the half hour: 02:47 gives 02:30 and 02:10 gives 02:00. Seconds are kept.
        /// </summary>
        DateTime GetSleepModeChartStartDate(DateTime dateTime)
        {
            if (dateTime.Minute == 0 || dateTime.Minute == 30)
            {
                return dateTime;
            }

            if (dateTime.Minute > 30)
            {
                return dateTime.AddMinutes(-(dateTime.Minute - 30));
            }

            return dateTime.AddMinutes(-dateTime.Minute);
        }

        /// <summary>
        /// Rounds up to the half hour: 02:47 gives 03:00 and 02:10 gives 02:30. Exact :00 or :30
        /// stays, and seconds are kept.
        /// </summary>
        DateTime GetSleepModeChartEndDate(DateTime dateTime)
        {
            if (dateTime.Minute == 0 || dateTime.Minute == 30)
            {
                return dateTime;
            }

            if (dateTime.Minute > 30)
            {
                return dateTime.AddMinutes(60 - dateTime.Minute);
            }

            return dateTime.AddMinutes(30 - dateTime.Minute);
        }

        #endregion

        #region LIST PAGES

        /// <summary>
        /// Filters on the stored StartDate and EndDate days, so a record must start on or after
        /// dateFrom's day and end on or before dateTo's day. The row times are shown in local time.
        /// </summary>
        public DataListItem[] GetStepsListData(DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            return Steps
                .Where(i => i.DataSource == source && i.StartDate.Date >= dateFrom.Date && i.EndDate.Date <= dateTo.Date)
                .Select(i => new DataListItem()
                {
                    StartDate = i.StartDate.ToLocalTime(),
                    EndDate = i.EndDate.ToLocalTime(),
                    Value = i.Steps,
                    SourceData = i,
                    HealthType = HealthType.Steps
                }).ToArray();
        }

        public DataListItem[] GetDistanceListData(DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            return Distances
                .Where(i => i.DataSource == source && i.StartDate.Date >= dateFrom.Date && i.EndDate.Date <= dateTo.Date)
                .Select(i => new DataListItem()
                {
                    StartDate = i.StartDate.ToLocalTime(),
                    EndDate = i.EndDate.ToLocalTime(),
                    Value = i.Distance,
                    SourceData = i,
                    HealthType = HealthType.Distance
                }).ToArray();
        }

        public DataListItem[] GetHeartrateListData(DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            return HeartRates.Where(i => i.DataSource == source && i.StartDate.Date >= dateFrom.Date && i.EndDate.Date <= dateTo.Date)
                .Select(i => new DataListItem()
                {
                    StartDate = i.StartDate.ToLocalTime(),
                    EndDate = i.EndDate.ToLocalTime(),
                    Value = i.Rate,
                    SourceData = i,
                    HealthType = HealthType.Heartrate
                }).ToArray();
        }

        /// <summary>
        /// Energy rows come from the Steps records, with each value being the steps times
        /// ENERGY_MULTIPLIER.
        /// </summary>
        public DataListItem[] GetEnergyListData(DateTime dateFrom, DateTime dateTo, HealthDataSource source)
        {
            return Steps.Where(i => i.DataSource == source && i.StartDate.Date >= dateFrom.Date && i.EndDate.Date <= dateTo.Date)
                .Select(i => new DataListItem()
                {
                    StartDate = i.StartDate.ToLocalTime(),
                    EndDate = i.EndDate.ToLocalTime(),
                    Value = i.Steps * ENERGY_MULTIPLIER,
                    SourceData = i,
                    HealthType = HealthType.Energy
                }).ToArray();
        }

        /// <summary>
        /// Lists the session's samples in list order, including the filler samples added by
        /// ReloadSleepModeSessions, with SleepState as the value.
        /// </summary>
        public DataListItem[] GetSleepListData(SleepModeListItem sleepModeListItem)
        {
            return sleepModeListItem.SleepModeSessionData.SleepModeDataList
                .Select(i => new DataListItem()
                {
                    StartDate = i.StartDate.ToLocalTime(),
                    EndDate = i.EndDate.ToLocalTime(),
                    Value = i.SleepState,
                    SourceData = i,
                    HealthType = HealthType.Sleep
                }).ToArray();
        }

        /// <summary>
        /// Sport rows carry no value and an EndDate of MinValue; only the start time is set.
        /// </summary>
        public DataListItem[] GetSportListData(SportModeListItem sportModeListItem)
        {
            return sportModeListItem.SportModeSessionData.SportModeDataList
                .Select(i => new DataListItem()
                {
                    StartDate = i.StartDate.ToLocalTime(),
                    EndDate = DateTime.MinValue,
                    SourceData = i,
                    HealthType = HealthType.Sport
                }).ToArray();
        }

        #endregion
        #endregion
    }
}
