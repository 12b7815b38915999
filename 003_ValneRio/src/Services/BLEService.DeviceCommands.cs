/*
 * Sends commands to a connected BLE wearable and turns its replies into values. Each public entry
 * point first checks the cached connection and the characteristics it needs. If they are usable it
 * runs the matching private command at once; otherwise it stores that command in
 * actionWhenServiceDiscovered and starts ScanForDevice on the main thread, so the command runs
 * once discovery finishes. The private commands share the commandInProgress flag as a
 * one-command-at-a-time gate, do their BLE writes and reads inside BeginInvokeOnMainThread, and
 * most of them stamp deviceLastUsedDateTime. DataSyncStepsCommand4 builds on the realtime sensor
 * read: it takes the device's step total, subtracts the total stored at the last sync, and records
 * the steps and the derived distance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ValneRio.Core.NetStandard.HealtInterface;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using Xamarin.Essentials;
namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// Reads today's step total with sensor code 0x04 and records it as step and distance data
        /// in HealthDataService and the platform health store. It then saves the sync time and the
        /// raw device total, which the next sync subtracts from. The log parameter is not passed
        /// on; the read's log lines go to LogService instead.
        /// </summary>
        private void DataSyncStepsCommand4(Action<string> log, Action syncFinished)
        {
            // A reply with header 0x02 goes to the empty GPS lambda and never reaches the step
            // callback, so syncFinished is not called in that case.
            ReadRealtimeSensorCommand(0x04, (obj) =>
            {
                LogService.Instance.LogWrite(obj);
            },
            async (stepCounter) =>
            {                            
                LogService.Instance.LogWrite($"Read {stepCounter} steps for today");

                // A failed or refused read reports 0 steps: nothing is recorded and the last sync
                // point is kept, so the next sync does not count the day's steps again.
                if (stepCounter == 0)
                {
                    syncFinished?.Invoke();
                    return;
                }

                // Each value uses the same key string for both name arguments. Both are plain
                // strings written at the end of a previous sync.
                var lastSync = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(SecureDataStorageType.Device, SecureDataStorageRegistrationKeys.LastSyncDate.ToString(), SecureDataStorageRegistrationKeys.LastSyncDate.ToString());
                var lastSyncValue = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(SecureDataStorageType.Device, SecureDataStorageRegistrationKeys.LastSyncValue.ToString(), SecureDataStorageRegistrationKeys.LastSyncValue.ToString());

                DateTime lastSyncDate = DateTime.MinValue;
                int lastSyncStepCounter = 0;
                // Both values must be present before either is parsed. If either is missing,
                // lastSyncDate stays DateTime.MinValue, which puts the elapsed time far above 24
                // hours, so a first sync takes the whole-day branch.
                if (!string.IsNullOrEmpty(lastSync) && !string.IsNullOrEmpty(lastSyncValue))
                {
                    // The format must match the one written further down. A stored string in any
                    // other shape makes ParseExact throw inside this async callback, and then
                    // nothing after it runs.
                    lastSyncDate = DateTime.ParseExact(lastSync, "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
                    lastSyncStepCounter = int.Parse(lastSyncValue);
                }

                // The elapsed time since the last sync decides whether the stored total can be
                // subtracted or the device total is taken as the whole day.
                var time = TimeSpan.FromTicks(DateTime.Now.Ticks - lastSyncDate.Ticks);

                // Distance is steps divided by this factor, so 2936 steps give 2.0 and 734 steps
                // give 0.5.
                var coef = 1468f; //steps per km

                var healthService = DependencyContainer.Get<IHealthData>();

                // The stored total is more than a day old, or there is none, so it is not
                // subtracted. The full device count is recorded for the span from midnight today
                // to now.
                if (time.TotalHours > 24)
                {
                    //everything from today
                    var stepData = new StepData()
                    {
                        StartDate = DateTime.Today,
                        EndDate = DateTime.Now,
                        Steps = stepCounter,
                        DataSource = HealthDataSource.Sequent
                    };

                    HealthDataService.Instance.AddStep(stepData);

                    var distance = stepCounter / coef;

                    var distanceData = new DistanceData()
                    {
                        StartDate = DateTime.Today,
                        EndDate = DateTime.Now,
                        Distance = distance,
                        DataSource = HealthDataSource.Sequent
                    };

                    HealthDataService.Instance.AddDistance(distanceData);

                    // Any exception from the health store write is discarded, so the second write
                    // and the saving of the sync point still run.
                    try { await healthService?.SaveToHealtKitAsync(HealthType.Steps, (float)stepData.Steps, stepData.StartDate, stepData.EndDate); } catch (Exception ex) { }
                    try { await healthService?.SaveToHealtKitAsync(HealthType.Distance, (float)distanceData.Distance, distanceData.StartDate, distanceData.EndDate); } catch (Exception ex) { }
                }
                else
                {
                    // Within a day, only the steps since the last sync are recorded, over the span
                    // from lastSyncDate to now. Example: a stored 3000 and a device count of 5000
                    // give 2000 steps. If the device count is lower than the stored one, for
                    // example 1200 after a counter reset against a stored 5000, the full 1200 is
                    // used.
                    var newStepCount = stepCounter;
                    if (lastSyncStepCounter <= stepCounter)
                    {
                        newStepCount = stepCounter - lastSyncStepCounter;
                    }

                    var stepData = new StepData()
                    {
                        StartDate = lastSyncDate,
                        EndDate = DateTime.Now,
                        Steps = newStepCount,
                        DataSource = HealthDataSource.Sequent
                    };
                    HealthDataService.Instance.AddStep(stepData);

                    var distance = newStepCount / coef;

                    var distanceData = new DistanceData()
                    {
                        StartDate = lastSyncDate,
                        EndDate = DateTime.Now,
                        Distance = distance,
                        DataSource = HealthDataSource.Sequent
                    };

                    HealthDataService.Instance.AddDistance(distanceData);

                    try { await healthService?.SaveToHealtKitAsync(HealthType.Steps, (float)stepData.Steps, stepData.StartDate, stepData.EndDate); } catch (Exception ex) { }
                    try { await healthService?.SaveToHealtKitAsync(HealthType.Distance, (float)distanceData.Distance, distanceData.StartDate, distanceData.EndDate); } catch (Exception ex) { }
                }

                // The raw device total is saved, not the increment, so the next subtraction works
                // against the device's own counter. The time is written in the same "dd.MM.yyyy
                // HH:mm" format that ParseExact expects above.
                lastSync = DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
                await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Device, SecureDataStorageRegistrationKeys.LastSyncDate.ToString(), SecureDataStorageRegistrationKeys.LastSyncDate.ToString(), lastSync);
                await SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Device, SecureDataStorageRegistrationKeys.LastSyncValue.ToString(), SecureDataStorageRegistrationKeys.LastSyncValue.ToString(), stepCounter.ToString());

                // This runs only when the step callback fires.
                syncFinished?.Invoke();
            },
            (arg1, arg2) =>
            {
                //GPS callback
            });
        }


        /// <summary>
        /// Sends an alarm code. It needs the alarm characteristic on top of the device, the service
        /// and CanUseCachedDevice. Assigning actionWhenServiceDiscovered replaces any action stored
        /// by an earlier call that has not run yet.
        /// </summary>
        public void Notification(byte code, Action<string> callbackLog, Action finished)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && rensavelService != null && alarm != null && CanUseCachedDevice)
            {
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
                {
                    await NotificationCommand(code, callbackLog, finished);
                });
            }
            else
            {
                actionWhenServiceDiscovered = new Action(() =>
                {
                    DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
                    {
                        await NotificationCommand(code, callbackLog, finished);
                    });
                });

                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    ScanForDevice();
                });
            }
        }


        /// <summary>
        /// Writes the four-byte request A1, code, 00, 00 to the alarm characteristic. Example: code
        /// 5 is sent as A1 05 00 00 and logged as 0b101. Code 0 is sent as 99 instead. This method
        /// does not check commandInProgress, but it clears the flag and calls finished on both
        /// success and failure.
        /// </summary>
        async Task NotificationCommand(byte code, Action<string> callbackLog, Action finished)
        {
            try
            {
                if (code == 0)
                    code = 99;

                var request = new byte[] { 0xA1, code, 0x00, 0x00 };

                LogService.Instance.LogWrite("Setting alarm with code (in binary): 0b" + Convert.ToString(code, 2));
                await alarm.WriteAsync(request);

                commandInProgress = false;
                finished?.Invoke();
            }
            catch (Exception ex)
            {
                commandInProgress = false;
                finished?.Invoke();
            }
        }

        /// <summary>
        /// Reads a heart rate through ReadHeartrateCommand. The direct path needs
        /// realtimeSensorData and sportMode as well as the connection.
        /// </summary>
        public void ReadHeartrate(Action<string> callbackLog, Action<int> valueCallback)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && rensavelService != null && realtimeSensorData != null && sportMode != null && CanUseCachedDevice)
            {
                callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");

                ReadHeartrateCommand(callbackLog, valueCallback);
            }
            else
            {
                // The stored action reads rensavelDevice.Id when it runs, after the scan has set
                // the device, not at the time of this call.
                actionWhenServiceDiscovered = new Action(() =>
                {
                    // Runs after discovery, when rensavelDevice has been set by the scan.
                    callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");
                    ReadHeartrateCommand(callbackLog, valueCallback);
                });

                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    ScanForDevice();
                });
            }
        }

        /// <summary>
        /// Same guard as ReadHeartrate. It forwards the sensor code and both value callbacks to
        /// ReadRealtimeSensorCommand.
        /// </summary>
        public void ReadRealtimeSensor(byte code, Action<string> callbackLog, Action<int> valueCallback, Action<float, float> gpsCallback)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && rensavelService != null && realtimeSensorData != null && sportMode != null && CanUseCachedDevice)
            {
                callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");

                ReadRealtimeSensorCommand(code, callbackLog, valueCallback, gpsCallback);
            }
            else
            {
                actionWhenServiceDiscovered = new Action(() =>
                {
                    callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");
                    ReadRealtimeSensorCommand(code, callbackLog, valueCallback, gpsCallback);
                });

                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    ScanForDevice();
                });
            }
        }

        /// <summary>
        /// Unlike the other entry points, this checks no cached connection. It always stores
        /// RTCCommand and starts a scan.
        /// </summary>
        public void ReadRTC()
        {
            actionWhenServiceDiscovered = new Action(() =>
            {
                RTCCommand();
            });

            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
            {
                ScanForDevice();
            });
        }

        /// <summary>
        /// Writes one code byte without response, reads the characteristic once, and decodes the
        /// reply by its first byte. stepCountCallback receives 0 when a command is already running,
        /// when there is no data, when the reply is shorter than five bytes, when the header is
        /// unknown, and on any exception, so a 0 cannot be told apart from a real count of zero.
        /// </summary>
        void ReadRealtimeSensorCommand(byte code, Action<string> callbackLog, Action<int> stepCountCallback, Action<float, float> gpsCallback)
        {
            if (commandInProgress)
            {
                LogService.Instance.LogWrite("ReadRealtimeSensorCommand.Command already running, cannot read");
                stepCountCallback?.Invoke(0);
                return;
            }

            // The gate is claimed before the work is queued to the main thread, so a second call
            // made before the first one runs is refused.
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    callbackLog?.Invoke($"[SEQUENT] Read from Realtime Sensor Data: 0x0{code} command");

                    //WriteWithoutResponse
                    realtimeSensorData.WriteType = CharacteristicWriteType.WithoutResponse;

                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    await realtimeSensorData?.WriteAsync(new byte[] { code });

                    sw.Stop();
                    callbackLog?.Invoke($"Write took:{sw.ElapsedMilliseconds}ms");

                    sw.Restart();

                    var data = await realtimeSensorData.ReadAsync();

                    sw.Stop();
                    callbackLog?.Invoke($"Read took:{sw.ElapsedMilliseconds}ms");

                    // The flag is cleared right after the read and before decoding, so code
                    // started from the value callbacks can issue a new command.
                    commandInProgress = false;

                    if (data != null)
                    {
                        // Each byte becomes two uppercase hex digits. Example: bytes 04 00 00 12
                        // 34 give "0400001234".
                        var dataString = BitConverter.ToString(data).Replace("-", "");

                        callbackLog?.Invoke($"[SEQUENT] Data received: {dataString}");

                        // Five bytes cover the header plus the four step-counter bytes used by
                        // header 0x04.
                        if (data.Length >= 5)
                        {
                            var header = data[0];
                            if (header == 0x04)
                            {
                                //steps
                                var tempStepCounter = dataString.Substring(2, 8);
                                var steps = int.Parse(tempStepCounter, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                stepCountCallback?.Invoke(steps);
                            }
                            else if (header == 0x00)
                            {
                                //no steps
                                var stepsHex = dataString.Substring(2, 2);
                                var steps = int.Parse(stepsHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                stepCountCallback?.Invoke(steps);
                            }
                            else if (header == 0x02)
                            {
                                //gps
                                var tempGPSData = dataString.Substring(2, 16);
                                // Each 4-byte group is reversed so that its last byte comes first
                                // in the hex string before parsing. On a little-endian host,
                                // GetBytes then puts those bytes back in packet order and ToSingle
                                // reads them as an IEEE float. Example: the packet bytes 00 00 80
                                // 3F give "3F800000", which is 1.0.
                                var ewTemp = tempGPSData.Substring(6, 2) + tempGPSData.Substring(4, 2) + tempGPSData.Substring(2, 2) + tempGPSData.Substring(0, 2);
                                var nsTemp = tempGPSData.Substring(14, 2) + tempGPSData.Substring(12, 2) + tempGPSData.Substring(10, 2) + tempGPSData.Substring(8, 2);
                                float ew = BitConverter.ToSingle(BitConverter.GetBytes(long.Parse(ewTemp, NumberStyles.HexNumber, CultureInfo.InvariantCulture)), 0);
                                float ns = BitConverter.ToSingle(BitConverter.GetBytes(long.Parse(nsTemp, NumberStyles.HexNumber, CultureInfo.InvariantCulture)), 0);
                                gpsCallback?.Invoke(ew, ns);
                            }
                            else
                            {
                                callbackLog?.Invoke("[SEQUENT] Data unknown header");
                                stepCountCallback?.Invoke(0);
                            }
                        }
                        else
                        {
                            callbackLog?.Invoke("[SEQUENT] Data too short, no known format");
                            stepCountCallback?.Invoke(0);
                        }
                    }
                    else
                    {
                        callbackLog?.Invoke("[SEQUENT] No data");
                        stepCountCallback?.Invoke(0);
                    }
                }
                catch (Exception ex)
                {
                    callbackLog?.Invoke("[SEQUENT] Error reading data");
                    stepCountCallback?.Invoke(0);
                    commandInProgress = false;
                }
            });
        }

        /// <summary>
        /// Writes 0x00, then reads about once per second and collects readings whose byte 1 is a
        /// heart rate and byte 2 its quality. Reporting starts once a valid reading arrives with
        /// counter at 20 or more. If counter passes 30 first, 0 is reported whatever the list
        /// holds. Any non-zero header, short reply, null reply or exception ends the command with
        /// 0.
        /// </summary>
        void ReadHeartrateCommand(Action<string> callbackLog, Action<int> hrCallback)
        {
            if (commandInProgress)
            {
                hrCallback?.Invoke(0);
                return;
            }

            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            // Holds each valid reading paired with its quality. It is only read after the loop
            // ends by the break.
            var hrList = new List<(int hr, int quality)>();

            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // The interpolation always produces the text "0x00", matching the byte written
                    // below.
                    callbackLog($"[SEQUENT] Read Heartrate Sensor Data: 0x0{0x00} command");

                    //WriteWithoutResponse
                    realtimeSensorData.WriteType = CharacteristicWriteType.WithoutResponse;

                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    await realtimeSensorData?.WriteAsync(new byte[] { 0x00 });

                    sw.Stop();
                    callbackLog($"Write took:{sw.ElapsedMilliseconds}ms");

                    int counter = 0;
                    while (true)
                    {
                        sw.Restart();
                        var data = await realtimeSensorData.ReadAsync();
                        sw.Stop();

                        callbackLog($"Read took:{sw.ElapsedMilliseconds}ms");

                        // This check follows the read, so a 32nd read (counter 31) is made and
                        // then discarded. The command reaches this point only if every reading
                        // from counter 20 to 30 was 0 or 0xFF.
                        if (counter > 30)
                        {
                            commandInProgress = false;
                            hrCallback?.Invoke(0);
                            return;
                        }

                        if (data != null && data.Length >= 5)
                        {
                            var dataString = BitConverter.ToString(data).Replace("-", "");

                            callbackLog($"[SEQUENT] Data received: {dataString}");

                            if (data[0] == 0x00)
                            {
                                var tempHRString = dataString.Substring(2, 2);
                                var tempHRQuality = dataString.Substring(4, 2);
                                var hr = int.Parse(tempHRString, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                var quality = int.Parse(tempHRQuality, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                                // A value of 0 or 0xFF means the sensor has no reading yet. It
                                // still advances counter, so it counts toward the timeout.
                                if (hr == 0x00 || hr == 0xFF)
                                {
                                    //try after 1sec
                                    await Task.Delay(1000);
                                    counter++;
                                }
                                else
                                {
                                    hrList.Add((hr, quality));

                                    // counter is checked before it is incremented, so the earliest
                                    // break is on the 21st read, which adds its reading first. The
                                    // list is therefore never empty here.
                                    if (counter >= 20)
                                        break;

                                    //try after 1sec
                                    await Task.Delay(1000);
                                    counter++;
                                }
                            }
                            else
                            {
                                commandInProgress = false;
                                hrCallback?.Invoke(0);
                                return;
                            }
                        }
                        else
                        {
                            commandInProgress = false;
                            hrCallback?.Invoke(0);
                            return;
                        }
                    }

                    commandInProgress = false;

                    // Takes the highest quality, and the lowest rate among equal qualities.
                    // Example: (72,50), (75,80), (70,80) give 70.
                    var finalHR = hrList.OrderByDescending(x => x.quality).ThenBy(x => x.hr).FirstOrDefault();
                    hrCallback?.Invoke(finalHR.hr);
                }
                catch (Exception ex)
                {
                    commandInProgress = false;
                    hrCallback?.Invoke(0);
                }
            });
        }

        /// <summary>
        /// Writes six zero bytes to the RTC characteristic, waits five seconds, reads back and only
        /// logs the reply. The gate stays held for the whole wait. Exceptions are printed to the
        /// console, and the flag is cleared afterwards either way.
        /// </summary>
        void RTCCommand()
        {
            if (commandInProgress)
                return;

            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                LogService.Instance.LogWrite("RTC Start (6 bytes 0x00)");

                try
                {
                    await rtc.WriteAsync(new byte[6]);

                    LogService.Instance.LogWrite("RTC Wait 5 secs");

                    await Task.Delay(5000);

                    LogService.Instance.LogWrite("RTC Read data");
                    var data = await rtc.ReadAsync();

                    if(data != null)
                        LogService.Instance.LogWrite($"RTC call data received: {BitConverter.ToString(data).Replace("-", "")}");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }

                commandInProgress = false;
            });
        }

		/// <summary>
		/// Puts the device into demo mode. The direct path needs systemInformationService.
		/// </summary>
		public void DemoMode(Action<string> callbackLog) {
			if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && rensavelService != null && systemInformationService != null && CanUseCachedDevice)
			{
				callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");
				DemoModeCommand(callbackLog);
			}
			else
			{
				actionWhenServiceDiscovered = new Action(() => {
                    callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");
					DemoModeCommand(callbackLog);
				});

                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => {
					ScanForDevice();
				});
			}
		}

		/// <summary>
		/// Sends the single byte 0xB3. A call made while another command is running is dropped
		/// without any callback, and a write failure is swallowed.
		/// </summary>
		void DemoModeCommand(Action<string> callbackLog)
        {
            if(commandInProgress)
            {
                return;
            }
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
			{
                try
                {
                    LogService.Instance.LogWrite("Demo Mode Command send 0xB3");
                    callbackLog($"[SEQUENT] Demo Mode Command send 0xB3");
					await systemInformationService.WriteAsync(new byte[] { 0xB3 });
                }
                catch { }

                commandInProgress = false;
			});
		}

        /// <summary>
        /// The callback takes a log line and a value. The value is "" for progress lines, the
        /// version text on success, or "Err".
        /// </summary>
        public void ReadVersion(Action<string, string> callbackLog)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && rensavelService != null && systemInformationService != null && CanUseCachedDevice)
            {
                callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}", "");
                ReadVersionCommand(callbackLog);
            }
            else
            {
                actionWhenServiceDiscovered = new Action(() =>
                {
                    callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}", "");
                    ReadVersionCommand(callbackLog);
                });

                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                 {
                     ScanForDevice();
                 });
            }
        }

        /// <summary>
        /// Writes 0x00 to the system information characteristic and reads the version. A null
        /// reply, a reply that is too short or an exception is retried after 500 ms, up to three
        /// times, so there are four attempts at most before "Err".
        /// </summary>
        void ReadVersionCommand(Action<string, string> callbackLog)
        {
            if(commandInProgress)
            {
                callbackLog($"[SEQUENT] Version=Err", "Err");
                return;
            }

            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            var retry = 0;

            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                while(true)
                {
                    LogService.Instance.LogWrite("Read Version Check 0x00");
                    callbackLog($"[SEQUENT] Read Version Check 0x00", "");

                    try
                    {
                        Stopwatch sw = new Stopwatch();

                        sw.Start();

                        await systemInformationService.WriteAsync(new byte[] { 0x00 });

                        sw.Stop();
                        callbackLog($"Write took:{sw.ElapsedMilliseconds}ms", "");

                        sw.Restart();

                        var data = await systemInformationService.ReadAsync();

                        sw.Stop();

                        callbackLog($"Read took:{sw.ElapsedMilliseconds}ms", "");

                        if (data != null)
                        {
                            // Example: bytes 01 02 03 give "010203", which is reported as
                            // "0102.03". The reply needs at least three bytes, because two bytes
                            // give only four hex digits.
                            var versionString = BitConverter.ToString(data).Replace("-", "");

                            if (versionString.Length > 4)
                            {
                                callbackLog($"[SEQUENT] Version={versionString.Substring(0, 4)}.{versionString.Substring(4)}", $"{versionString.Substring(0, 4)}.{versionString.Substring(4)}");
                                break;
                            }
                            else
                            {
                                if (retry < 3)
                                {
                                    // Thread.Sleep pauses the thread running this loop, not just
                                    // this method, for the 500 ms.
                                    System.Threading.Thread.Sleep(500);
                                    retry++;
                                    continue;
                                }
                                else
                                {
                                    callbackLog($"[SEQUENT] Version=Err", "Err");
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (retry < 3)
                            {
                                System.Threading.Thread.Sleep(500);
                                retry++;
                                continue;
                            }
                            else
                            {
                                // After the last retry the loop falls through to the break below
                                // rather than breaking here.
                                callbackLog($"[SEQUENT] Version=Err", "Err");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (retry < 3)
                        {
                            System.Threading.Thread.Sleep(500);
                            retry++;
                            continue;
                        }
                        else
                        {
                            callbackLog($"[SEQUENT] Version=Err", "Err");
                        }
                    }

                    // Reached after the error callbacks of the null and exception branches. The
                    // success and short-reply branches leave the loop with their own break.
                    break;
                }

                // Runs on every exit from the loop, so the gate is freed after success and after
                // every error path.
                commandInProgress = false;
            });
        }


		/// <summary>
		/// Sends several system information codes in turn. Unlike the single-code checks, the
		/// connect check here does not require rensavelService.
		/// </summary>
		public void SystemInformationService(byte[] codes, Action<string> callbackLog)
		{
			if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && systemInformationService != null && CanUseCachedDevice)
            {
                callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");
                ReadSystemInformationService(codes, callbackLog);
			}
			else
			{
				actionWhenServiceDiscovered = new Action(() =>
				{
                    callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");
					ReadSystemInformationService(codes, callbackLog);
				});

                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
				{
					ScanForDevice();
				});
			}
		}

        /// <summary>
        /// Single-code overload with the same guard as the array version, which does not require
        /// rensavelService.
        /// </summary>
        public void SystemInformationService(byte code, Action<string> callbackLog)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && systemInformationService != null && CanUseCachedDevice)
            {
                callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");
                ReadSystemInformationService(code, callbackLog);
            }
            else
            {
                actionWhenServiceDiscovered = new Action(() =>
                {
                    callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}");
                    ReadSystemInformationService(code, callbackLog);
                });

                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    ScanForDevice();
                });
            }
        }

		/// <summary>
		/// Writes each code in array order as a one-byte command, with 500 ms between writes. The
		/// first failed write ends the loop with no report, so the remaining codes are not sent. An
		/// empty array only claims and frees the gate.
		/// </summary>
		void ReadSystemInformationService(byte[] codes, Action<string> callbackLog)
		{
            if (commandInProgress)
                return;

            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
			{
                try
                {
                    foreach (var code in codes)
                    {
                        // The code is interpolated as a decimal number, so 0xB3 is logged as 179.
                        callbackLog($"[SEQUENT] Sending command {code}");
                        await systemInformationService.WriteAsync(new byte[] { code });

                        await Task.Delay(500);
                    }
                }
                catch
                {

                }

                commandInProgress = false;
			});
		}

        /// <summary>
        /// Sends one byte and discards any write error. A call made while another command is
        /// running is dropped without any callback.
        /// </summary>
        void ReadSystemInformationService(byte code, Action<string> callbackLog)
        {
            if(commandInProgress)
            {
                return;
            }
            
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    callbackLog($"[SEQUENT] Sending command {code}");

                    await systemInformationService.WriteAsync(new byte[] { code });
                }
                catch
                {

                }

                commandInProgress = false;
            });
        }

		/// <summary>
		/// Writes the current UTC time to the RTC characteristic as six bytes: year minus 2000,
		/// month, day, hour, minute and second. For example, hour 14 and minute 7 are sent as 0E
		/// and 07. Unlike the other entry points, it returns without scanning when the device is
		/// not connected, leaves deviceLastUsedDateTime unchanged, and can be awaited.
		/// </summary>
		public async Task SetRTCUTC()
		{
            if(commandInProgress)
            {
                return;
            }

			if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && rensavelService != null && rtc != null && CanUseCachedDevice)
			{
                commandInProgress = true;

                try
                {
                    LogService.Instance.LogWrite("RTC call to set time to " + DateTime.UtcNow.ToString("dd.MM.yyyy HH:mm:ss"));

                    await rtc.WriteAsync(new byte[] {
						(byte)(DateTime.UtcNow.Year - 2000),
						(byte)DateTime.UtcNow.Month,
						(byte)DateTime.UtcNow.Day,
						(byte)DateTime.UtcNow.Hour,
						(byte)DateTime.UtcNow.Minute,
						(byte)DateTime.UtcNow.Second});
                }
                catch(Exception ez)
                {
                    LogService.Instance.LogWrite(ez.ToString());
                }
                finally
                {
                    // finally frees the gate whether the write succeeds or throws.
                    commandInProgress = false;
                }
				
			}
		}

		/// <summary>
		/// Resets the device step counter. The direct path needs systemInformationService.
		/// </summary>
		public void ResetStepCounter(Action<string, string> callbackLog) {
			if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected && rensavelService != null && systemInformationService != null && CanUseCachedDevice)
			{
                callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}", "");
				ResetStepCounterCommand(callbackLog);
			}
			else
			{
				actionWhenServiceDiscovered = new Action(() => {
                    callbackLog($"[SEQUENT] DeviceId: {rensavelDevice.Id}", "");
					ResetStepCounterCommand(callbackLog);
				});

                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
				{
					ScanForDevice();
				});
			}
		}

		/// <summary>
		/// Sends 0xB6 and logs "done" even if the write failed. After a reset, the device total
		/// drops below the stored sync total, so the next DataSyncStepsCommand4 within a day
		/// records the full new count.
		/// </summary>
		void ResetStepCounterCommand(Action<string, string> callbackLog)
        {
            if(commandInProgress)
            {
                return;
            }
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;

			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
			{
				callbackLog($"[SEQUENT] Reset Step Counter 0xB6", "");
                try
 {
                    await systemInformationService.WriteAsync(new byte[] { 0xB6 });

                } catch
 {

 }
                commandInProgress = false;

                callbackLog($"[SEQUENT] Reset Step Counter done", "");
			});
		}
    }
}
