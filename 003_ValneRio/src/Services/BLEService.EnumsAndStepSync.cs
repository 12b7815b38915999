/*
 * Reads step records from a connected device one at a time and stores each record's step increase.
 * DataSync requests each record by number over dataSync. It retries a limited number of times on
 * error replies and stops on an end marker or an unrecognized reply. Each record's value is
 * treated as a running counter, so steps are the difference from the previous counter, with
 * special rules for counter resets, new days and the first record. The first record is compared
 * with the last sync date and counter kept in secure storage. Both are saved again after every
 * stored record, so the next run continues from there.
 */
using Newtonsoft.Json;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using static System.Math;
using ValneRio.Core.NetStandard.Enums;
using ValneRio.Core.NetStandard.Pages.SubPages;
using ValneRio.Core.NetStandard.Interfaces;

namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// The underlying type is byte, so casting a member yields its listed byte value.
        /// </summary>
        public enum SportModeStateInfoMode : byte
        {
            None = 0x19,
            Basic = 0x1A,
            Detailed = 0x1B
        }

        /// <summary>
        /// Events passed to syncProgress. The two similar spellings differ: Progress equals
        /// Connecting (1), while PROGRESS equals ReadingData (4). SUCCESS equals Finished (0), and
        /// ERROR equals ErrorNotConnected (5).
        /// </summary>
        public enum DataSyncEventType
        {
            Finished,
            Connecting,
            Connected,
            Reading,
            ReadingData,
            ErrorNotConnected,
            // Names the app uses for the same values.
            DeviceNotConnected = ErrorNotConnected,
            DeviceConnected = Connected,
            Progress = Connecting,
            ReloadDashboard = Reading,
            Data = ReadingData,
            PROGRESS = ReadingData,
            SUCCESS = Finished,
            ERROR = ErrorNotConnected
        }

        /// <summary>
        /// Outcome of a connection attempt. Success and OK both equal Connected (1), and Error
        /// equals NotConnected (2), so a switch can't hold case labels for both names of a pair.
        /// </summary>
        public enum ConnectResult
        {
            BLEOff,
            Connected,
            NotConnected,
            DeviceFound,
            Connecting,
            Incompatible,
            PairNotFound,
            Success = Connected,
            OK = Connected,
            Error = NotConnected
        }

        /// <summary>
        /// Because this is async void, callers can't await it; progress and the end of the sync are
        /// reported only through syncProgress. It starts from the current recordNumber field and
        /// advances that field as records arrive.
        /// </summary>
        private async void DataSync()
        {
            // Keys of records stored during this call, used to skip a record that repeats the same
            // minute and step difference. The list isn't persisted, so duplicates are caught only
            // within one call.
            List<string> records = new List<string>();
            // Counter of the previous record in this call. It starts at 0, so a first record's
            // difference is its whole counter unless the recordNumber 1 rules below replace it.
            int previousSteps = 0;
            // Both values are stored as strings in the Settings area, with the key name used as
            // both id and key; the parse below runs only when both are non-empty.
            string lastSyncDate = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastSyncDate.ToString(), SecureDataStorageRegistrationKeys.LastSyncDate.ToString());
            var lastStepsValue = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastSyncValue.ToString(), SecureDataStorageRegistrationKeys.LastSyncValue.ToString());

            // These defaults, MinValue and 0 steps, remain when nothing is stored or parsing
            // fails.
            DateTime lastSyncDateTime = DateTime.MinValue;
            // At least something is stored in the memory?
            int lastSteps = 0;
            try
            {
                LogService.Instance.LogWrite($"DataSync parsing previous sync date/steps values, (local time)={lastSyncDate}, Steps:{lastStepsValue}");
               
                if (!String.IsNullOrEmpty(lastSyncDate) && !String.IsNullOrEmpty(lastStepsValue))
                {
                    // The format must match the one written after each stored record below.
                    lastSyncDateTime = DateTime.ParseExact(lastSyncDate, "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
                    // It is Local time, because the data is synced to the phone memory.
                    lastSyncDateTime = new DateTime(lastSyncDateTime.Ticks, DateTimeKind.Local);
                    
                    // If this throws, the date parsed above is kept, while lastSteps stays 0.
                    lastSteps = Int32.Parse(lastStepsValue);
                }
            }
            catch (Exception ex)
            {
                // Parse errors are only logged; the sync continues with whatever values were
                // assigned.
                LogService.Instance.LogWrite(ex.ToString());
            }

            LogService.Instance.LogWrite($"DataSync Previous record (local time)={lastSyncDate}, Steps:{lastStepsValue}");
            LogService.Instance.LogWrite($"DataSync Previous record as date (local time)={lastSyncDateTime.ToLocalTime()}, Steps:{lastStepsValue}");
            LogService.Instance.LogWrite($"DataSync Previous record as date (UTC)={lastSyncDateTime.ToUniversalTime()}, Steps:{lastStepsValue}");

            try
            {
                // dataInfoErrorCount counts 0xFF replies and echoed requests together, and
                // resetErrorCount counts 0xE7 replies. Both reset only when a record is parsed, so
                // three retries of each kind are allowed between valid records.
                int dataInfoErrorCount = 0;
                int resetErrorCount = 0;
                // Timestamp of the record on actual step read...
                DateTime previousDateTimeStamp = DateTime.MinValue;

                // The loop exits only by return or exception. recordNumber advances only after a
                // parsed record, so every retry re-requests the same record.
                while (true)
                {
                    LogService.Instance.LogWrite($"Send 0x70, {recordNumber}");
                    // Get sync info, send the sync info CMD 0x70
                    var numArr = BitConverter.GetBytes(recordNumber); 
                    
                    // Only the first two bytes of the number are sent; on little-endian hosts
                    // these are the low and high byte. For example, recordNumber 258 sends 0x70,
                    // 0x02, 0x01, and numbers above 65535 wrap.
                    await dataSync.WriteAsync(new byte[] { 0x70, numArr[0], numArr[1] });

                    // The wait before the read is 1500 ms for record 1 and 100 ms for every later
                    // record.
                    await Task.Run(async () =>
                    {
                        if (recordNumber == 1)
                        {
                            await Task.Delay(1500);
                        }
                        else
                        {
                            await Task.Delay(100);
                        }
                    });

                    byte[] response = await dataSync.ReadAsync();
                    // Hex text without separators, used for the log and for the end-marker
                    // comparison below.
                    var responseHexString = BitConverter.ToString(response).Replace("-", "");

                    LogService.Instance.LogWrite($"Received: {responseHexString}");


                    // For a reply starting with 0xFF, the first three occurrences bump the counter
                    // and retry. The fourth shows the sync_sport_mode_running toast and returns.
                    if (response != null && response.Length >0 && response[0] == 0xff)
                    {
                        if (dataInfoErrorCount < 3)
                        {
                            dataInfoErrorCount++;
                        }
                        else
                        {
                            LogService.Instance.LogWrite($"It is too much errors on sync, cancel here...");
                            toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                            return;
                        }

                        LogService.Instance.LogWrite("Received error 0xFF, re-read the data again");
                        continue;
                    }
                    // Same retry rule for replies starting with 0xE7, but with its own counter.
                    if (response != null && response.Length > 0 && response[0] == 0xe7)
                    {
                        if (resetErrorCount < 3)
                        {
                            resetErrorCount++;
                        }
                        else
                        {
                            LogService.Instance.LogWrite($"It is too much errors on sync, cancel here...");
                            toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                            return;
                        }

                        LogService.Instance.LogWrite("Received error 0xE7, re-read the data again");
                        continue;
                    }
                    // A three-byte reply that only echoes the requested number counts against the
                    // 0xFF counter. A three-byte reply carrying a different number falls through
                    // to the checks below.
                    if (response != null && response.Length > 0 && response.Length == 3 && (response[0] == 0x70 || response[0] == 0x71))
                    {
                        if (response[1] == numArr[0] && response[2] == numArr[1])
                        {
                            if (dataInfoErrorCount < 3)
                            {
                                dataInfoErrorCount++;
                            }
                            else
                            {
                                LogService.Instance.LogWrite($"It is too much errors on sync, cancel here...");
                                toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                                return;
                            }

                            LogService.Instance.LogWrite("Received error data, same as sent out, re-read the data again");
                            continue;
                        }
                    }
                    // The exact reply 71FFFF ends the sync; returning here still runs the finally
                    // block.
                    if (responseHexString == "71FFFF")
                    {
                        LogService.Instance.LogWrite($"It is 'No data info' ending sync here");
                        return;
                    }
                    else if (response != null && response[0] == 0x71)
                    {
                        // Any other reply starting with 0x71 is parsed as a record. Reading bytes
                        // 5 to 15 requires at least 16 bytes, and a parsed record clears both
                        // retry counters.
                        dataInfoErrorCount = 0;
                        resetErrorCount = 0;
                        // The year byte is an offset from 2000, so a byte of 30 gives 2030.
                        int year = 2000 + response[5];
                        byte month = response[6];
                        byte day = response[7];
                        byte hours = response[8];
                        byte minutes = response[9];
                        byte seconds = response[10];

                        // A zero year byte is replaced with the current UTC year.
                        if (year == 2000)
                        {
                            year = DateTime.UtcNow.Year;
                        }

                        // The record time is taken as UTC. Out-of-range month, day or time bytes
                        // make this throw, which ends the sync through the catch block.
                        DateTime dateTimeStamp = new DateTime(year, month, day, hours, minutes, seconds, DateTimeKind.Utc);
                        LogService.Instance.LogWrite($"DataSync dateTimeStamp={dateTimeStamp:dd.MM.yyyy HH:mm} UTC, lastSyncDate={lastSyncDateTime.ToUniversalTime():dd.MM.yyyy HH:mm} UTC");
                           
                        // Bytes 12 to 15 are read as one big-endian number via their hex text: 00
                        // 00 01 2C becomes 0000012C, which is 300. Hex parsing into int turns
                        // values from 80000000 upward negative.
                        int realSteps = int.Parse(BitConverter.ToString(new byte[]{ response[12], response[13], response[14], response[15] }).Replace("-", ""), NumberStyles.HexNumber,CultureInfo.InvariantCulture);
                        // Previous cached value is from last read step value.
                        int steps = realSteps - previousSteps;

                        // A counter lower than the previous one is handled as a device reset; for
                        // example, a previous 1200 and a real 1 give -1199.
                        if (steps < 0) // Apparently, some reset happend during tracking. Just continue anyway..
                        {
                            LogService.Instance.LogWrite($"DataSync realSteps < 0, reset happened? Assuming realSteps = {realSteps}, prevSteps = {previousSteps}");
                            // There is some reset happend, after Send 0x70 command, first record.
                            // The response: 71 14 0C 0A 14 23 04 2C 00 1B 00 00 01 00 00
                            // The realSteps is 1 , still some steps over midnight if the previousdateTimeStamp is not equal to dateTimeStamp
                            if (recordNumber > 1)
                            {
                                // If an earlier timestamp is known and falls on a different UTC
                                // date, the whole counter counts as the new day's steps; otherwise
                                // the record counts as 1 step.
                                if(previousDateTimeStamp != DateTime.MinValue && previousDateTimeStamp.Date != dateTimeStamp.Date)
                                {
                                    // New day..
                                    previousSteps = 0;
                                    steps = realSteps;
                                    LogService.Instance.LogWrite($"DataSync New day, previousSteps = 0, realSteps = {steps}");
                                }
                                else
                                {
                                    // Same day, reset tracking.
                                    previousSteps = 0;
                                    steps = 1;
                                    LogService.Instance.LogWrite($"DataSync some reset, previousSteps = 0, realSteps = {steps}");
                                }

                            }
                            else
                            {
                                // The response: 71 14 0C 0A 14 23 04 2C 00 1B 00 00 01 00 00
                                // The realSteps is 1 , still some steps over midnight
                                previousSteps = 0;
                                steps = 1;
                                LogService.Instance.LogWrite($"DataSync some reset, record 1, previousSteps = 0, realSteps = {steps}");
                            }
                        }

                        // The dateTimeStamp of the current record, we need to store it to use it in next iteration if realSteps < 0
                        previousDateTimeStamp = dateTimeStamp;

                        // For record 1, the stored last sync decides the baseline, replacing any
                        // steps value set above. Dates are compared as UTC dates, so the day
                        // boundary is midnight UTC.
                        if (recordNumber == 1)
                        {
                            // Convert from Applications' local time to UTC
                            var previousStoredRecordTimeStampUTC = lastSyncDateTime.ToUniversalTime();
                            // This is the time from the stored sync to this record. With nothing
                            // stored, lastSyncDateTime is MinValue, so the result falls into the
                            // over-24-hours branch.
                            long ticks = dateTimeStamp.Ticks - previousStoredRecordTimeStampUTC.Ticks;

                            // A record older than the stored sync contributes 0 steps.
                            if (ticks < 0)
                            {
                                LogService.Instance.LogWrite($"DataSync value is before the last sync, makes no sense, some historic record?");
                                previousSteps = realSteps;
                                steps = 0;
                            }
                            else if (TimeSpan.FromTicks(ticks).TotalHours > 24)
                            {
                                // Big time span, no syncs run in the background too long while some steps already got made...
                                previousSteps = 0;
                                steps = realSteps - previousSteps;
                                if (steps < 0)
                                {
                                    steps = realSteps; // Assume that the value is simply total number of steps anyway
                                }
                                LogService.Instance.LogWrite($"DataSync Big span, previousSteps = 0, realSteps = {steps}");
                            }
                            else if (previousStoredRecordTimeStampUTC.Date != dateTimeStamp.Date)
                            {
                                // New day, new steps, new beginning.
                                previousSteps = 0;
                                steps = realSteps - previousSteps;
                                if (steps < 0)
                                {
                                    steps = realSteps; // Assume that the value is simply total number of steps anyway
                                }
                                LogService.Instance.LogWrite($"DataSync Previous day, previousSteps = 0, realSteps = {steps}");
                            }
                            else
                            {
                                // Same UTC day and within 24 hours: only the increase over the
                                // stored counter counts, so a stored 4000 and a real 4500 give
                                // 500. A smaller counter falls back to the whole counter.
                                previousSteps = lastSteps; // i.e the value from local storage
                                steps = realSteps - previousSteps;
                                if (steps < 0)
                                {
                                    steps = realSteps; // Assume that the value is simply total number of steps anyway
                                }
                                LogService.Instance.LogWrite($"DataSync previousSteps = {previousSteps}, steps = {realSteps}, realSteps = {steps}");
                            }
                        }

                        // Whatever the branches set, previousSteps becomes this record's counter,
                        // so the branches above differ only in steps. The next record is diffed
                        // against this one.
                        previousSteps = realSteps; // Store previous value

                        // This field is updated even when the record turns out below to be a
                        // duplicate.
                        lastReadDateTimeRecord = dateTimeStamp;

                        // The key combines the record's UTC minute and its step difference, as in
                        // ddMMyyyyHHmm-500; two records with the same minute and difference count
                        // as one.
                        var uniqueKey = $"{dateTimeStamp:ddMMyyyyHHmm}-{steps}";
                        // A repeat is reported to progress with its UTC time, is not stored, and
                        // moves to the next record number without the saves below.
                        if (records.Contains(uniqueKey))
                        {
                            syncProgress(DataSyncEventType.ReadingData, $"Steps: {steps}", dateTimeStamp);
                            LogService.Instance.LogWrite($"Record {uniqueKey} already imported");
                            recordNumber++;
                            continue;
                        }
                        else
                        {
                            records.Add(uniqueKey);
                        }

                        // Each record is written as a 30-second interval starting at its UTC
                        // timestamp.
                        await RecordSteps(steps, dateTimeStamp, dateTimeStamp.AddSeconds(30));

                        // The date is written back in the same local-time format that the parse at
                        // the start reads.
                        lastSyncDate = dateTimeStamp.ToLocalTime().ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);

                        // SAVE DATE TO SECURED memory
                        await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastSyncDate.ToString(), SecureDataStorageRegistrationKeys.LastSyncDate.ToString(), lastSyncDate);
                        // The stored value is this record's raw counter, not the difference,
                        // because that is what the same-day branch of the next run subtracts.
                        await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Settings, SecureDataStorageRegistrationKeys.LastSyncValue.ToString(), SecureDataStorageRegistrationKeys.LastSyncValue.ToString(), previousSteps.ToString());
                        // Inform user
                        syncProgress(DataSyncEventType.ReadingData, $"Steps: {steps}", dateTimeStamp.ToLocalTime());
                        LogService.Instance.LogWrite($"Steps: {steps} at {dateTimeStamp:dd.MM.yyyy HH:mm} UTC");
                        
                    }
                    else
                    {
                        // Anything else stops the sync, including a reply starting with 0x70 that
                        // isn't an echo.
                        LogService.Instance.LogWrite("It is not valid data, ending sync here");
                        return;
                    }

                    // This line is reached only after a stored record; duplicates increment before
                    // their own continue.
                    recordNumber++;
                }

            }
            catch (Exception ex)
            {
                // Any exception in the loop is only logged.
                LogService.Instance.LogWrite(ex.ToString());
            }
            finally
            {
                // This runs on every exit from the loop, including the early returns, so
                // commandInProgress is cleared and Finished is reported once.
                commandInProgress = false;
                LogService.Instance.LogWrite("Sync finished.");
                syncProgress(DataSyncEventType.Finished, "", null);
            }
        }

    }
}
