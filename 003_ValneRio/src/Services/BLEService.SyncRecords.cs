/*
 * Pulls recorded heart-rate/sport-mode, sleep and step data off a connected band through the
 * dataSync characteristic, one record per request. The HR and Sleep entry methods refuse to start
 * while commandInProgress is set or dataSync is null. Otherwise they set that flag and run the
 * exchange as an async callback on the main thread, so they return before any data is read; their
 * finally blocks clear the flag and report Finished. Each record is asked for with a three-byte
 * write (command byte and a 16-bit record number) and one read, and the Process methods call
 * themselves for the next number until a no-data marker, an answer they do not accept, or repeated
 * one-byte error replies. Step headers are followed by 20-byte packets of 32-bit running counts in
 * ten-minute slots, turned into deltas against a baseline kept in SecureDataStorageService.
 */
namespace ValneRio.Services
{
    using Newtonsoft.Json;
    using Plugin.BLE.Abstractions;
    using Plugin.BLE.Abstractions.Contracts;
    using Plugin.BLE.Abstractions.EventArgs;
    using Plugin.BLE.Abstractions.Exceptions;
    using ValneRio.Core.NetStandard.Models;
    using ValneRio.Core.NetStandard.Services;
    using ValneRio.Core.NetStandard.Services.Async;
    using ValneRio.Services.BLE;
    using System;
    using System.Collections.Concurrent;
    using System.Globalization;
    using System.Threading.Tasks;
    using Xamarin.Essentials;

    public partial class BLEService
    {
        /// <summary>
        /// Reads the first sport-mode/HR record and hands it to Process51Record, which walks the
        /// remaining records. The syncProgress callback ends with a Finished event either from the
        /// guard, when the command cannot start, or from the finally block once the whole chain has
        /// returned.
        /// </summary>
        protected void DataSyncCommandHR(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
        {
            // A second command while one is running, or no data characteristic yet, is answered
            // with Finished right away so the caller is not left waiting; the running command is
            // left alone.
            if (commandInProgress || dataSync == null)
            {
                syncProgress.Invoke(DataSyncEventType.Finished, "", default);
                return;
            }
            deviceLastUsedDateTime = DateTime.Now;
            // Set before the main-thread callback is queued, so a call arriving before that
            // callback starts is already turned away by the guard above.
            commandInProgress = true;

            LogService.Instance.LogWrite("Read DataSync SportMode/HR");
            syncProgress.Invoke(DataSyncEventType.Reading, "", default);
            // Separate budgets for the two one-byte error replies; each allows three re-reads, so
            // the fourth reply of the same kind cancels the sync.
            var retryErrorFF = 0;
            var retryErrorE7 = 0;
            var toast = DependencyContainer.Get<IToastMessage>();

            // The lambda is async, so this method returns as soon as the work is queued; the
            // writes and reads run as continuations, and commandInProgress stays set until the
            // finally below.
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    byte[] sportModeAnswer;
                    string sportModeAnswerHex;
                    do
                    {
                        LogService.Instance.LogWrite("Send 0x50, 0x01, 0x00");
                        // Command 0x50 with record number 1 as two bytes, low byte first, the same
                        // layout BitConverter.GetBytes gives on little-endian hardware for later
                        // records in Process51Record.
                        await dataSync.WriteAsync(new byte[] { 0x50, 0x01, 0x00 });
                        sportModeAnswer = await dataSync.ReadAsync();
                        sportModeAnswerHex = BitConverter.ToString(sportModeAnswer).Replace("-", "");
                        LogService.Instance.LogWrite("Received: " + sportModeAnswerHex);
                        // The exact answer 51 FF FF means there is no record; returning here still
                        // runs the finally, so the caller gets Finished.
                        if (sportModeAnswerHex == "51FFFF")
                        {
                            //no data is there might not be any data or the data structure is limited and first part is oud of it.
                            LogService.Instance.LogWrite($"It is 'No data info' ending SportMode/HR sync here");
                            return;
                        }
                        // A lone 0xFF byte is taken as a passing error and the same request is
                        // written again. Counting: replies one to three raise retryErrorFF to 3
                        // and retry, the fourth shows the toast and gives up.
                        if (sportModeAnswer is {Length: 1} && sportModeAnswer[0] == 0xFF)
                        {
                            if (retryErrorFF < 3)
                            {
                                retryErrorFF++;
                            }
                            else
                            {
                                LogService.Instance.LogWrite("It is too much errors on sync, cancel here...");
                                toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                                return;
                            }
                            LogService.Instance.LogWrite("Received error 0xFF, re-read the data again");
                            continue;
                        }
                        // A lone 0xE7 is handled the same way with its own counter, so for example
                        // two 0xFF and three 0xE7 replies can all be retried within one loop.
                        if (sportModeAnswer is {Length: 1} && sportModeAnswer[0] == 0xE7)
                        {
                            if (retryErrorE7 < 3)
                            {
                                retryErrorE7++;
                            }
                            else
                            {
                                LogService.Instance.LogWrite("It is too much errors on sync, cancel here...");
                                toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                                return;
                            }
                            LogService.Instance.LogWrite("Received error 0xE7, re-read the data again");
                            continue;
                        }
                        // Any answer that is neither the no-data marker nor a one-byte error ends
                        // the loop.
                        retryErrorFF = 0;
                        retryErrorE7 = 0;
                        break;
                    } while (1 == 1);
                    // Record 1 has just been read, so the chain continues by asking for record 2.
                    short recordNumber = 2;
                    // Eleven bytes is the shortest layout Process51Record reads (date at bytes 4
                    // to 9, heart rate at byte 10); a shorter answer is logged and the sync ends.
                    if (sportModeAnswer is {Length: >= 11})
                    {
                        // Only answers starting with 0x51 with 1 or 3 at byte 3 are processed; any
                        // other value there ends the sync without storing anything.
                        if ((sportModeAnswer[3] == 3 || sportModeAnswer[3] == 1) && sportModeAnswer[0] == 0x51)
                        {
                            await Process51Record(log, sportModeAnswer, recordNumber);
                        }
                        else
                        {
                            LogService.Instance.LogWrite("Data is not in format we require for SportMode/HR '0x51 and then HR info'");
                        }
                    }
                    else
                    {
                        LogService.Instance.LogWrite("Data is not in format we require for SportMode/HR '0x51 and then HR info'");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the BLE calls or from the record chain is only logged;
                    // the finally still releases the command.
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    // Clearing the flag before reporting Finished lets a handler of that event
                    // start the next command straight away without hitting the guard.
                    commandInProgress = false;
                    syncProgress.Invoke(DataSyncEventType.Finished, "", default);
                }
            });
        }

