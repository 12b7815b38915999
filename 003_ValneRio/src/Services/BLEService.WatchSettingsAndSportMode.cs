/*
 * Sends short byte commands to a connected wearable over BLE characteristics and reads its
 * replies, covering power and factory sensor checks, step and notification settings, a find-watch
 * alert, sport-mode control and heart-rate record precision. Most public entry points first check
 * that rensavelDevice is connected, that the characteristic fields they need are set and that
 * CanUseCachedDevice holds. When that check fails, some store their command in
 * actionWhenServiceDiscovered and call ScanForDevice, while others report failure or just call
 * their done callback. The shared commandInProgress flag is set by each command before it starts
 * and cleared when it ends, and many commands refuse to start while it is set. Fire-and-forget
 * commands are queued to the main thread through IDeviceService.BeginInvokeOnMainThread, so the
 * public call returns before the write happens, and results reach the caller only through the log
 * and result callbacks.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Services;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.Models.SampleData;

namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// Powers off through ApolloOffCommand when the device is ready. Otherwise it queues the
        /// same command in actionWhenServiceDiscovered, which holds a single action, so a later
        /// deferred call from any entry point replaces this one.
        /// </summary>
        public void ApolloOff(Action<string> callbackLog)
        {
            // All five conditions must hold, and CanUseCachedDevice is one of them, so a device
            // that is connected can still take the scan path when that flag is false.
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && systemInformationService != null && CanUseCachedDevice)
            {
                callbackLog("[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString());
                ApolloOffCommand(callbackLog);
            }
            else
            {
                // The lambda reads rensavelDevice when it runs, not when it is stored, so the
                // logged id is that of whatever device the field holds at that later moment.
                actionWhenServiceDiscovered = new System.Action(() => {
                    callbackLog("[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString());
                    ApolloOffCommand(callbackLog);
                });

                // Main thread required when call from continuous scan
                DependencyContainer.Get<IDeviceService>()
                  .BeginInvokeOnMainThread(() => {
                      // ScanForDevice gets null, and nothing here runs the stored action; it runs
                      // only when something later invokes actionWhenServiceDiscovered.
                      ScanForDevice(null);
                  });
            }
        }

        /// <summary>
        /// Writes the single byte 0xB4 to systemInformationService. When the flag is set, the call
        /// returns silently with nothing logged, so the caller cannot tell a dropped command from a
        /// sent one.
        /// </summary>
        void ApolloOffCommand(Action<string> callbackLog)
        {
            if (commandInProgress) return;
            deviceLastUsedDateTime = DateTime.Now;
            // The flag is set before the work is queued, so a second command that arrives before
            // the queued lambda runs is already refused.
            commandInProgress = true;

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {

                  LogService.Instance.LogWrite("Apollo Off send 0xB4");
                  callbackLog("[RENSAVEL] Apollo Off send 0xB4");
                  // The flag is cleared in the finally, so a failed write does not block later
                  // gated commands.
                  try
                  {
                      // Exceptions from this write go only to LogService; callbackLog receives no
                      // failure message.
                      await systemInformationService.WriteAsync(new byte[] { 0xB4 });
                  }
                  catch (Exception ex)
                  {
                      LogService.Instance.LogWrite(ex.ToString());
                  }
                  finally
                  {
                      commandInProgress = false;
                  }
              });
        }

        /// <summary>
        /// Unlike the power-off path, this does not scan or defer. A device that is not ready gets
        /// an immediate false through valueCallback.
        /// </summary>
        public void ReadHeartrateQCBlack(Action<string> callbackLog, Action<bool> valueCallback)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && systemInformationService != null && CanUseCachedDevice)
            {
                callbackLog("[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString());
                ReadHeartrateCommandQCBlack(callbackLog, valueCallback);
            }
            else
            {
                callbackLog("[RENSAVEL] Device not connected");
                valueCallback(false);
            }
        }

        /// <summary>
        /// Uses the same readiness check as the black-board test but runs the gray-board command. A
        /// device that is not ready means an immediate false.
        /// </summary>
        public void ReadHeartrateQCGray(Action<string> callbackLog, Action<bool> valueCallback)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && systemInformationService != null && CanUseCachedDevice)
            {
                callbackLog("[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString());
                ReadHeartrateCommandQCGray(callbackLog, valueCallback);
            }
            else
            {
                callbackLog("[RENSAVEL] Device not connected");
                valueCallback(false);
            }
        }

        /// <summary>
        /// Runs a factory check: it writes 0x04, waits, reads one status byte and maps it to pass
        /// or fail. hrCallback gets true only when the reply is non-empty and its first byte is 0.
        /// </summary>
        void ReadHeartrateCommandQCBlack(Action<string> callbackLog, Action<bool> hrCallback)
        {
            if (commandInProgress)
            {
                // A busy call answers false straight away, the same value a failed test gives, and
                // logs nothing.
                hrCallback?.Invoke(false);
                return;
            }

            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            // Starts true and is cleared by an empty reply or any non-zero status. The lambda
            // captures it, so its final value is decided on the main thread.
            bool flagOk = true;

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {

                  try
                  {
                      callbackLog("[RENSAVEL] Black board test (light leak)...");
                      callbackLog("[RENSAVEL] Write 0x04");

                      // If systemInformationService is null, the ?. operator yields a null task.
                      // Awaiting that throws NullReferenceException, and the catch reports false.
                      await systemInformationService?.WriteAsync(new byte[] { 0x04 });

                      // A fixed 2500 ms pause between the test command and the status read, which
                      // keeps commandInProgress set for at least that long.
                      await Task.Delay(2500);

                      callbackLog("[RENSAVEL] Read...");
                      var data = await systemInformationService?.ReadAsync();
                      // A null reply and a zero-length reply both count as failure. Checking the
                      // length first keeps data[0] from throwing.
                      if (data == null || data.Length == 0)
                      {
                          flagOk = false;
                          callbackLog("[RENSAVEL] No data returned");
                          callbackLog("");
                      }
                      else
                      {
                          // Logs the whole reply as uppercase hex without separators before
                          // deciding; for example, the bytes 02 00 log Data=0200.
                          callbackLog("[RENSAVEL] Data=" + BitConverter.ToString(data).Replace("-", ""));
                          // Only the first byte is decoded: 0 is a pass, 1 an INT failure, 2 a
                          // leak failure, and any other value, such as 3, is reported as both
                          // failing. Bytes after the first are logged but otherwise ignored.
                          if (data[0] == 0)
                          {
                              callbackLog("[RENSAVEL] OK");
                              callbackLog("");
                          }
                          else if (data[0] == 1)
                          {
                              flagOk = false;
                              callbackLog("[RENSAVEL] INT test failed");
                              callbackLog("");
                          }
                          else if (data[0] == 2)
                          {
                              flagOk = false;
                              callbackLog("[RENSAVEL] Leak test failed");
                              callbackLog("");
                          }
                          else
                          {
                              flagOk = false;
                              callbackLog("[RENSAVEL] INT and Leak test failed");
                              callbackLog("");
                          }
                      }

                      // If anything above throws before this line, the catch sends false instead.
                      hrCallback?.Invoke(flagOk);
                      callbackLog("[RENSAVEL] HR test finished");
                  }
                  catch (Exception)
                  {
                      hrCallback?.Invoke(false);
                  }
                  finally
                  {
                      commandInProgress = false;
                  }
              });
        }

        /// <summary>
        /// Gray-board counterpart of the black test. It writes 0x03 and reads the same status byte,
        /// and status 2 names an LED failure instead of a leak failure.
        /// </summary>
        void ReadHeartrateCommandQCGray(Action<string> callbackLog, Action<bool> hrCallback)
        {
            if (commandInProgress)
            {
                hrCallback?.Invoke(false);
                return;
            }

            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            bool flagOk = true;

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {
                  try
                  {
                      callbackLog("[RENSAVEL] Gray board test (green led)...");
                      callbackLog("[RENSAVEL] Write 0x03");

                      await systemInformationService?.WriteAsync(new byte[] { 0x03 });

                      await Task.Delay(2500);

                      callbackLog("[RENSAVEL] Read...");
                      var data = await systemInformationService?.ReadAsync();
                      if (data == null || data.Length == 0)
                      {
                          flagOk = false;
                          callbackLog("[RENSAVEL] No data returned");
                          callbackLog("");
                      }
                      else
                      {
                          callbackLog("[RENSAVEL] Data=" + BitConverter.ToString(data).Replace("-", ""));
                          // Status decoding matches the black test: 0 is a pass, 1 an INT failure,
                          // 2 an LED failure, and anything else both.
                          if (data[0] == 0)
                          {
                              callbackLog("[RENSAVEL] OK");
                              callbackLog("");
                          }
                          else if (data[0] == 1)
                          {
                              flagOk = false;
                              callbackLog("[RENSAVEL] INT test failed");
                              callbackLog("");
                          }
                          else if (data[0] == 2)
                          {
                              flagOk = false;
                              callbackLog("[RENSAVEL] LED test failed");
                              callbackLog("");
                          }
                          else
                          {
                              flagOk = false;
                              callbackLog("[RENSAVEL] INT and LED test failed");
                              callbackLog("");
                          }
                      }
                      hrCallback?.Invoke(flagOk);
                      callbackLog("[RENSAVEL] HR test finished");
                  }
                  catch (Exception)
                  {
                      hrCallback?.Invoke(false);
                  }
                  finally
                  {
                      commandInProgress = false;
                  }
              });
        }

        /// <summary>
        /// Uses the same ready-or-defer flow as power-off, but the readiness check requires
        /// epoService instead of systemInformationService.
        /// </summary>
        public void SendCommand4D(Action<string> callbackLog)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && epoService != null && CanUseCachedDevice)
            {
                callbackLog("[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString());
                SendCommand4DCommand(callbackLog);
            }
            else
            {
                // Replaces any earlier deferred command held in actionWhenServiceDiscovered.
                actionWhenServiceDiscovered = new System.Action(() => {
                    callbackLog("[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString());
                    SendCommand4DCommand(callbackLog);
                });

                // Main thread required when call from continuous scan
                DependencyContainer.Get<IDeviceService>()
                  .BeginInvokeOnMainThread(() => {
                      ScanForDevice(null);
                  });
            }
        }

        /// <summary>
        /// Writes 0x4D to epoService. When the flag is set, the call is dropped silently. Unlike
        /// power-off, a failure is reported through callbackLog with the exception message.
        /// </summary>
        void SendCommand4DCommand(Action<string> callbackLog)
        {
            if (commandInProgress) return;
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {
                  // This line is logged before the write, so it appears even when the write later
                  // fails.
                  callbackLog("[RENSAVEL] Send EPO command 0x4D");

                  try
                  {
                      // A failed write is logged as failed, and "done" is not logged.
                      await epoService.WriteAsync(new byte[] { 0x4D });
                  }
                  catch (Exception ex)
                  {
                      // The flag is cleared here as well as below because the return skips the
                      // later reset. Both exits must clear it, or every later gated command would
                      // be refused.
                      commandInProgress = false;
                      callbackLog("[RENSAVEL] Send EPO command 0x4D failed: " + ex.Message);
                      return;
                  }

                  commandInProgress = false;
                  callbackLog("[RENSAVEL] Send EPO command 0x4D done");
              });
        }

        /// <summary>
        /// Writes 0x05 to systemInformationService, reads the reply and passes it to completed as
        /// an uppercase hex string with no separators; for example, the bytes 0A 1B 2C give
        /// "0A1B2C". completed gets null when busy, when the read returns null, or when the write
        /// or read throws.
        /// </summary>
        public void ReadDeviceGuid(Action<string> completed)
        {
            if (commandInProgress)
            {
                completed?.Invoke(null);
                return;
            }

            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            string deviceId = null;

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {
                  LogService.Instance.LogWrite("Read Device Id");
                  try
                  {
                      // No readiness check comes before this, so a null systemInformationService
                      // throws here. The empty catch swallows the exception and completed gets
                      // null.
                      await systemInformationService.WriteAsync(new byte[] { 0x05 });

                      var data = await systemInformationService.ReadAsync();
                      // An empty array is not null, so it produces an empty string rather than
                      // null.
                      if (data != null)
                      {
                          var x = BitConverter.ToString(data).Replace("-", "");
                          LogService.Instance.LogWrite("Device Id=" + x);
                          deviceId = x;
                      }
                      else LogService.Instance.LogWrite("Device Id is null");
                  }
                  catch
                  {
                  }
                  // The flag clears before completed runs, so the callback can start another gated
                  // command right away.
                  commandInProgress = false;
                  completed?.Invoke(deviceId);
              });
        }

        //-------------------------------------------------------------
        // Keep BLE alive
        //-------------------------------------------------------------
        public void StartKeepWatchAlive()
        {
        }

        public void StopKeepWatchAlive()
        {
            keepAlive = false;
        }

        //-------------------------------------------------------------
        // Steps
        //-------------------------------------------------------------
        public async Task ReadTargetSteps(Action<string> callbackLog, Action<int> callbackSteps)
        {
            // Reads the activity-mode characteristic and returns bytes 1 to 4 as the step target.
            // callbackSteps is called exactly once, with 0 when the device is not ready, when
            // busy, when the read returns null or when the hex cannot be parsed.
            int steps = 0;
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && activityMode != null && CanUseCachedDevice)
            {
                // The flag is checked before it is set, so this read does not overlap a command
                // that is already running.
                if (commandInProgress)
                {
                    // A busy read answers 0 through callbackSteps, which callers cannot tell apart
                    // from a real target of 0.
                    callbackLog("[RENSAVEL] Command in progress");
                    callbackSteps(steps);
                    return;
                }

                try
                {
                    commandInProgress = true;

                    callbackLog("[RENSAVEL] Reading target steps");
                    // The value is read straight from the characteristic with no request written
                    // first, unlike the systemInformationService reads, which write a request byte
                    // before reading.
                    var data = await activityMode.ReadAsync();
                    if (data != null)
                    {
                        var ss = BitConverter.ToString(data).Replace("-", "");
                        callbackLog("[RENSAVEL] Data received: " + ss);

                        // Hex character 0 and 1 hold the mode byte, so characters 2 to 9 are bytes
                        // 1 to 4, read big-endian. For example, 01 00 00 27 10 gives "00002710",
                        // which is 10000. A reply shorter than five bytes makes Substring throw;
                        // the catch logs it and the callback gets 0.
                        var stepHex = ss.Substring(2, 8);
                        callbackLog("[RENSAVEL] Target steps Hex: " + stepHex);

                        // Int32.Parse with HexNumber reads the eight digits as a 32-bit pattern,
                        // so values from 80000000 upward come back negative; for example, FFFFFFFF
                        // gives -1.
                        steps = Int32.Parse(stepHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        callbackLog("[RENSAVEL] Target steps: " + String.Format("{0}", steps));
                    }
                    else callbackLog("[RENSAVEL] Read target steps failed: no data");
                }
                catch (Exception ex)
                {
                    callbackLog("[RENSAVEL] Read target steps failed: " + ex.Message);
                }
                finally
                {
                    commandInProgress = false;
                }
            }

            callbackSteps(steps);
        }

        /// <summary>
        /// Packs steps into the five-byte activity-mode frame 01 s1 s2 s3 s4, with the target in
        /// big-endian order. It does not consult commandInProgress before setting it, and it calls
        /// callbackDone on every path, including when the device is not ready.
        /// </summary>
        public async Task SetTargetSteps(int steps, Action<string> callbackLog, Action callbackDone)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && activityMode != null && CanUseCachedDevice)
            {
                try
                {
                    commandInProgress = true;

                    callbackLog("[RENSAVEL] Set target steps to:" + String.Format("{0}", steps));

                    // X8 gives eight uppercase, zero-padded hex digits: 10000 becomes "00002710",
                    // so s1 to s4 are 00 00 27 10 and the frame is 01 00 00 27 10. A negative
                    // target gives its two's-complement pattern; for example, -1 becomes FFFFFFFF.
                    var hex = steps.ToString("X8");
                    Byte s1 = Byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    Byte s2 = Byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    Byte s3 = Byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    Byte s4 = Byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                    // A failure is reported only through callbackLog, and callbackDone still runs
                    // afterwards.
                    await activityMode.WriteAsync(new byte[] { 0x01, s1, s2, s3, s4 });
                }
                catch (Exception ex)
                {
                    callbackLog("[RENSAVEL] Set target steps failed: " + ex.Message);
                }
                finally
                {
                    commandInProgress = false;
                }
            }

            callbackDone();
        }

        /// <summary>
        /// Writes 02 hour minute 00 00 to activityMode. Hour and minute go out as raw bytes, so
        /// 23:30 is sent as 02 17 1E 00 00, and both values are sent as given without range checks.
        /// </summary>
        public async Task SetStepsResetTime(byte hour, byte minute, Action<string> callbackLog, Action callbackDone)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
                && rensavelService != null && activityMode != null && CanUseCachedDevice)
            {
                try
                {
                    commandInProgress = true;
                    callbackLog("[RENSAVEL] Set reset steps time");
                    await activityMode.WriteAsync(new byte[] { 0x02, hour, minute, 0x00, 0x00 });
                }
                catch (Exception ex)
                {
                    callbackLog("[RENSAVEL] Set reset steps time failed: " + ex.Message);
                }
                finally
                {
                    commandInProgress = false;
                }
            }

            callbackDone();
        }

        /// <summary>
        /// Reads the activity-mode value and only logs its fields; callbackDone receives no data.
        /// The expected layout is a mode byte, a four-byte big-endian step target, an hour, a
        /// minute and a notification byte, eight bytes in all.
        /// </summary>
        public async Task ReadStepsResetTime(Action<string> callbackLog, Action callbackDone)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
                && rensavelService != null && activityMode != null && CanUseCachedDevice)
            {
                try
                {
                    commandInProgress = true;

                    callbackLog("[RENSAVEL] Read reset steps time");
                    var data = await activityMode.ReadAsync();
                    if (data != null)
                    {
                        var ss = BitConverter.ToString(data).Replace("-", "");
                        callbackLog("[RENSAVEL] Data received: " + ss);
                        callbackLog("[RENSAVEL] Activity Mode: " + ss.Substring(0, 2));
                        // Hex offsets are 0-1 mode, 2-9 steps, 10-11 hour, 12-13 minute and 14-15
                        // notification. For example, 01 00 00 27 10 17 1E 01 logs mode 01, 10000
                        // steps, 23:30 and notification 01. A shorter reply makes Substring throw
                        // partway through, after some lines are already logged, and the empty
                        // catch hides the error.
                        var stepHex = ss.Substring(2, 8);
                        callbackLog("[RENSAVEL] Target steps Hex: " + stepHex);
                        var steps = Int32.Parse(stepHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        callbackLog("[RENSAVEL] Target steps: " + String.Format("{0}", steps));
                        var timeHour = Int32.Parse(ss.Substring(10, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        var timeMinute = Int32.Parse(ss.Substring(12, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        // The fields are not zero-padded, so 7:05 is logged as 7:5.
                        callbackLog("[RENSAVEL] Steps Reset Time: " + String.Format("{0}:{1}", timeHour, timeMinute));
                        var notificationOnOff = ss.Substring(14, 2);
                        callbackLog("[RENSAVEL] Notification Mode: " + notificationOnOff);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    commandInProgress = false;
                }
            }

            callbackDone();
        }

        /// <summary>
        /// Writes 03, then 01 for on or 00 for off, then three zero bytes. When busy it still calls
        /// callbackDone, so through the callbacks a skipped write looks the same as a completed
        /// one; only the log tells them apart.
        /// </summary>
        public async Task SetNotificationMode(bool notificationOnOff, Action<string> callbackLog, Action callbackDone)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
                && rensavelService != null && activityMode != null && CanUseCachedDevice)
            {
                if (commandInProgress)
                {
                    callbackLog("[RENSAVEL] Command in progress");
                    callbackDone();
                    return;
                }

                try
                {
                    commandInProgress = true;
                    callbackLog("[RENSAVEL] Set notification mode...");
                    // A fixed 250 ms pause before the write, during which the flag already blocks
                    // other gated commands.
                    await Task.Delay(250);

                    await activityMode.WriteAsync(new byte[] { 0x03, notificationOnOff == true ? (byte)0x01 : (byte)0x00, 0x00, 0x00, 0x00 });

                    callbackLog("[RENSAVEL] Done.");
                }
                catch (Exception)
                {
                }
                finally
                {
                    // This clears the flag that this method set above.
                    commandInProgress = false;
                }
            }

            callbackDone();
        }

        //--------------------------------------------------------
        // Find watch
        //--------------------------------------------------------
        public async Task ImmediateAlert(Action<string> callbackLog, Action callbackDone)
        {
            // Writes 0x02 to immediateAlert. The readiness check needs immediateService and
            // immediateAlert instead of rensavelService. Errors are swallowed, so "Done." is
            // logged only after a write that did not throw, and callbackDone runs either way.
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
             && immediateService != null && immediateAlert != null && CanUseCachedDevice)
            {
                if (commandInProgress)
                {
                    callbackLog("[RENSAVEL] Command in progress");
                    callbackDone();
                    return;
                }

                try
                {
                    commandInProgress = true;
                    // The same 250 ms pause before the write as the notification setting.
                    await Task.Delay(250);

                    await immediateAlert.WriteAsync(new byte[] { 0x02 });

                    callbackLog("Done.");
                }
                catch (Exception)
                {
                }
                finally
                {
                    // This clears the flag that this method set above.
                    commandInProgress = false;
                }
            }

            callbackDone();
        }

        //--------------------------------------------------------
        // Sport mode 1
        //--------------------------------------------------------
        public void SportMode1Stop(Action<string> callbackLog)
        {
            // All four sport-mode entry points require both realtimeSensorData and sportMode to be
            // set, though the commands they run write only to sportMode. Otherwise they defer
            // through actionWhenServiceDiscovered, as the power-off call does.
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && realtimeSensorData != null && sportMode != null && CanUseCachedDevice)
            {
                SportMode1StopCommand(callbackLog);
            }
            else
            {
                // Unlike the power-off deferral, this lambda logs no device id, so it does not
                // touch rensavelDevice when it runs.
                actionWhenServiceDiscovered = new System.Action(() => {
                    SportMode1StopCommand(callbackLog);
                });

                // Main thread required when call from continuous scan
                DependencyContainer.Get<IDeviceService>()
                  .BeginInvokeOnMainThread(() => {
                      ScanForDevice(null);
                  });
            }
        }

        public void SportMode2Stop(Action<string> callbackLog)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && realtimeSensorData != null && sportMode != null && CanUseCachedDevice)
            {
                SportMode2StopCommand(callbackLog);
            }
            else
            {
                actionWhenServiceDiscovered = new System.Action(() => {
                    SportMode2StopCommand(callbackLog);
                });

                // Main thread required when call from continuous scan
                DependencyContainer.Get<IDeviceService>()
                  .BeginInvokeOnMainThread(() => {
                      ScanForDevice(null);
                  });
            }
        }

        /// <summary>
        /// mode is passed unchanged as the second byte of the start frame.
        /// </summary>
        public void SportMode1Start(byte mode, Action<string> callbackLog)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && realtimeSensorData != null && sportMode != null && CanUseCachedDevice)
            {
                SportMode1StartCommand(mode, callbackLog);
            }
            else
            {
                actionWhenServiceDiscovered = new System.Action(() => {
                    SportMode1StartCommand(mode, callbackLog);
                });

                // Main thread required when call from continuous scan
                DependencyContainer.Get<IDeviceService>()
                  .BeginInvokeOnMainThread(() => {
                      ScanForDevice(null);
                  });
            }
        }

        public void SportMode1Set(byte mode, Action<string> callbackLog)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && realtimeSensorData != null && sportMode != null && CanUseCachedDevice)
            {
                SportMode1SetCommand(mode, callbackLog);
            }
            else
            {
                actionWhenServiceDiscovered = new System.Action(() => {
                    SportMode1SetCommand(mode, callbackLog);
                });

                // Main thread required when call from continuous scan
                DependencyContainer.Get<IDeviceService>()
                  .BeginInvokeOnMainThread(() => {
                      ScanForDevice(null);
                  });
            }
        }

        public void SportMode2Start(Action<string> callbackLog)
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
               && rensavelService != null && realtimeSensorData != null && sportMode != null && CanUseCachedDevice)
            {
                SportMode2StartCommand(callbackLog);
            }
            else
            {
                actionWhenServiceDiscovered = new System.Action(() => {
                    SportMode2StartCommand(callbackLog);
                });

                // Main thread required when call from continuous scan
                DependencyContainer.Get<IDeviceService>()
                  .BeginInvokeOnMainThread(() => {
                      ScanForDevice(null);
                  });
            }
        }

        /// <summary>
        /// Sends three stop frames, 02 01 00, 02 02 00 and 02 03 00, 250 ms apart. A failed write
        /// skips the frames after it, and the error is swallowed.
        /// </summary>
        void SportMode1StopCommand(Action<string> callbackLog)
        {
            if (commandInProgress) return;
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            callbackLog("[RENSAVEL] Stop Sport Mode 1a (3 bytes 0x02, 0x01, 0x00)");

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {
                  // WithResponse makes each WriteAsync wait for the device's write
                  // acknowledgement. The property stays set on sportMode, so later writes from
                  // other methods use it too.
                  sportMode.WriteType = Plugin.BLE.Abstractions.CharacteristicWriteType.WithResponse;
                  
                  try
                  {
                      await sportMode.WriteAsync(new byte[] { 0x02, 0x01, 0x00 });
                      await Task.Delay(250);

                      await sportMode.WriteAsync(new byte[] { 0x02, 0x02, 0x00 });
                      await Task.Delay(250);

                      // The third frame has no delay after it; the flag clears as soon as this
                      // write completes.
                      await sportMode.WriteAsync(new byte[] { 0x02, 0x03, 0x00 });
                  }
                  catch
                  {

                  }
                  commandInProgress = false;
              });
        }

        /// <summary>
        /// Sends the start frame 01 mode 00. Across these methods, the first byte of a sportMode
        /// frame selects the action: 00 for set, 01 for start and 02 for stop. Errors are
        /// swallowed, and the flag clears after the write.
        /// </summary>
        void SportMode1StartCommand(byte mode, Action<string> callbackLog)
        {
            if (commandInProgress) return;
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            callbackLog(String.Format("[RENSAVEL] Start Sport Mode {0}", mode));

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {
                  try
                  {
                      sportMode.WriteType = Plugin.BLE.Abstractions.CharacteristicWriteType.WithResponse;
                      await sportMode.WriteAsync(new byte[] { 0x01, mode, 0x00 });
                  }
                  catch
                  {

                  }
                  commandInProgress = false;
              });
        }

        /// <summary>
        /// Sends the set frame 00 mode 00; for example, mode 5 sends 00 05 00.
        /// </summary>
        void SportMode1SetCommand(byte mode, Action<string> callbackLog)
        {
            if (commandInProgress) return;
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            callbackLog(String.Format("[RENSAVEL] Set Sport Mode {0}", mode));

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {
                  try
                  {
                      sportMode.WriteType = Plugin.BLE.Abstractions.CharacteristicWriteType.WithResponse;
                      await sportMode.WriteAsync(new byte[] { 0x00, mode, 0x00 });
                  }
                  catch
                  {

                  }
                  commandInProgress = false;
              });
        }

        /// <summary>
        /// Sends the stop frame 02 00 01, followed by a read whose value is discarded. The read
        /// only delays clearing the flag until it completes.
        /// </summary>
        void SportMode2StopCommand(Action<string> callbackLog)
        {
            if (commandInProgress) return;
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            callbackLog("[RENSAVEL] Stop Sport Mode 1a (3 bytes 0x02, 0x00, 0x01)");

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {
                  sportMode.WriteType = Plugin.BLE.Abstractions.CharacteristicWriteType.WithResponse;
                  try
                  {
                      // The write is inside the try, so a failed write skips the read but the
                      // flag still clears.
                      await sportMode.WriteAsync(new byte[] { 0x02, 0x00, 0x01 });

                      await sportMode.ReadAsync();
                  }
                  catch (Exception)
                  {
                      
                  }

                  commandInProgress = false;
              });
        }

        /// <summary>
        /// Sends the start frame 01 00 01, with the same discarded follow-up read as the stop
        /// command.
        /// </summary>
        void SportMode2StartCommand(Action<string> callbackLog)
        {
            if (commandInProgress) return;
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            callbackLog(String.Format("[RENSAVEL] Start Sport Mode 1a (3 bytes 0x01, 0x00, 0x01)"));

            // Main thread required
            DependencyContainer.Get<IDeviceService>()
              .BeginInvokeOnMainThread(async () => {

                  sportMode.WriteType = Plugin.BLE.Abstractions.CharacteristicWriteType.WithResponse;
                  try
                  {
                      // The write is inside the try, so a failed write skips the read but the
                      // flag still clears.
                      await sportMode.WriteAsync(new byte[] { 0x01, 0x00, 0x01 });

                      await sportMode.ReadAsync();
                  }
                  catch (Exception)
                  {
                      
                  }

                  commandInProgress = false;
              });
        }

        public async Task ReadSportModeStateRunning(Action<SportModeStateInfo> responseCallback)
        {
            // Asks sportMode for its state by writing 0xA0 and reading the reply. responseCallback
            // gets null when busy, on an exception, or after repeated 0xA0 or 0xFF one-byte
            // replies. It gets this default, with Mode None, when the read returns null or the
            // reply has any other unexpected length, and a filled object only for a three-byte
            // reply. There is no connection check, so a null sportMode ends in the catch with
            // null.
            var sportModeInfo = new SportModeStateInfo() { Mode = SportModeStateInfoMode.None };

            // This returns before the try, so the finally clears commandInProgress only when this
            // call set it.
            if (commandInProgress)
            {
                responseCallback?.Invoke(null);
                return;
            }

            try
            {

                deviceLastUsedDateTime = DateTime.Now;
                commandInProgress = true;

                // Counts retries. A 0xA0 or 0xFF reply retries while readRetry is 0 or 1, so at
                // most three write-and-read rounds run before the method gives up with null.
                int readRetry = 0;
                while(true)
                {
                    LogService.Instance.LogWrite("ReadSportModeState");

                    sportMode.WriteType = Plugin.BLE.Abstractions.CharacteristicWriteType.WithResponse;
                    // Each round rewrites 0xA0, so a retry repeats the request rather than only
                    // re-reading.
                    await sportMode.WriteAsync(new byte[] { 0xA0 });
                    byte[] data = sportMode.Value;
                    data = await sportMode.ReadAsync();

                    if (data != null)
                    {
                        var state = BitConverter.ToString(data).Replace("-", "");

                        // Sport mode individual bytes
                        if (data.Length == 3)
                        {
                            LogService.Instance.LogWrite("ReadSportModeState:Sport mode info");
                            
                            // The three bytes map in order to mode, running time and remaining
                            // time; for example, 01 0A 05 gives Mode cast from 1, RunningTime 10
                            // and RemainingTime 5.
                            sportModeInfo = new SportModeStateInfo()
                            {
                                Mode = (SportModeStateInfoMode)data[0],
                                RunningTime = data[1],
                                RemainingTime = data[2]
                            };

                            LogService.Instance.LogWrite($"ReadSportModeState:Info Mode:{sportModeInfo.Mode}, RunningTime:{sportModeInfo.RunningTime}, RemainingTime:{sportModeInfo.RemainingTime}");

                            responseCallback?.Invoke(sportModeInfo);
                            return;
                        }
                        // Error reading back command
                        else if (data.Length == 1 && data[0] == 0xA0)
                        {
                            // A single byte equal to the request byte counts as no answer, and the
                            // request is sent again while retries remain.
                            if (readRetry < 2)
                            {
                                LogService.Instance.LogWrite($"ReadSportModeState:No data, Error read 0xA0 back, retrying...");
                                readRetry++;
                                continue;
                            }
                            else
                            {
                                LogService.Instance.LogWrite($"ReadSportModeState:No data, Error read 0xA0 back");
                                responseCallback?.Invoke(null);
                                return;
                            }
                        }
                        // Error reading back command
                        else if (data.Length == 1 && data[0] == 0xFF)
                        {
                            if (readRetry < 2)
                            {
                                LogService.Instance.LogWrite($"ReadSportModeState:No data, Error read 0xA0 back, retrying...");
                                readRetry++;
                                continue;
                            }
                            else
                            {
                                LogService.Instance.LogWrite($"ReadSportModeState:No data, Error read 0xFF back");
                                responseCallback?.Invoke(null);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A null read returns the None default rather than null, so callers see it
                        // as not running rather than as a failure.
                        LogService.Instance.LogWrite("ReadSportModeState:No data (null)");
                        responseCallback?.Invoke(sportModeInfo);
                        return;
                    }

                    // Reached only for a non-null reply that is neither three bytes nor a single
                    // 0xA0 or 0xFF, such as two bytes or an empty array. The loop ends and the
                    // default None state is reported.
                    break;
                }

                LogService.Instance.LogWrite("ReadSportModeState:No data");

                LogService.Instance.LogWrite("ReadSportModeState:Sport mode NOT running");
                responseCallback?.Invoke(sportModeInfo);
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite(ex.ToString());
                responseCallback?.Invoke(null);
            }
            finally
            {
                commandInProgress = false;
            }
        }

        /// <summary>
        /// Writes A2 precision 00 to sportMode, with the enum cast to a byte. Like the step
        /// setters, it does not check commandInProgress first, logs failures only to LogService,
        /// and calls callbackDone whether or not the device was ready.
        /// </summary>
        public async Task SetTargetHRPrecision(HeartRateRecordTime precision, Action callbackDone) // Wear HR Pre
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
                && rensavelService != null && sportMode != null && CanUseCachedDevice)
            {
                try
                {
                    commandInProgress = true;

                    LogService.Instance.LogWrite($"[RENSAVEL] Set target HR precision:{precision}");

                    await sportMode.WriteAsync(new byte[] { 0xA2, (byte)precision, 0x00 });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    commandInProgress = false;
                }
            }

            callbackDone();
        }

        /// <summary>
        /// Sport-session variant with the same flow, but the frame starts with A1 and takes a
        /// WorkoutHeartRateRecordTime value.
        /// </summary>
        public async Task SetTargetHRPrecisionSport(WorkoutHeartRateRecordTime precision, Action callbackDone) // Sport HR Pre
        {
            if (rensavelDevice != null && rensavelDevice.State == Plugin.BLE.Abstractions.DeviceState.Connected
                && rensavelService != null && sportMode != null && CanUseCachedDevice)
            {
                try
                {
                    commandInProgress = true;

                    LogService.Instance.LogWrite($"[RENSAVEL] Set target HR Sport precision:{precision}");

                    await sportMode.WriteAsync(new byte[] { 0xA1, (byte)precision, 0x00 });
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                finally
                {
                    commandInProgress = false;
                }
            }

            callbackDone();
        }
    }
}
