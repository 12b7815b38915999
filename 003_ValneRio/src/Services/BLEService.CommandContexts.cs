/*
 * Runs one-shot BLE command exchanges for BLEService through small context objects, each holding a
 * back reference to the service plus the callbacks it reports through. The calibration contexts
 * subscribe to indicatorAdjust.ValueUpdated before writing a four-byte command, and they settle
 * through error or completed when a notification arrives. The battery and record readers instead
 * poll a characteristic with ReadAsync. Every Run or Read clears the shared
 * parent.commandInProgress flag on exit; in the calibration contexts this happens right after the
 * write, before any reply. WriteSuotaSettings chains two SUOTA setup writes, then waits for
 * suotaSetMemDevSet before sending the file on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Extensions;
using ValneRio.Core.NetStandard.Helpers;
using ValneRio.Core.NetStandard.Services;
using Xamarin.Essentials;

namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// Async void, so the caller cannot await it, and an exception from either setup call
        /// escapes to the synchronization context instead of a returned task.
        /// </summary>
        async void WriteSuotaSettings()
        {
            // The GPIO map is awaited before the patch length, so the two setup writes never
            // overlap and always go out in this order.
            await SuotaSetGpioMap();
            await SuotaSetPatchLength();
#pragma warning disable CS4014 // Poiché questa chiamata non viene attesa, l'esecuzione del metodo corrente continua prima del completamento della chiamata
            // Fire-and-forget background poll: WriteSuotaSettings returns as soon as this task is
            // queued, well before the file is sent.
            Task.Run(async () =>
            {
                // Checks the flag once a second with no upper bound; the loop ends only when
                // suotaSetMemDevSet becomes true.
                while (!suotaSetMemDevSet)
                {
                    await Task.Delay(1000);
                }
                // SendSuotaFile is dispatched through IDeviceService to the main thread, since
                // this point runs on a thread-pool thread.
                DependencyContainer.Get<IDeviceService>()
                    .BeginInvokeOnMainThread(SendSuotaFile);
            });
#pragma warning restore CS4014 // Poiché questa chiamata non viene attesa, l'esecuzione del metodo corrente continua prima del completamento della chiamata
        }

        /// <summary>
        /// Carries one battery read: parent supplies batteryReader and the commandInProgress flag,
        /// and callbackLog receives a message plus a level, with -1 for the start notice and -100
        /// for any failure.
        /// </summary>
        private sealed class BatteryReadContext
        {
            public BLEService parent;
            public Action<string, int> callbackLog;

            /// <summary>
            /// Retry path: after 1.5 s it clears the busy flag first, so the repeated
            /// ReadBatteryCommand is not held back by it, then runs ReadAgain on the main thread.
            /// </summary>
            internal async Task ReadAgainAfterDelay()
            {
                await Task.Delay(1500);
                parent.commandInProgress = false;
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(ReadAgain);
            }

            /// <summary>
            /// Calls back into the service with the same callbackLog, so a retry reports to the
            /// same listener as the first attempt.
            /// </summary>
            internal void ReadAgain()
            {
                parent.ReadBatteryCommand(callbackLog);
            }

            /// <summary>
            /// Every exit path clears parent.commandInProgress and ends with one final callbackLog
            /// call carrying either the parsed level or -100.
            /// </summary>
            internal async void Read()
            {
                try
                {
                    LogService.Instance.LogWrite("Read Battery Data");
                    callbackLog.Invoke("[SEQUENT] Read Battery Data", -1);
                    // No characteristic to read: report failure at once with -100 instead of
                    // dereferencing the null reader.
                    if (parent.batteryReader == null)
                    {
                        parent.commandInProgress = false;
                        callbackLog.Invoke("[SEQUENT] Battery Level:ERR", -100);
                        return;
                    }

                    byte[] data = await parent.batteryReader.ReadAsync();
                    if (data != null)
                    {
                        // The hex text is only logged here; the parse below rebuilds the same
                        // string from data.
                        string hex = BitConverter.ToString(data).Replace("-", "");
                        LogService.Instance.LogWrite("Data received: " + hex);
                    }

                    parent.commandInProgress = false;
                    if (data != null)
                    {
                        // Reads the whole payload as one big-endian hex number: {0x4B} gives "4B"
                        // and level 75, {0x00, 0x64} gives "0064" and 100. A payload longer than
                        // four bytes does not fit an int, so TryParse fails and the ERR branch
                        // runs.
                        if (int.TryParse(BitConverter.ToString(data).Replace("-", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int level))
                        {
                            LogService.Instance.LogWrite($"Battery Level:{level}%");
                            callbackLog.Invoke($"[SEQUENT] Battery Level:{level}%", level);
                            return;
                        }
                        parent.commandInProgress = false;
                        callbackLog.Invoke("[SEQUENT] Battery Level:ERR", -100);
                        return;
                    }

                    // Reached when ReadAsync returned null.
                    parent.commandInProgress = false;
                    callbackLog.Invoke("[SEQUENT] Battery Level:ERR", -100);
                }
                catch (Exception ex)
                {
                    // An exception from the read also ends in the -100 callback, after the flag is
                    // cleared so later commands are not blocked.
                    parent.commandInProgress = false;
                    callbackLog.Invoke("[SEQUENT] Battery Level:ERR", -100);
                    LogService.Instance.LogWrite(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Enters calibration on indicatorAdjust: writes four zero bytes and waits for a
        /// notification whose first byte is 170 before calling completed.
        /// </summary>
        private sealed class CalibrateStartContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;

            /// <summary>
            /// The flag is cleared in finally once the write returns, so the outcome arrives later,
            /// through error or completed from OnValueUpdated.
            /// </summary>
            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("Calibrate start");
                    await Task.Delay(100);
                    // Removing before adding keeps a single handler even if Run is called twice on
                    // the same context, so completed cannot fire twice.
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    // Notifications are enabled before the write, so a reply sent in answer to it
                    // is not missed.
                    await parent.indicatorAdjust.StartUpdatesAsync();
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    await parent.indicatorAdjust.WriteAsync(new byte[4]);
                }
                catch (Exception ex)
                {
                    // On failure the handler is detached, so a later notification cannot call
                    // completed after error has been reported.
                    LogService.Instance.LogWrite(ex.ToString());
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    error?.Invoke();
                }
                finally
                {
                    parent.commandInProgress = false;
                }
            }

            /// <summary>
            /// Keeps listening while the device reports 0xFF in the first byte; any other value
            /// detaches the handler and settles the command once.
            /// </summary>
            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                // Reads parent.indicatorAdjust.Value rather than the event args, so it sees
                // whatever value the characteristic holds when the handler runs.
                if (parent.indicatorAdjust.Value != null && parent.indicatorAdjust.Value[0] == 255)
                {
                    LogService.Instance.LogWrite("Calibrate received not ready yet: 0xFF");
                    return;
                }
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    LogService.Instance.LogWrite("Calibrate received null value");
                    error?.Invoke();
                    return;
                }
                // Only 170 (0xAA) counts as success; any other first byte is logged in hex and
                // reported through error.
                if (parent.indicatorAdjust.Value[0] != 170)
                {
                    LogService.Instance.LogWrite("Calibrate received " + parent.indicatorAdjust.Value.ToHexString() + " value");
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }
        }

        /// <summary>
        /// Leaves calibration: writes {2, 0, 0, 0} and treats the next notification with a non-null
        /// value as success.
        /// </summary>
        private sealed class CalibrateStopContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;

            /// <summary>
            /// The first notification after the write settles the command: the handler detaches,
            /// updates are stopped, then error or completed runs. A failure of StopUpdatesAsync is
            /// swallowed so the result is still reported.
            /// </summary>
            internal async void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                try
                {
                    await parent.indicatorAdjust.StopUpdatesAsync();
                }
                catch
                {
                }
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            /// <summary>
            /// Does not call StartUpdatesAsync itself, so a reply arrives only if updates are still
            /// running on indicatorAdjust, as CalibrateStartContext.Run leaves them.
            /// </summary>
            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate stop, set back to time");
                    // Same detach-then-attach as the start context, so this context handles at
                    // most one notification per write.
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 2, 0, 0, 0 });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    error?.Invoke();
                }
                finally
                {
                    // Cleared as soon as the write completes; the reply is handled later by
                    // OnValueUpdated.
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Moves one hand during calibration by writing {1, 1, 1, steps}; steps is a byte, so 0 to
        /// 255 per command. The sibling contexts below differ only in the second byte (1 to 4,
        /// changing with the hand in the class name) and the third (1 for clockwise, 0 for
        /// counter-clockwise).
        /// </summary>
        private sealed class CalibrateHourClockwiseContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;
            public byte steps;

            /// <summary>
            /// Any non-null value counts as success; unlike the start context, the payload content
            /// is not checked.
            /// </summary>
            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                // Detaching before the check means only the first notification after the write is
                // handled.
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            /// <summary>
            /// The write goes out with response, so the await finishes once the device acknowledges
            /// it; the reply notification is handled afterwards by OnValueUpdated.
            /// </summary>
            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate hour CW 2degrees = 1 step");
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 1, 1, 1, steps });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    // Cleared once the write returns or throws, before any reply arrives.
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Counter-clockwise twin of the hour context: third byte 0 instead of 1, otherwise
        /// identical.
        /// </summary>
        private sealed class CalibrateHourCounterClockwiseContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;
            public byte steps;

            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate hour CCW 2degrees = 1 step");
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    // Sends {1, 1, 0, steps}; the 0 in third position is the only difference from
                    // the clockwise hour command.
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 1, 1, 0, steps });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Minute hand: second byte 2, third byte 1 for clockwise.
        /// </summary>
        private sealed class CalibrateMinuteClockwiseContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;
            public byte steps;

            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate minute CW 2degrees = 1 step");
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    // For steps = 5 this sends {1, 2, 1, 5}.
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 1, 2, 1, steps });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Minute hand, counter-clockwise: sends {1, 2, 0, steps}.
        /// </summary>
        private sealed class CalibrateMinuteCounterClockwiseContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;
            public byte steps;

            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate minute CCW 2degrees = 1 step");
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 1, 2, 0, steps });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Left subdial: second byte 3, third byte 1 for clockwise.
        /// </summary>
        private sealed class CalibrateLeftSubdialClockwiseContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;
            public byte steps;

            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate left subdial CW 2degrees = 1 step");
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 1, 3, 1, steps });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Left subdial, counter-clockwise: sends {1, 3, 0, steps}.
        /// </summary>
        private sealed class CalibrateLeftSubdialCounterClockwiseContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;
            public byte steps;

            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate left subdial CCW 2degrees = 1 step");
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 1, 3, 0, steps });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Right subdial: second byte 4, clockwise sends {1, 4, 1, steps}.
        /// </summary>
        private sealed class CalibrateRightSubdialClockwiseContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;
            public byte steps;

            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate right subdial CW 2degrees = 1 step");
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 1, 4, 1, steps });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Right subdial, counter-clockwise: sends {1, 4, 0, steps}.
        /// </summary>
        private sealed class CalibrateRightSubdialCounterClockwiseContext
        {
            public BLEService parent;
            public Action error;
            public Action completed;
            public byte steps;

            internal void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
            {
                parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                if (parent.indicatorAdjust.Value == null)
                {
                    error?.Invoke();
                    return;
                }
                completed?.Invoke();
            }

            internal async void Run()
            {
                try
                {
                    LogService.Instance.LogWrite("[SEQUENT] Calibrate right subdial CCW 2degrees = 1 step");
                    parent.indicatorAdjust.ValueUpdated -= OnValueUpdated;
                    parent.indicatorAdjust.ValueUpdated += OnValueUpdated;
                    parent.indicatorAdjust.WriteType = CharacteristicWriteType.WithResponse;
                    await parent.indicatorAdjust.WriteAsync(new byte[] { 1, 4, 0, steps });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    parent.commandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Reads the movement records for one recordNumber from dataSync: writes a request, reads
        /// packets repeatedly, decodes each 8-byte entry into a DateTime and reports each one as
        /// PROGRESS through syncProgress.
        /// </summary>
        private class DataPacketManager
        {
            /// <summary>
            /// Chooses both the request layout and the date layout below: 255 or less uses the
            /// short form, higher values the long form.
            /// </summary>
            public short recordNumber;

            public BLEService parent;
            public IToastMessage toast;
            public Action<DataSyncEventType, string, DateTime?> syncProgress;

            /// <summary>
            /// Only waits, 1.5 s before record 1 and 100 ms before any other; it sends nothing
            /// itself.
            /// </summary>
            internal async Task SendInternal()
            {
                if (recordNumber == 1)
                {
                    await Task.Delay(1500);
                }
                else
                {
                    await Task.Delay(100);
                }
            }

            /// <summary>
            /// Async void: failures are reported as ERROR through syncProgress and logged, never
            /// thrown to the caller. After the first ConfigureAwait(false) the rest may run on a
            /// thread-pool thread, so syncProgress and toast may be called off the main thread.
            /// </summary>
            internal async void ReadRecordData()
            {
                try
                {
                    LogService.Instance.LogWrite($"[SEQUENT] Record number {recordNumber}.");

                    // The two request forms differ in several bytes; only the last byte carries
                    // the record number.
                    if (recordNumber <= 255)
                    {
                        await parent.dataSync.WriteAsync(new byte[] { 3, 1, 0, 64, 0, 1, 0, 14, 0, 2, 0, (byte)recordNumber }).ConfigureAwait(false);
                    }
                    else
                    {
                        // The cast keeps the low eight bits, so for recordNumber 300 the last byte
                        // is 44.
                        await parent.dataSync.WriteAsync(new byte[] { 3, 2, 0, 64, 3, 1, 0, 14, 0, 2, 5, (byte)recordNumber }).ConfigureAwait(false);
                    }

                    var timeout = DateTime.UtcNow;
                    DateTime initialDate;
                    byte[] data;
                    int eventNumber;

                    var guideStringList = new List<string>();

                    // Up to 1000 reads; a null result makes data.Length throw, which lands in the
                    // catch and reports ERROR.
                    for (int j = 0; j < 1000; j++)
                    {
                        data = await parent.dataSync.ReadAsync().ConfigureAwait(false);
                        timeout = DateTime.UtcNow;
                        // Integer division drops a trailing partial entry: a 20-byte packet yields
                        // two entries and its last 4 bytes are ignored.
                        for (var i = 0; i < data.Length / 8; i++)
                        {
                            LogService.Instance.LogWrite($"[SEQUENT] Data received:{BitConverter.ToString(data)}");
                            // Big-endian 16-bit value from the entry's first two bytes: 0x01 then
                            // 0x02 gives 258.
                            eventNumber = (data[i * 8 + 0] << 8) | data[i * 8 + 1];
                            if (recordNumber <= 255)
                            {
                                // Short form: year is 2000 plus byte 2, then bytes 3 to 7 are
                                // month, day, hour, minute and second; an out-of-range field such
                                // as month 0 or 13 makes the constructor throw and ends the read
                                // through the catch.
                                initialDate = new DateTime(2000 + data[i * 8 + 2], data[i * 8 + 3],
                                    data[i * 8 + 4], data[i * 8 + 5], data[i * 8 + 6], data[i * 8 + 7]);
                            }
                            else
                            {
                                // Long form: bytes 0 and 1 give the full year big-endian, the same
                                // bits read as eventNumber above, and bytes 2 to 6 give month
                                // through second; byte 7 is not used.
                                initialDate = new DateTime((data[i * 8 + 0] << 8) | data[i * 8 + 1], data[i * 8 + 2],
                                    data[i * 8 + 3], data[i * 8 + 4], data[i * 8 + 5], data[i * 8 + 6]);
                            }
                            LogService.Instance.LogWrite($"[SEQUENT] Data received recordNumber:{recordNumber} index:{i} value:{initialDate}.");
                            // Dates are kept in arrival order as DateTimeToString formats them;
                            // only the first one is stored in CloudData.Guide below.
                            guideStringList.Add(parent.DateTimeToString(initialDate));
                            syncProgress?.Invoke(DataSyncEventType.PROGRESS, $"Read movements from {initialDate.ToString("HH:mm:ss dd/MM/yyyy")}.", initialDate);

                            // timeout is reset to UtcNow after each read, and the limit is 10000
                            // seconds; when reached, this branch marks the sync complete, saves
                            // the first collected date and reports SUCCESS.
                            if (DateTime.UtcNow.Subtract(timeout).TotalSeconds >= 10000)
                            {
                                parent.dataSyncComplete = true;
                                // First() cannot fail here, since the current entry was added to
                                // guideStringList just above.
                                Controller.Instance.CloudData.Guide = new GuideData
                                {
                                    Data = guideStringList.First()
                                };

                                toast.ShowElegantToast("Movimenti salvati nella cronologia!");

                                syncProgress?.Invoke(DataSyncEventType.SUCCESS, $"Read data complete.", DateTime.UtcNow);
                                // break leaves only the inner entry loop; the outer read loop
                                // keeps going.
                                break;
                            }
                        }
                    }

                    await Task.Delay(100);
                }
                catch (Exception ex)
                {
                    // Any exception, whether from the write, a null packet or an invalid date,
                    // ends the read with one ERROR event and no SUCCESS.
                    syncProgress?.Invoke(DataSyncEventType.ERROR, $"Read data failed.", null);
                    LogService.Instance.LogException(ex);
                }
            }
        }
    }
}