        protected void DataSyncCommandGPS(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
        {
        }

        /// <summary>
        /// Same frame as the HR command for sleep records: command 0x60 asks for record 1, and a
        /// 0x61 answer is handed to Process61Record, which fetches the rest.
        /// </summary>
        protected void DataSyncCommandSleep(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
        {
            if (commandInProgress || dataSync == null)
            {
                syncProgress.Invoke(DataSyncEventType.Finished, "", default);
                return;
            }
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            LogService.Instance.LogWrite("Read DataSync Sleep");

            syncProgress.Invoke(DataSyncEventType.Reading, "", default);
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    LogService.Instance.LogWrite("Send 0x60, 0x01, 0x00");
                    await dataSync.WriteAsync(new byte[] { 0x60, 0x01, 0x00 });
                    // This first read has no retry loop: a one-byte 0xFF or 0xE7 reply fails the
                    // length test below and ends the sleep sync with the format message.
                    var sleepAnswer = await dataSync.ReadAsync();
                    var sleepAnswerHex = BitConverter.ToString(sleepAnswer).Replace("-", "");
                    LogService.Instance.LogWrite("Received: " + sleepAnswerHex);

                    if (sleepAnswerHex == "61FFFF")
                    {
                        //no data is there might not be any data or the data structure is limited and first part is oud of it.
                        LogService.Instance.LogWrite($"It is 'No data info' ending Sleep sync here");
                    }
                    else
                    {
                        short recordNumber = 2;
                        // Eleven bytes covers every field Process61Record reads, bytes 3 to 10.
                        if (sleepAnswer is {Length: >= 11} && sleepAnswer[0] == 0x61)
                        {
                            await Process61Record(log, syncProgress, sleepAnswer, recordNumber);
                        }
                        else
                        {
                            LogService.Instance.LogWrite("Data is not in format we require for Sleep '0x61 and then Sleep info'");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    commandInProgress = false;
                    syncProgress.Invoke(DataSyncEventType.Finished, "", default);
                }
            });
        }

        /// <summary>
        /// Handles one step record answer and asks for the next, recursing while the device keeps
        /// answering with 0x41. Only a 12-byte 0x41 answer is used; anything else returns without a
        /// request. A header of type 0x06 is followed by its own stream of 0x42 packets, read
        /// before the next record is requested.
        /// </summary>
        private async Task Process41Record(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress, byte[] record41data, short nextRecord)
        {
            LogService.Instance.LogWrite("");
            LogService.Instance.LogWrite("---- Process41Record ----");
            var record41dataHex = BitConverter.ToString(record41data).Replace("-", "");
            // The 16-bit record number as two bytes in the platform's byte order, low byte first
            // on little-endian hardware; nextRecord 3 gives 03 00.
            var recordBytes = BitConverter.GetBytes(nextRecord);
            // Headers of any type but 0x06 are passed over and the next record is requested; type
            // 0x02 only gets an extra log line.
            if (record41data is {Length: 12} && record41data[3] != 0x06 && record41data[0] == 0x41)
            {
                if (record41data[3] == 0x02)
                {
                    LogService.Instance.LogWrite($"Record is 41 of type {record41data[3]}, so ignore these [not supported yet], skip to next");
                }
                LogService.Instance.LogWrite($"Sending 0x30, {recordBytes[0]}, {recordBytes[1]}");
                await dataSync.WriteAsync(new byte[] { 0x30, recordBytes[0], recordBytes[1] });
                LogService.Instance.LogWrite($"Read response");
                var data = await dataSync.ReadAsync();
                var dataHex = BitConverter.ToString(data).Replace("-", "");
                LogService.Instance.LogWrite($"Data received: {dataHex}");
                // An answer starting with 0x41 continues the chain with the following record
                // number; any other first byte ends it.
                if (data[0] == 0x41)
                {
                    LogService.Instance.LogWrite("----- Process41Record END ----");
                    await Process41Record(log, syncProgress, data, (short)(nextRecord+1));
                }
                else
                {
                    LogService.Instance.LogWrite("----- Process41Record END ----");
                }
            }
            else if (record41data is {Length: 12} && record41data[3] == 0x06 && record41data[0] == 0x41)
            {
                // Bytes 4 to 9 of the header are year (offset from 2000), month, day, hour, minute
                // and second of the first slot.
                var HDBaseRealYear = record41data[4];
                var HDBaseRealMonth = record41data[5];
                var HDBaseRealDay = record41data[6];
                var HDBaseRealHour = record41data[7];
                var HDBaseRealMin = record41data[8];
                var HDBaseRealSec = record41data[9];
                // A zero year is read as the current UTC year, so a header date of 00 03 15 stands
                // for 15 March of this year.
                if (HDBaseRealYear == 0)
                {
                    HDBaseRealYear = (byte)(DateTime.UtcNow.Year - 2000);
                }

                LogService.Instance.LogWrite($"Read header, position 4-9. Year:{HDBaseRealYear}, Month:{HDBaseRealMonth}, Day:{HDBaseRealDay}, Hour:{HDBaseRealHour}, Min:{HDBaseRealMin}, Sec:{HDBaseRealSec}");
                // Bytes 10 and 11 as one big-endian 16-bit number, taken from hex characters 20 to
                // 23: the byte length of the set. With 00 90 that is 144 bytes, which holds 36
                // four-byte values.
                var HDDetailDataArray = int.Parse(record41dataHex.Substring(20, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                var numberOfRecords042 = HDDetailDataArray / 4;
                LogService.Instance.LogWrite($"Number of records in set by position 10-11: {numberOfRecords042}");
                LogService.Instance.LogWrite($"Create timestamp for records");

                // These bounds block the values that would make the DateTime constructor throw
                // out of range: month 0 or day 0 (an empty slot) and a day past the month's end too.
                if (HDBaseRealYear > 99 || HDBaseRealMonth < 1 || HDBaseRealMonth > 12 || HDBaseRealDay < 1 || HDBaseRealDay > DateTime.DaysInMonth(2000 + HDBaseRealYear, HDBaseRealMonth) || HDBaseRealMin > 59 || HDBaseRealHour > 23 || HDBaseRealSec > 59)
                {
                    LogService.Instance.LogWrite($"Data is wrong, too large value for datetime to be created. Skipping sync.");
                    return;
                }

                var dateTimeStamp = new DateTime(2000 + HDBaseRealYear, HDBaseRealMonth, HDBaseRealDay, HDBaseRealHour, HDBaseRealMin, HDBaseRealSec, DateTimeKind.Utc);
                // The progress text shows day, month and time, for example 05.03. 14:20, and the
                // header time is passed as the event date.
                syncProgress.Invoke(DataSyncEventType.ReadingData, "Reading data for" + Environment.NewLine + $"{dateTimeStamp.Day:00}" + "." + $"{dateTimeStamp.Month:00}" + ". " + $"{dateTimeStamp.Hour:00}" + ":" + $"{dateTimeStamp.Minute:00}", dateTimeStamp);
                var moreData = true;
                var counter = 0;
                var dataRestString = "";
                // Baseline pair of time and running count, shared across syncs through storage;
                // every change below is written back at once, so a sync cut off midway keeps the
                // last slot it handled.
                var lastRecord = SecureDataStorageService.Instance.LastRecordSteps;
                if (lastRecord.dateTime != null)
                {
                    LogService.Instance.LogWrite($"Last record data {lastRecord.dateTime.Value.ToString("dd.MM HH:mm")} = {lastRecord.steps.Value}");
                    // The baseline resets when the header falls on a later date (a month change
                    // too); an older set read again leaves it. The new baseline is a minute before
                    // the header, so the first slot is stored from the header time, apart from the
                    // next slot's start.
                    if (lastRecord.dateTime.Value.Date < dateTimeStamp.Date)
                    {
                        lastRecord.dateTime = dateTimeStamp.AddMinutes(-1);
                        lastRecord.steps = 0;
                        SecureDataStorageService.Instance.LastRecordSteps = lastRecord;
                        LogService.Instance.LogWrite($"Last record data reset {lastRecord.dateTime.Value.ToString("dd.MM HH:mm")} = {lastRecord.steps.Value}");
                    }
                }
                // Each pass only reads, with no request written, until the 42 FF FF end marker or
                // an answer that is not a data packet.
                while (moreData)
                {
                    LogService.Instance.LogWrite($"Read more data");
                    var data = await dataSync.ReadAsync();
                    var dataHex = BitConverter.ToString(data).Replace("-", "");
                    LogService.Instance.LogWrite($"Data received: {dataHex}");
                    if (data is {Length: 3} && data[0] == 0x42 && data[1] == 0xFF && data[2] == 0xFF)
                    {
                        LogService.Instance.LogWrite($"There are no more data");
                        moreData = false;
                    }
                    else if (data is {Length: 20} && data[0] == 0x42)
                    {
                        LogService.Instance.LogWrite($"OK. There is exactly 20 bytes in the response, parse it and store to DB");
                        var checkNumber = dataHex.Substring(0, 2);
                        var currentPosition = dataHex.Substring(2, 2);
                        var nextPosition = dataHex.Substring(4, 2);
                        // Values are taken from hex character 4 on, that is bytes 2 to 19: 36 hex
                        // characters per packet.
                        var timerp1 = dataHex.Substring(4);
                        LogService.Instance.LogWrite($"Record row with rest data: {dataRestString + timerp1}");
                        

                        // Values can span packets, so the characters left over from the previous
                        // packet are put in front.
                        var record = dataRestString + timerp1;

                        // Cuts eight-character values while more than eight characters remain; a
                        // remainder of exactly eight waits for the next packet. Trace: 36
                        // characters give four values and leave 4; the next packet makes 40, gives
                        // four and leaves 8; the next makes 44, gives five and leaves 4. A
                        // remainder left when the end marker arrives is not parsed.
                        while (record.Length > 8)
                        {
                            counter++;
                            var stepsString = record.Substring(0, 8);
                            LogService.Instance.LogWrite($"Reading, StepsString: {stepsString}");
                            // Eight hex digits parse as a signed 32-bit value, so FFFFFFFF becomes
                            // -1, which the steps > 0 test below leaves out.
                            var steps = int.Parse(stepsString, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            // Slots are ten minutes apart from the header time: the third value
                            // belongs to the header time plus 20 minutes.
                            var timeStamp = dateTimeStamp.AddMinutes((counter - 1) * 10);
                            var key = timeStamp.ToString("dd.MM HH:mm");
                            LogService.Instance.LogWrite($"Steps: {key} = {steps}");
                            // Values past the count from bytes 10 and 11 (36 in the example above)
                            // are only logged.
                            if (counter <= numberOfRecords042)
                            {
                                // The key holds day, month and time but no year, and a slot whose
                                // key is already in stepsLog is skipped.
                                if (!stepsLog.ContainsKey(key))
                                {
                                    stepsLog.Add(key, steps);
                                    syncProgress.Invoke(DataSyncEventType.ReadingData, "Reading data for" + Environment.NewLine + $"{timeStamp.Day:00}" + "." + $"{timeStamp.Month:00}" + ". " + $"{timeStamp.Hour:00}" + ":" + $"{timeStamp.Minute:00}", timeStamp);
                                    lastReadDateTimeRecord = timeStamp;
                                    // Slots more than five minutes past the current UTC time are
                                    // logged and not stored.
                                    if (timeStamp <= DateTime.UtcNow.AddMinutes(5))
                                    {
                                        // Zero-step slots store nothing and leave the baseline
                                        // where it is, so the next non-zero slot's delta spans
                                        // from the last stored time.
                                        if (steps > 0)
                                        {
                                            // With no baseline the value is stored whole for its
                                            // ten-minute slot (start to start plus 9 minutes) and
                                            // becomes the baseline.
                                            if (lastRecord.dateTime == null)
                                            {
                                                await RecordSteps(steps, timeStamp, timeStamp.AddMinutes(9));
                                                lastRecord = (timeStamp, steps);
                                                SecureDataStorageService.Instance.LastRecordSteps = lastRecord;
                                            }
                                            else
                                            {
                                                #region same
                                                // Values are running totals, so only the growth
                                                // since the baseline is stored, spread from a minute
                                                // after the baseline time to this slot. Example:
                                                // baseline 08:00 = 1200 and slot 08:10 = 1500 give
                                                // 300 steps for 08:01 to 08:10 and a new baseline of
                                                // 08:10 = 1500.
                                                var add = steps - lastRecord.steps.Value;
                                                if (add > 0)
                                                {
                                                    LogService.Instance.LogWrite($"RecordSteps:{timeStamp.ToString("dd.MM HH:mm")} = {add}");
                                                    await RecordSteps(add, lastRecord.dateTime.Value.AddMinutes(1), timeStamp);
                                                    lastRecord = (timeStamp, steps);
                                                    SecureDataStorageService.Instance.LastRecordSteps = lastRecord;
                                                }
                                                #endregion
                                                else if (add < 0)
                                                {
                                                    // For a count below the baseline, the gap is
                                                    // measured against the stored baseline time; the
                                                    // value is stored whole only if the slot is not in
                                                    // the future and more than 30 minutes later,
                                                    // otherwise nothing is stored and the baseline is
                                                    // kept.
                                                    var timespan = TimeSpan.FromTicks((timeStamp.Ticks) - (SecureDataStorageService.Instance.LastRecordSteps.dateTime.Value.Ticks));
                                                    if (timeStamp <= DateTime.UtcNow && timespan.TotalMinutes > 30)
                                                    {
                                                        LogService.Instance.LogWrite($"RecordSteps:{timeStamp.ToString("dd.MM HH:mm")} = {steps}");
                                                        await RecordSteps(steps, timeStamp, timeStamp.AddMinutes(9));
                                                        lastRecord = (timeStamp, steps);
                                                        SecureDataStorageService.Instance.LastRecordSteps = lastRecord;
                                                    }
                                                }
                                                else
                                                {
                                                    // An unchanged count only moves the baseline time
                                                    // forward, so the next delta starts after this slot.
                                                    lastRecord = (timeStamp, steps);
                                                    SecureDataStorageService.Instance.LastRecordSteps = lastRecord;
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        LogService.Instance.LogWrite($"[record in future] ----");
                                    }
                                }
                                else
                                {
                                    LogService.Instance.LogWrite($"[record already processed] ----");
                                }
                            }
                            else
                            {
                                LogService.Instance.LogWrite($"[record in unset data range] ----");
                            }

                            record = record.Substring(8);
                        }

                        dataRestString = record;
                        LogService.Instance.LogWrite($"Reading, Rest: {dataRestString}");
                    }
                    else
                    {
                        LogService.Instance.LogWrite($"Reading, no more data");
                        moreData = false;
                    }
                }
                LogService.Instance.LogWrite($"Reading finished, send end of data sync command");
                LogService.Instance.LogWrite($"Sending 0x30, {recordBytes[0]}, {recordBytes[1]}");
                // After the set, the same record number is requested with 0x30, as for a skipped
                // header, and a 0x41 answer continues the chain with nextRecord + 1.
                await dataSync.WriteAsync(new byte[] { 0x30, recordBytes[0], recordBytes[1] });
                LogService.Instance.LogWrite($"Read response");
                var endData = await dataSync.ReadAsync();
                var endDataHex = BitConverter.ToString(endData).Replace("-", "");
                LogService.Instance.LogWrite($"Data received: {endDataHex}");
                if (endData[0] == 0x41)
                {
                    LogService.Instance.LogWrite("----- Process41Record END ----");
                    await Process41Record(log, syncProgress, endData, (short)(nextRecord+1));
                }
                else
                {
                    LogService.Instance.LogWrite("----- Process41Record END ----");
                }
            }
        }

        /// <summary>
        /// Stores one sport-mode/HR record, then requests record nextRecord and recurses with the
        /// number one higher while answers keep the 0x51 layout. The caller must pass at least 11
        /// bytes. Any exception, for example from an impossible date, is logged and ends the chain
        /// at this record.
        /// </summary>
        private async Task Process51Record(Action<string> log, byte[] record51data, short nextRecord)
        {
            var toast = DependencyContainer.Get<IToastMessage>();
            var retryErrorFF = 0;
            var retryErrorE7 = 0;
            try
            {
                // Default layout: date and time at bytes 4 to 9 and heart rate at byte 10, kept
                // for lengths no case below matches (13 to 15, and 32 or more).
                byte year = record51data[4];
                byte month = record51data[5];
                byte day = record51data[6];
                byte hh = record51data[7];
                byte mm = record51data[8];
                byte ss = record51data[9];
                byte heartrate = record51data[10];
                var stepcount = 0;
                int sportModeStatus = 0;
                var recordBytes = BitConverter.GetBytes(nextRecord);
                // Repeats the default reads; an 11-byte answer carries no status and no step
                // count.
                if (record51data.Length == 11)
                {
                    year = record51data[4];
                    month = record51data[5];
                    day = record51data[6];
                    hh = record51data[7];
                    mm = record51data[8];
                    ss = record51data[9];
                    heartrate = record51data[10];
                }

                // The 12-byte layout moves every field one byte right to make room for the
                // sport-mode status at byte 4.
                if (record51data.Length == 12)
                {
                    LogService.Instance.LogWrite($"SportMode Received: New format data");
                    sportModeStatus = record51data[4];
                    year = record51data[5];
                    month = record51data[6];
                    day = record51data[7];
                    hh = record51data[8];
                    mm = record51data[9];
                    ss = record51data[10];
                    heartrate = record51data[11];
                }

                // Lengths 16 to 31 add a big-endian 32-bit step count at bytes 12 to 15, read from
                // hex characters 24 to 31.
                if (record51data.Length >= 16 && record51data.Length < 32)
                {
                    LogService.Instance.LogWrite($"SportMode Received: New format data");
                    sportModeStatus = record51data[4];
                    year = record51data[5];
                    month = record51data[6];
                    day = record51data[7];
                    hh = record51data[8];
                    mm = record51data[9];
                    ss = record51data[10];
                    heartrate = record51data[11];
                    var hexValue = BitConverter.ToString(record51data).Replace("-", "");
                    hexValue = hexValue.Substring(24, 8);
                    stepcount = int.Parse(hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }

                if (year == 0)
                {
                    year = (byte)(DateTime.UtcNow.Year - 2000);
                }

                // Month 0, day 0 or any out-of-range field makes this constructor throw, which
                // jumps to the catch and stops further requests.
                var datetime = new DateTime(2000 + year, month, day, hh, mm, ss, DateTimeKind.Utc);

                // Values 0 and 255 are not stored as heart rate; a stored reading covers one
                // minute from its timestamp.
                if (heartrate > 0 && heartrate < 255)
                {
                    await RecordHR(sportModeStatus, heartrate, datetime, datetime.AddMinutes(1));
                    LogService.Instance.LogWrite($"Storing: SportMode/HR record:{heartrate}bpm, {datetime:dd.MM.yyyy HH:mm:ss}");
                }
                // A sport-mode record needs a non-zero status, so the 11-byte layout never
                // produces one.
                if (sportModeStatus > 0)
                {
                    RecordSportModeRecord(sportModeStatus, heartrate, stepcount, datetime);
                    LogService.Instance.LogWrite($"Storing: SportMode/HR record:{sportModeStatus}, {heartrate}bpm, {stepcount}steps, {datetime:dd.MM.yyyy HH:mm:ss}");
                }

                byte[] sportModeAnswer;
                string sportModeAnswerHex;
                // Same retry rules as the first read in DataSyncCommandHR, with fresh counters for
                // each record.
                while (true)
                {
                    LogService.Instance.LogWrite($"Reading next SportMode/HR record: {nextRecord}");
                    // recordBytes was taken before nextRecord is raised below, so this call asks
                    // for the number it was given: the first call, with 2, asks for record 2 and
                    // passes 3 on.
                    await dataSync.WriteAsync(new byte[] { 0x50, recordBytes[0], recordBytes[1] });
                    sportModeAnswer = await dataSync.ReadAsync();
                    sportModeAnswerHex = BitConverter.ToString(sportModeAnswer).Replace("-", "");
                    LogService.Instance.LogWrite("Received: " + sportModeAnswerHex);
                    if (sportModeAnswerHex == "51FFFF")
                    {
                        //no data is there might not be any data or the data structure is limited and first part is oud of it.
                        LogService.Instance.LogWrite($"It is 'No data info' ending SportMode/HR sync here");
                        return;
                    }
                    if (sportModeAnswer is {Length: 1} && sportModeAnswer[0] == 0xFF)
                    {
                        if (retryErrorFF < 3)
                        {
                            retryErrorFF++;
                        }
                        else
                        {
                            LogService.Instance.LogWrite("It is too much errors on sync, cancel here...");
                            toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                            return;
                        }
                        LogService.Instance.LogWrite("Received error 0xFF, re-read the data again");
                        continue;
                    }
                    if (sportModeAnswer is {Length: 1} && sportModeAnswer[0] == 0xE7)
                    {
                        if (retryErrorE7 < 3)
                        {
                            retryErrorE7++;
                        }
                        else
                        {
                            LogService.Instance.LogWrite("It is too much errors on sync, cancel here...");
                            toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                            return;
                        }
                        LogService.Instance.LogWrite("Received error 0xE7, re-read the data again");
                        continue;
                    }

                    break;
                }

                nextRecord++;
                // A shorter answer, or one failing the 0x51 and type test, ends the chain without
                // a log line.
                if (sportModeAnswer is {Length: >= 11})
                {
                    if ((sportModeAnswer[3] == 3 || sportModeAnswer[3] == 1) && sportModeAnswer[0] == 0x51)
                    {
                        await Process51Record(log, sportModeAnswer, nextRecord);
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite(ex.ToString());
            }
        }

        /// <summary>
        /// Stores one sleep record, then asks for record nextRecord with command 0x60 and recurses
        /// with the next number while answers start with 0x61. The caller must pass at least 11
        /// bytes. A date the constructor rejects only skips storing this record; the chain goes on.
        /// </summary>
        private async Task Process61Record(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress, byte[] record61data, short nextRecord)
        {
            var retryErrorFF = 0;
            var retryErrorE7 = 0;
            var toast = DependencyContainer.Get<IToastMessage>();
            // Layout: status at byte 3, date and time at bytes 4 to 8 (no seconds), and an hour
            // and minute at bytes 9 and 10 that are passed to RecordSleepRecord as they are.
            byte status = record61data[3];
            byte year = record61data[4];
            byte month = record61data[5];
            byte day = record61data[6];
            byte hh = record61data[7];
            byte mm = record61data[8];
            byte hhfrom = record61data[9];
            byte mmfrom = record61data[10];
            var recordBytes = BitConverter.GetBytes(nextRecord);
            if (year == 0)
            {
                year = (byte)(DateTime.UtcNow.Year - 2000);
            }

            // A zero month or day marks an empty slot: the chain ends here without asking for more
            // records.
            if (month == 0 || day == 0)
            {
                LogService.Instance.LogWrite($"It is 'No data info' with empty record, ending Sleep sync here");
                return;
            }

            var datetime = DateTime.MinValue;
            // Other impossible values, such as day 31 in April, throw here; datetime stays at
            // MinValue and the test below skips storing.
            try
            {
                datetime = new DateTime(2000 + year, month, day, hh, mm, 0, DateTimeKind.Utc);
            }
            catch (Exception e)
            {
                LogService.Instance.LogWrite($"Ignoring record, error in date");
                LogService.Instance.LogWrite($"Process61Record.Exception: "+e.ToString());
            }
            if (datetime > DateTime.MinValue)
            {
                syncProgress?.Invoke(DataSyncEventType.ReadingData, "Reading date", datetime);
                LogService.Instance.LogWrite("Recording Sleep for Date:" + datetime.ToString("dd.MM.yyyy HH:mm") +", Status: "+status.ToString("X2"));
                RecordSleepRecord(status, hhfrom, mmfrom, datetime);
            }
            byte[] sleepAnswer;
            string sleepAnswerHex;
            while (true)
            {
                // Write and retry rules match Process51Record, with 0x60 and the 61 FF FF no-data
                // reply.
                await dataSync.WriteAsync(new byte[] { 0x60, recordBytes[0], recordBytes[1] });
                sleepAnswer = await dataSync.ReadAsync();
                sleepAnswerHex = BitConverter.ToString(sleepAnswer).Replace("-", "");
                LogService.Instance.LogWrite("Received: " + sleepAnswerHex);
                if (sleepAnswerHex == "61FFFF")
                {
                    //no data is there might not be any data or the data structure is limited and first part is oud of it.
                    LogService.Instance.LogWrite($"It is 'No data info' ending Sleep sync here");
                    return;
                }
                if (sleepAnswer is {Length: 1} && sleepAnswer[0] == 0xFF)
                {
                    if (retryErrorFF < 3)
                    {
                        retryErrorFF++;
                    }
                    else
                    {
                        LogService.Instance.LogWrite("It is too much errors on sync, cancel here...");
                        toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                        return;
                    }
                    LogService.Instance.LogWrite("Received error 0xFF, re-read the data again");
                    continue;
                }

                if (sleepAnswer is {Length: 1} && sleepAnswer[0] == 0xE7)
                {
                    if (retryErrorE7 < 3)
                    {
                        retryErrorE7++;
                    }
                    else
                    {
                        LogService.Instance.LogWrite("It is too much errors on sync, cancel here...");
                        toast.ShortToast(LocalizationService.Instance.GetLocalizedString("sync_sport_mode_running"), ToastMessageViewStyle.Info);
                        return;
                    }
                    LogService.Instance.LogWrite("Received error 0xE7, re-read the data again");
                    continue;
                }

                break;
            }
            // The child call gets the following number, as in Process51Record.
            nextRecord++;

            if (sleepAnswer is {Length: >= 11} && sleepAnswer[0] == 0x61)
            {
                // Each level catches errors from the records below it, so they are logged there
                // and do not reach this record's caller.
                try
                {
                    await Process61Record(log, syncProgress, sleepAnswer, nextRecord);
                }
                catch (Exception e)
                {
                    LogService.Instance.LogWrite($"Ignoring record, error in processing data");
                    LogService.Instance.LogWrite($"Process61Record.Exception: "+e.ToString());
                }
            }
            else
            {
                LogService.Instance.LogWrite("Data is not in format we require for Sleep '0x61 and then Sleep info'");
            }
        }

        /// <summary>
        /// Runs the steps command on the current connection when it can be reused; otherwise stores
        /// it in actionWhenServiceDiscovered and starts a device scan, leaving the run to whatever
        /// invokes that action.
        /// </summary>
        public void DataSyncSteps4(Action<string> log, Action syncFinished)
        {
            // All five conditions must hold to skip the scan: a device in the Connected state,
            // rensavelService and realtimeSensorData set, and CanUseCachedDevice true.
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && rensavelService != null && realtimeSensorData != null && CanUseCachedDevice)
            {
                DataSyncStepsCommand4(log, syncFinished);
                return;
            }

            // Assigning replaces any action already waiting, so only the latest log and
            // syncFinished callbacks are kept.
            actionWhenServiceDiscovered = () =>
            {
                DataSyncStepsCommand4(log, syncFinished);
            };

            // The scan is started on the main thread with a null argument.
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
            {
                ScanForDevice(null);
            });
        }
    }
}
