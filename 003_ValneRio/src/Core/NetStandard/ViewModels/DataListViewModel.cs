/*
 * Builds the grouped list of health records shown for one metric and time range. A view model is
 * made in one of three ways: a type, a date range and a data source; or a sleep or sport list
 * item, whose start and end are turned into local time and which fixes the type. Reload asks
 * HealthDataService for the records of that type and arranges them into groups by calendar day,
 * newest first. GetTypeImage and GetTitle map the same type to an image name and a heading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using System.Collections.ObjectModel;

namespace ValneRio.Core.NetStandard.ViewModels
{
    /// <summary>
    /// Collection that also carries a key, used as one day's section with its date label as the
    /// key.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            // Adding to the inner Items list fills the collection without raising change
            // notifications during construction.
            foreach (var item in items)
                this.Items.Add(item);
        }
    }

    public class DataListViewModel : BaseViewModel
    {
        private SportModeListItem _SportModeListItem;
        private SleepModeListItem _SleepModeListItem;
        private HealthType _HealthType;
        private DateTime _DateFrom;
        private DateTime _DateTo;
        private HealthDataSource _HealthDataSource;

        public ObservableCollection<Grouping<string, DataListItem>> ItemsGrouped { get; set; }

        private string _DateToDisplayValue;
        public string DateFromDisplayValue => _DateFrom.ToString("dd MMMM yyyy");
        public string DateToDisplayValue => _DateTo.ToString("dd MMMM yyyy");

        /// <summary>
        /// Used for the range-based metrics; Reload passes the source and both dates straight to
        /// the service.
        /// </summary>
        public DataListViewModel(HealthDataSource healthDataSource, HealthType healthType, DateTime dateTimeFrom, DateTime dateTimeTo)
        {
            _HealthType = healthType;
            _DateFrom = dateTimeFrom;
            _DateTo = dateTimeTo;
            _HealthDataSource = healthDataSource;
        }

        /// <summary>
        /// Sets no data source; Reload for Sleep only passes the sleep item to the service.
        /// </summary>
        public DataListViewModel(SleepModeListItem sleepModeListItem)
        {
            _SleepModeListItem = sleepModeListItem;
            _HealthType = HealthType.Sleep;
            _DateFrom = sleepModeListItem.StartDate.ToLocalTime();
            _DateTo = sleepModeListItem.EndDate.ToLocalTime();
        }

        public DataListViewModel(SportModeListItem sportModeListItem)
        {
            _SportModeListItem = sportModeListItem;
            _HealthType = HealthType.Sport;
            _DateFrom = sportModeListItem.StartDate.ToLocalTime();
            _DateTo = sportModeListItem.EndDate.ToLocalTime();
        }

        /// <summary>
        /// Any type not matched below leaves the empty array, so the result is then an empty
        /// sequence. The query is deferred: the service call runs now, but sorting and grouping run
        /// each time the result is enumerated.
        /// </summary>
        public IEnumerable<Grouping<string, DataListItem>> Reload()
        {
            var items = new DataListItem[0];

            switch (_HealthType)
            {
                case HealthType.Distance:
                    items = HealthDataService.Instance.GetDistanceListData(_DateFrom, _DateTo, _HealthDataSource);
                    break;
                case HealthType.Steps:
                    items = HealthDataService.Instance.GetStepsListData(_DateFrom, _DateTo, _HealthDataSource);
                    break;
                case HealthType.Heartrate:
                    items = HealthDataService.Instance.GetHeartrateListData(_DateFrom, _DateTo, _HealthDataSource);
                    break;
                case HealthType.Energy:
                    items = HealthDataService.Instance.GetEnergyListData(_DateFrom, _DateTo, _HealthDataSource);
                    break;
                case HealthType.Sleep:
                    items = HealthDataService.Instance.GetSleepListData(_SleepModeListItem);
                    break;
                case HealthType.Sport:
                    items = HealthDataService.Instance.GetSportListData(_SportModeListItem);
                    break;
            }

            // GroupBy keeps groups in the order their first item appears, so after the descending
            // sort the newest day comes first and items inside each day stay newest first. Records
            // at 21:00 and 08:00 on one day and 23:00 the day before give two groups, the later
            // day holding 21:00 then 08:00.
            var sortedItems =
                items
                    .OrderByDescending(i => i.StartDate)
                    .GroupBy(i => i.StartDate.Date)
                    .Select(itemGroup => new Grouping<string, DataListItem>(itemGroup.Key.ToString("dd MMMM yyyy"), itemGroup));
            return sortedItems;
        }

        /// <summary>
        /// Distance, steps and heart rate share one image; an unknown type gives an empty name.
        /// </summary>
        public string GetTypeImage()
        {
            switch (_HealthType)
            {
                case HealthType.Distance: return "Activity";
                case HealthType.Steps: return "Activity";
                case HealthType.Heartrate: return "Activity";
                case HealthType.Energy: return "Energy";
                case HealthType.Sleep: return "Sleep";
                case HealthType.Sport: return "Sport";
                default: return "";
            }
        }

        public string GetTitle()
        {
            switch (_HealthType)
            {
                case HealthType.Distance: return "Distance";
                case HealthType.Steps: return "Steps";
                case HealthType.Heartrate: return "Heart rate";
                case HealthType.Energy: return "Energy";
                case HealthType.Sleep: return "Sleep";
                case HealthType.Sport: return "Sport";
                default: return "";
            }
        }
    }
}
