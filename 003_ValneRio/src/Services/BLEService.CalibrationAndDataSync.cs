/*
 * Sends calibration packets to the device's indicatorAdjust characteristic, pulls logged data from
 * the dataSync characteristic, and stores step, heart-rate, sleep and sport-mode records in
 * HealthDataService. The public entry points check that rensavelDevice is connected, the needed
 * characteristics exist and CanUseCachedDevice is true before calling a private command method.
 * Every command shares the commandInProgress flag, which lets one command run at a time, and
 * stamps deviceLastUsedDateTime. BLE reads and writes run inside BeginInvokeOnMainThread lambdas.
 * The HR, GPS and Sleep syncs that find no connection store their command in
 * actionWhenServiceDiscovered and start a scan. The Record methods skip entries already in the
 * in-memory lists and wrap each insert in BeginReloadData and EndReloadData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using ValneRio.Core.NetStandard.HealtInterface;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using Xamarin.Essentials;

namespace ValneRio.Services
{
    public partial class BLEService
    {
		/// <summary>
		/// Forwards to the command only when the device is connected, rensavelService and
		/// indicatorAdjust are set and CanUseCachedDevice is true. Otherwise it only shows a
		/// localized info toast on the main thread, and neither completed nor error is called, so a
		/// caller waiting on a callback gets none.
		/// </summary>
		public void CalibrateLeftSubdialCW(byte steps, Action completed, Action error)
		{
			if (rensavelDevice != null
				&& rensavelDevice.State == DeviceState.Connected
				&& rensavelService != null
				&& indicatorAdjust != null
				&& CanUseCachedDevice)
			{
				CalibrateLeftSubdialCWCommand(steps, completed, error);
			}
			else
			{
				DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => {
					
					DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected_calibrate_again"), ToastMessageViewStyle.Info);
				});
			}
		}
		/// <summary>
		/// Same connection gate and toast as CalibrateLeftSubdialCW, forwarding to the
		/// counter-clockwise command.
		/// </summary>
		public void CalibrateLeftSubdialCCW(byte steps, Action completed, Action error)
		{
			if (rensavelDevice != null
				&& rensavelDevice.State == DeviceState.Connected
				&& rensavelService != null
				&& indicatorAdjust != null
				 && CanUseCachedDevice)
			{
				CalibrateLeftSubdialCCWCommand(steps, completed, error);
			}
			else
			{
				DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => {

					DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected_calibrate_again"), ToastMessageViewStyle.Info);
				});
			}

		}
		/// <summary>
		/// Same connection gate and toast as the left subdial methods, forwarding to the right
		/// subdial clockwise command.
		/// </summary>
		public void CalibrateRightSubdialCW(byte steps, Action completed, Action error)
		{
			if (rensavelDevice != null
				&& rensavelDevice.State == DeviceState.Connected
				&& rensavelService != null
				&& indicatorAdjust != null
				 && CanUseCachedDevice)
			{
				CalibrateRightSubdialCWCommand(steps, completed, error);
			}
			else
			{
				DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => {

					DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected_calibrate_again"), ToastMessageViewStyle.Info);
				});
			}
		}
		/// <summary>
		/// Same connection gate and toast, forwarding to the right subdial counter-clockwise
		/// command.
		/// </summary>
		public void CalibrateRightSubdialCCW(byte steps, Action completed, Action error)
		{
			if (rensavelDevice != null
				&& rensavelDevice.State == DeviceState.Connected
				&& rensavelService != null
				&& indicatorAdjust != null
				 && CanUseCachedDevice)
			{
				CalibrateRightSubdialCCWCommand(steps, completed, error);
			}
			else
			{
				DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => {

					DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected_calibrate_again"), ToastMessageViewStyle.Info);
				});
			}
		}
		/// <summary>
		/// Every command method below follows this shape. While another command holds
		/// commandInProgress, it calls error at once, returns, and never calls completed. Otherwise
		/// it sets the flag and queues the write on the main thread. The finally clears the flag so
		/// a failed write does not block later commands. completed runs after the finally whether
		/// or not the write threw, so a failed write calls error and then completed.
		/// </summary>
		void CalibrateStartCommand(Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					// Two-byte packet with no step count. This method and CalibrateStopCommand
					// differ only in the first byte, and this one also logs the exception text.
					await indicatorAdjust.WriteAsync(new byte[] { 0x70, 0x00 });
					ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite("CalibrateStartCommand");
				}
				catch (Exception ex)
				{
					error?.Invoke();
					LogService.Instance.LogWrite(ex.ToString());
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}
		/// <summary>
		/// Mirrors CalibrateStartCommand with a different first byte. An exception here reaches
		/// error but is not logged.
		/// </summary>
		void CalibrateStopCommand(Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x71, 0x00 });
					LogService.Instance.LogWrite("CalibrateStopCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}
		/// <summary>
		/// Writes a fixed 20-byte packet: five leading bytes with steps at index 4, then fifteen
		/// 0xff bytes. The two hour packets start with 0x72, and the minute and subdial packets
		/// start with 0x73.
		/// </summary>
		void CalibrateHourCWCommand(byte steps, Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x72, 0x03, 0x00, 0x02, steps, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
					LogService.Instance.LogWrite("CalibrateHourCWCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}

		/// <summary>
		/// Identical to CalibrateHourCWCommand except that the third byte is 0x01 instead of 0x00.
		/// Each clockwise and counter-clockwise pair below differs in that byte the same way.
		/// </summary>
		void CalibrateHourCCWCommand(byte steps, Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x72, 0x03, 0x01, 0x02, steps, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
					LogService.Instance.LogWrite("CalibrateHourCCWCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}
		/// <summary>
		/// The minute and both subdial commands share the 0x73 first byte and differ in the fourth
		/// byte: 0x01 here, 0x00 for the left subdial and 0x03 for the right.
		/// </summary>
		void CalibrateMinuteCWCommand(byte steps, Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x73, 0x03, 0x00, 0x01, steps, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
					LogService.Instance.LogWrite("CalibrateMinuteCWCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}

		/// <summary>
		/// Counter-clockwise twin of CalibrateMinuteCWCommand, with 0x01 as the third byte.
		/// </summary>
		void CalibrateMinuteCCWCommand(byte steps, Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x73, 0x03, 0x01, 0x01, steps, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
					LogService.Instance.LogWrite("CalibrateMinuteCCWCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}

		/// <summary>
		/// Same 0x73 packet, with 0x00 as the fourth byte and 0x00 as the third byte for clockwise.
		/// </summary>
		void CalibrateLeftSubdialCWCommand(byte steps, Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x73, 0x03, 0x00, 0x00, steps, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
					LogService.Instance.LogWrite("CalibrateLeftSubdialCWCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}

		/// <summary>
		/// Counter-clockwise twin of CalibrateLeftSubdialCWCommand, with 0x01 as the third byte.
		/// </summary>
		void CalibrateLeftSubdialCCWCommand(byte steps, Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x73, 0x03, 0x01, 0x00, steps, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
					LogService.Instance.LogWrite("CalibrateLeftSubdialCCWCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}

		/// <summary>
		/// Same 0x73 packet, with 0x03 as the fourth byte and 0x00 as the third byte for clockwise.
		/// </summary>
		void CalibrateRightSubdialCWCommand(byte steps, Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x73, 0x03, 0x00, 0x03, steps, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
					LogService.Instance.LogWrite("CalibrateRightSubdialCWCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}

		/// <summary>
		/// Counter-clockwise twin of CalibrateRightSubdialCWCommand, with 0x01 as the third byte.
		/// </summary>
		void CalibrateRightSubdialCCWCommand(byte steps, Action completed, Action error)
		{
			if (commandInProgress)
			{
				error?.Invoke();
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					await indicatorAdjust.WriteAsync(new byte[] { 0x73, 0x03, 0x01, 0x03, steps, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff });
					LogService.Instance.LogWrite("CalibrateRightSubdialCCWCommand");
				}
				catch (Exception)
				{
					error?.Invoke();
				}
				finally
				{
					commandInProgress = false;
				}
				completed?.Invoke();
			});
		}
		/// <summary>
		/// Starts a full sync only when the device is connected and both rensavelService and
		/// realtimeSensorData are present. It reports Connected before any reading starts.
		/// </summary>
		public void DataSync(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
		{
			if (rensavelDevice != null
				&& rensavelDevice.State == DeviceState.Connected
				&& rensavelService != null
				&& realtimeSensorData != null
				&& CanUseCachedDevice)
			{
				LogService.Instance.LogWrite("Sync DeviceId: " + rensavelDevice.Id.ToString());
				syncProgress(DataSyncEventType.Connected, "", null);
				// Runs on a pool thread. The IsSuperCharger2 preference, true by default, picks
				// the SuperCharger2 reader. That method is not awaited, and it queues its own read
				// loop on the main thread. The other path is awaited because it loads stepsLog
				// before queuing its loop.
				_ = Task.Run(async () => {
					if (Preferences.Get("IsSuperCharger2", true))
					{
						DataSyncCommandSuperCharger2(log, syncProgress);
                    }
                    else
                    {
                        await DataSyncCommand(log, syncProgress);
                    }
                });
            }
            else
            {
                // Unlike the HR, GPS and Sleep variants, this one does not scan to reconnect. It
                // only reports ErrorNotConnected.
                syncProgress?.Invoke(DataSyncEventType.ErrorNotConnected, "", null);
			}
		}
		/// <summary>
		/// Runs the HR command at once when connected. Otherwise it defers the command and starts a
		/// scan.
		/// </summary>
		public void DataSyncHR(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
		{
			if (rensavelDevice != null
				&& rensavelDevice.State == DeviceState.Connected
				&& rensavelService != null
				&& realtimeSensorData != null
				&& CanUseCachedDevice)
			{
				LogService.Instance.LogWrite("Sync HR DeviceId: " + rensavelDevice.Id.ToString());
				syncProgress(DataSyncEventType.Connected, "", null);
				DataSyncCommandHR(log, syncProgress);
			}
			else
			{
				_ = Task.Run(async () => {
					// Stores the command in actionWhenServiceDiscovered before scanning, so the
					// same log and syncProgress callbacks are kept for the later run. A second
					// call before then replaces the stored action.
					actionWhenServiceDiscovered = () => DataSyncCommandHR(log, syncProgress);
					syncProgress(DataSyncEventType.Connecting, "", null);
					DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => {
						ScanForDevice(null);
					});
				});
			}
		}
		/// <summary>
		/// Same connect-or-defer flow as DataSyncHR, for the GPS command.
		/// </summary>
		public void DataSyncGPS(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
		{
			if (rensavelDevice != null
				&& rensavelDevice.State == DeviceState.Connected
				&& rensavelService != null
				&& realtimeSensorData != null
				&& CanUseCachedDevice)
			{
				LogService.Instance.LogWrite("Sync GPS DeviceId: " + rensavelDevice.Id.ToString());
				syncProgress(DataSyncEventType.Connected, "", null);
				DataSyncCommandGPS(log, syncProgress);
			}
			else
			{
				_ = Task.Run(async () => {
					actionWhenServiceDiscovered = () => DataSyncCommandGPS(log, syncProgress);
					syncProgress(DataSyncEventType.Connecting, "", null);
					DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => {
						ScanForDevice(null);
					});
				});
			}
		}
		/// <summary>
		/// Same connect-or-defer flow as DataSyncHR, for the sleep command.
		/// </summary>
		public void DataSyncSleep(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
		{
			if (rensavelDevice != null
				&& rensavelDevice.State == DeviceState.Connected
				&& rensavelService != null
				&& realtimeSensorData != null
				&& CanUseCachedDevice)
			{
				ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite("Sync Sleep DeviceId: " + rensavelDevice.Id.ToString());
				syncProgress(DataSyncEventType.Connected, "", null);
				DataSyncCommandSleep(log, syncProgress);
			}
			else
			{
				_ = Task.Run(async () => {
					actionWhenServiceDiscovered = () => DataSyncCommandSleep(log, syncProgress);
					syncProgress(DataSyncEventType.Connecting, "", null);
					DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() => {
						ScanForDevice(null);
					});
				});
			}
		}
		/// <summary>
		/// Adds a step record and its derived distance to HealthDataService, then tries to save
		/// both through IHealthData. It returns early when a record with the same, possibly
		/// adjusted, start time already exists.
		/// </summary>
		public async Task RecordSteps(int stepCount, DateTime dateTimeStart, DateTime dateTimeEnd)
		{

			// A range that crosses midnight is cut to the end day. For example, 23:30 to 02:15
			// becomes 01:15 to 02:15, and 23:30 to 01:40 becomes 00:01 to 01:40, because hour 1 is
			// not above 1 and falls to the second branch.
			if (dateTimeStart.Date < dateTimeEnd.Date)
			{
				if (dateTimeEnd.Hour > 1)
				{
					dateTimeStart = dateTimeEnd.AddHours(-1);
				}
				else
				{
					dateTimeStart = dateTimeEnd.Date.AddMinutes(1);
				}
			}
			// The duplicate check compares the adjusted start time only, so two calls whose ranges
			// are cut to the same start keep just the first.
			StepData step = HealthDataService.Instance.Steps.FirstOrDefault(x => x.StartDate == dateTimeStart);
			if (step != null)
			{
				return;
			}
			// EndReloadData sits after the catch, so it runs even when an insert or save throws.
			// An exception from BeginReloadData itself is outside the try.
			HealthDataService.Instance.BeginReloadData();
			try
			{
				var healthService = DependencyContainer.Get<IHealthData>();
				var stepData = new StepData
				{
					StartDate = dateTimeStart,
					EndDate = dateTimeEnd,
					Steps = stepCount,
					DataSource = HealthDataSource.Rensavel
				};
				HealthDataService.Instance.AddStep(stepData);
				// Distance is stepCount times STRIDE_FACTOR, so zero steps gives zero distance.
				var distance = stepCount * HealthDataService.STRIDE_FACTOR;
				var distanceData = new DistanceData
				{
					StartDate = dateTimeStart,
					EndDate = dateTimeEnd,
					Distance = distance,
					DataSource = HealthDataSource.Rensavel
				};
				HealthDataService.Instance.AddDistance(distanceData);
				// The steps save and the distance save each have their own empty catch, so a
				// failed steps save still lets the distance save run. Neither failure touches the
				// records already added locally.
				if (healthService != null)
				{
					try
					{
						if (healthService != null)
						{
							await healthService.SaveToHealtKitAsync(HealthType.Steps, (float)stepData.Steps, stepData.StartDate, stepData.EndDate);
						}
                    }
                    catch (Exception)
                    {
					}
                    try
                    {
                        if (healthService != null)
                        {
                            await healthService.SaveToHealtKitAsync(HealthType.Distance, (float)distanceData.Distance, distanceData.StartDate, distanceData.EndDate);
						}
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
			{
				ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite(ex.ToString());
            }
            HealthDataService.Instance.EndReloadData();
		}
		/// <summary>
		/// Adds one heart-rate record unless one with the same start time exists, casting
		/// sportModeStatus to SportModeState, then tries to save the rate through IHealthData. Save
		/// failures are swallowed, and other exceptions are logged.
		/// </summary>
		public async Task RecordHR(int sportModeStatus, int hr, DateTime dateTimeStart, DateTime dateTimeEnd)
		{
			HeartRateData heartrate = HealthDataService.Instance.HeartRates.FirstOrDefault(x => x.StartDate == dateTimeStart);
			if (heartrate != null)
			{
				return;
			}
			HealthDataService.Instance.BeginReloadData();
			try
			{
				var healthService = DependencyContainer.Get<IHealthData>();
				var hrData = new HeartRateData
				{
					StartDate = dateTimeStart,
					EndDate = dateTimeEnd,
					Rate = hr,
					DataSource = HealthDataSource.Rensavel,
					SportModeState = (SportModeState)sportModeStatus
				};
				HealthDataService.Instance.AddHeartRate(hrData);
                try
                {
                    await healthService?.SaveToHealtKitAsync(HealthType.Heartrate, hr, hrData.StartDate, hrData.EndDate);
                }
                catch (Exception)
                {
				}
            }
            catch (Exception ex)
			{
				ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite(ex.ToString());
			}
			HealthDataService.Instance.EndReloadData();
		}
		/// <summary>
		/// Adds a sleep record unless one with the same start time and sleep state exists. Nothing
		/// is sent to IHealthData here.
		/// </summary>
		public  void RecordSleepRecord(int sleepStatus, int duration1, int duration2, DateTime dateTimeStart)
		{
			// For status 176, both durations are logged first, and a failure while logging is
			// ignored. The record is still stored by the code below like any other status.
			if (sleepStatus == 176)
			{
				try
				{
					ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite(string.Format("RecordSleepRecord: {0}: It is B0, daily battery value of: {1}, {2}", dateTimeStart.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss"), duration1, duration2));
				}
				catch
				{

				}
			}
			// The duplicate key is start time plus state, so two statuses at the same time are
			// kept as two records.
			SleepModeData sleep = HealthDataService.Instance.SleepModes.FirstOrDefault(x => x.StartDate == dateTimeStart && x.SleepState == sleepStatus);
			if (sleep != null)
			{
				return;
			}
			HealthDataService.Instance.BeginReloadData();
			try
			{
				var healthService = DependencyContainer.Get<IHealthData>();
				var sleepData = new SleepModeData
				{
					StartDate = dateTimeStart,
					SleepState = sleepStatus,
					Duration1 = duration1,
					Duration2 = duration2,
					DataSource = HealthDataSource.Rensavel
				};
				HealthDataService.Instance.AddSleepMode(sleepData);
			}
			catch (Exception ex)
			{
				ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite(ex.ToString());
			}
			HealthDataService.Instance.EndReloadData();
		}
		/// <summary>
		/// Adds a sport-mode record locally unless an entry with the same start, state, heart rate
		/// and step count exists.
		/// </summary>
		public void RecordSportModeRecord(int sportModeStatus, int hr, int steps, DateTime dateTimeStart)
		{
			// Heart rate and steps match when they differ by less than one, so for whole numbers
			// the values must be equal.
			SportModeData sleep = HealthDataService.Instance.SportModes.FirstOrDefault(x => x.StartDate == dateTimeStart && (int)x.SportModeState == sportModeStatus
			&& Math.Abs(x.HeartRate - hr) < 1 && Math.Abs(x.StepCount - steps) < 1);
			if (sleep != null)
			{
				return;
			}
			HealthDataService.Instance.BeginReloadData();
			try
			{
				var healthService = DependencyContainer.Get<IHealthData>();
				var sportModeData = new SportModeData
				{
					StartDate = dateTimeStart,
					HeartRate = hr,
					StepCount = steps,
					DataSource = HealthDataSource.Rensavel,
					SportModeState = (SportModeState)sportModeStatus
				};
				HealthDataService.Instance.AddSportMode(sportModeData);
			}
			catch (Exception ex)
			{
				ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite(ex.ToString());
			}
			HealthDataService.Instance.EndReloadData();
		}
		/// <summary>
		/// Request-and-reply sync, used when IsSuperCharger2 is false. The steps log is loaded
		/// first, up to three request cycles then run on the main thread, and the finally saves
		/// stepsLog and reports Finished.
		/// </summary>
		protected async Task DataSyncCommand(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
		{
			// When busy or without a dataSync characteristic, it clears commandInProgress and
			// reports Finished rather than an error.
			if (commandInProgress || dataSync == null)
			{
				commandInProgress = false;
				syncProgress(DataSyncEventType.Finished, "", null);
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			int syncCycle = 0;
			LogService.Instance.LogWrite("Read DataSync");
			syncProgress(DataSyncEventType.Reading, "", null);
			// stepsLog is filled before the loop starts and written back in the finally. A null
			// result becomes an empty dictionary so the save still has something to write.
			stepsLog = await deserializer.DeserializePropertiesAsync();
			if (stepsLog == null)
			{
				stepsLog = new Dictionary<string, object>();
			}
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					do
					{
						syncCycle++;
						// Reset on each cycle so a time read in an earlier cycle cannot end this
						// cycle.
						lastReadDateTimeRecord = DateTime.MinValue;

						LogService.Instance.LogWrite("Send 0x30, 0x01, 0x00");
                        await dataSync.WriteAsync(new byte[] { 0x30, 0x01, 0x00 });
						LogService.Instance.LogWrite("Awaiting response...");
						var data = await dataSync.ReadAsync();
						var dataStr = BitConverter.ToString(data).Replace("-", string.Empty);
						LogService.Instance.LogWrite("Received: " + dataStr);
						// Compares the hex text of the reply. The return leaves the lambda, and
						// the finally still saves stepsLog and reports Finished.
						if (dataStr == "41FFFF")
						{

							commandInProgress = false;
							LogService.Instance.LogWrite("It is 'No data info' ending sync here");
							return;
						}

						var sizeOfRecord = (byte)2;
						// Only a 12-byte reply starting with 0x41 and with 3 or 6 at index 3 is
						// processed. Both cases make the same call with a record size of 2, and
						// any other reply is only logged.
						if (data != null && data.Length == 12 && data[3] == 3 && data[0] == 0x41)
						{
							await Process41Record(log, syncProgress, data, sizeOfRecord);
						}
						else if (data != null && data.Length == 12 && data[3] == 6 && data[0] == 0x41)
						{
							await Process41Record(log, syncProgress, data, sizeOfRecord);
						}
						else
						{
							LogService.Instance.LogWrite("Data is not 12 bytes and in format we require '0x41 and then info on datetime and size of records'");
						}
						var record = SecureDataStorageService.Instance.LastRecordSteps;
						var span = TimeSpan.FromTicks((DateTime.UtcNow.Ticks - record.Item1.Value.Ticks));
						// The loop stops when the last stored steps record is at most 60 minutes
						// old, when lastReadDateTimeRecord has reached the current UTC time, or
						// after the third cycle.
						if (span.TotalMinutes <= 60 || lastReadDateTimeRecord >= DateTime.UtcNow || syncCycle >= 3)
						{
							break;//no more to sync
						}
					}
					while (true);
				}
				catch (Exception ex)
				{
					LogService.Instance.LogWrite(ex.ToString());
					log(ex.ToString());
				}
				finally
				{
					// Runs on every exit from the loop, including the early return and exceptions,
					// so the flag is always cleared and Finished is always reported.
					commandInProgress = false;
					await deserializer.SerializePropertiesAsync(stepsLog);
					syncProgress(DataSyncEventType.Finished, "", null);
				}
			});
		}
		/// <summary>
		/// Reads packets in a loop driven by recordNumber: 1 is the header, 2 is device info and
		/// sensors, and 3 covers all later event-data packets. Each pass then decides from
		/// recent-recording status whether to wait one second and read again.
		/// </summary>
		protected void DataSyncCommandSuperCharger2(Action<string> log, Action<DataSyncEventType, string, DateTime?> syncProgress)
		{
			// The same ErrorNotConnected report covers both a running command and a missing
			// dataSync characteristic.
			if (commandInProgress || dataSync == null)
			{
				syncProgress(DataSyncEventType.ErrorNotConnected, "Already in progress" , null);
				return;
			}
			deviceLastUsedDateTime = DateTime.Now;
			commandInProgress = true;
			LogService.Instance.LogWrite("Read DataSync SuperCharger2");
			log("Read DataSync SuperCharger2");
			syncProgress(DataSyncEventType.Reading, "", null);
            int recordNumber = 1;
            // Set only when the event branch hands the sync to a new call of this method, so this
            // level's finally does not clear the flag or report Finished a second time.
            var restarted = false;
            var toast = DependencyContainer.Get<IToastMessage>();
			DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
				try
				{
					do
					{
						LogService.Instance.LogWrite("Receiving Data packet number " + recordNumber);
						// Stores the packet in the data field rather than a local variable, so it
						// stays readable after the loop and is shared with other members of the
						// class.
						data = await dataSync.ReadAsync();
						var dataStr = BitConverter.ToString(data).Replace("-", string.Empty);
						LogService.Instance.LogWrite("Received: " + dataStr);
						switch (recordNumber)
                        {
							case 1:
								// A header whose first byte is 0xFF means there is nothing to
								// read. A header of four or more bytes moves on to record 2, and
								// anything shorter shows a sync_failed toast. Each return still
								// passes through the finally, which reports Finished.
								if(data.Length >= 1 && data[0] == 0xFF)
                                {
									commandInProgress = false;
									LogService.Instance.LogWrite("It is 'No data info' ending sync here");
									return;
								}
								else if(data.Length >= 4)//F0 03 07 15
                                {
									recordNumber = 2;
                                }
								else
                                {
									toast.LongToast(toast.GetLocalizedString("sync_failed"));
									return;
								}
								break;
							case 2://Battery Level and Firmware Revision
								// A packet of 20 bytes or more is parsed as device info. A shorter
								// one returns and ends the sync through the finally.
								if (data.Length >=20)//zero terminated-nore more data in packet + temperature (4 bytes)//"11B300300301040B0400000000000000010000" 
								{
									LogService.Instance.LogWrite("Battery Level and Firmware Revision:" + dataStr);
									try
									{
										if (data[2] >= 48)//it is Battery Level
										{
											// The bytes are read as year minus 2000, month, day,
											// hour, minute and second, in local time. An invalid
											// combination throws and is caught by the catch below,
											// so the sync goes on.
											int year = data[0] + 2000;
											int month = data[1];
											int day = data[2];
											int hour = data[3];
											int min = data[4];
											int sec = data[5];
											DateTime dateTime = new DateTime(year, month,day,hour, min, sec, DateTimeKind.Local);
											// The battery value is little-endian, then divided by
											// 24 and rounded to a whole number. For example,
											// data[6]=0x30 and data[7]=0x01 give 304, and 304/24 =
											// 12.67 rounds to 13.
											int daysBattery = (data[7] * 256 + data[6]);
											daysBattery = int.Parse(((float)daysBattery / 24).ToString("F0"));
											var firmwareRevision = string.Format("{0}.{1}.{2}", data[8], data[9], data[10]);
											ValneRio.Core.NetStandard.Services.SecureDataStorageService.Instance.RecordBatteryLevel(dateTime, daysBattery, firmwareRevision);
											SuperChargerReadings.Instance.DeviceInfoHardwareData.LastBatteryDataLifeInDays = daysBattery;
											SuperChargerReadings.Instance.DeviceInfoHardwareData.DateTimeLastRecordedBatteryLife = DateTime.UtcNow;
										}
										else
										{
											// -1 with a null timestamp marks the battery life as
											// unknown.
											SuperChargerReadings.Instance.DeviceInfoHardwareData.LastBatteryDataLifeInDays = -1;
											SuperChargerReadings.Instance.DeviceInfoHardwareData.DateTimeLastRecordedBatteryLife = null;
                                        }
										// The sensor fields need index 21, so a packet of exactly
										// 20 or 21 bytes skips them and stays on record 2.
										if(data.Length > 21)
                                        {
											// Index 0 is kept as 0. Any other value keeps only its
											// low four bits, so nextIndex is between 0 and 15.
											var nextIndex = (data[21] == 0) ? 0 : data[21] & 0xF;
											double DHTTemperatureCelcius = MemoryLogInterpreter.CalculateTemperature((uint)data[11], (uint)data[12], (uint)data[13], (uint)data[14]);
											double TMP75TemperatureCelcius = MemoryLogInterpreter.CalculateTemperature((uint)data[16], (uint)data[17], (uint)data[18], (uint)data[19]);
											// When the TMP75 value is 0 and the DHT value is
											// positive, the DHT value is used instead, except when
											// it is exactly 85, which is only logged.
											if (TMP75TemperatureCelcius == 0 && DHTTemperatureCelcius > 0)
                                            {
												if(DHTTemperatureCelcius == 85)
                                                {
													LogService.Instance.LogWrite("It is not possible to read temperature - DTM75 and DHT sensors are not working!");
                                                }
                                                else
                                                {
													TMP75TemperatureCelcius = DHTTemperatureCelcius;//it calculate with two decimals
												}												
                                            }
											SuperChargerReadings.Instance.CurrentTemperature = TMP75TemperatureCelcius;
											SuperChargerReadings.Instance.DateTimeCurrentTemperatureTaken = DateTime.UtcNow;
											SuperChargerReadings.Instance.CurrentHeartRate = (int)data[15];
											SuperChargerReadings.Instance.DateTimeCurrentHeartRateTaken = DateTime.UtcNow;
											// Speed is big-endian over data[20] and data[21]. For
											// example, 0x01 and 0x02 give 258.
											SuperChargerReadings.Instance.CurrentSpeedMetersPerSec = (data[20] * 256) + data[21];
											SuperChargerReadings.Instance.DateTimeCurrentSpeedTaken = DateTime.UtcNow;
											LogService.Instance.LogWrite(String.Format("Sensor data: HR {0}, temp {1}, DHT {2}, speed {3}", SuperChargerReadings.Instance.CurrentHeartRate, TMP75TemperatureCelcius, DHTTemperatureCelcius, SuperChargerReadings.Instance.CurrentSpeedMetersPerSec));
											// Temperature and heart rate go to IHealthData only
											// when positive and not already recorded by the
											// matching check. The save tasks are not awaited, so
											// their failures do not reach this catch.
											if (TMP75TemperatureCelcius > 0)
											{
												if (!SecureDataStorageService.Instance.CheckForLastHeartTemperature(SuperChargerReadings.Instance.DateTimeCurrentTemperatureTaken.Value, SuperChargerReadings.Instance.CurrentTemperature))
												{
													var healthTemperature = DependencyContainer.Get<IHealthData>();
													healthTemperature?.SaveToHealtKitAsync(HealthType.Temperature, (float)SuperChargerReadings.Instance.CurrentTemperature, SuperChargerReadings.Instance.DateTimeCurrentTemperatureTaken.Value, SuperChargerReadings.Instance.DateTimeCurrentTemperatureTaken.Value);
												}
											}
											if (SuperChargerReadings.Instance.CurrentHeartRate > 0)
											{
												if (!SecureDataStorageService.Instance.CheckForLastHeartMeasurement(SuperChargerReadings.Instance.DateTimeCurrentHeartRateTaken.Value, SuperChargerReadings.Instance.CurrentHeartRate))
												{
													var healthHR = DependencyContainer.Get<IHealthData>();
													healthHR?.SaveToHealtKitAsync(HealthType.Heartrate, (float)SuperChargerReadings.Instance.CurrentHeartRate, SuperChargerReadings.Instance.DateTimeCurrentHeartRateTaken.Value, SuperChargerReadings.Instance.DateTimeCurrentHeartRateTaken.Value);
												}
											}
											// A nextIndex of 1 keeps recordNumber at 2. Then the
											// write below accepts the data and the next read is
											// parsed as device info again.
											if ((nextIndex == 0 || nextIndex > 1))
											{
												recordNumber = 3;
											}
										}										
									}
									catch (Exception ex)
									{
										LogService.Instance.LogWrite(ex.ToString());
									}
									// Also reached when the packet was too short for sensor fields
									// or parsing threw, since recordNumber is then still 2.
									if (recordNumber == 2)
									{
										LogService.Instance.LogWrite("Receiving Begin data packet...");
										await dataSync.WriteAsync(new byte[] { 0x30, 0x02, 0x00 });//accept data
									}									
								}
								else
								{
									return;
								}
								break;
							default://Event Data					
								try
                                {
									// The start index is built by writing data[0] and data[1] as
									// hex digits (data[1] as two), then reading the whole string
									// as hex. For example, data[0]=1 and data[1]=0x0A give "10a",
									// which is 266.
									var froStr = data[0].ToString("x") + data[1].ToString("x2");
									var from = Convert.ToInt32(froStr, 16);
									// The end index uses the same hex-joining scheme as the start
									// index.
									var toStr = data[2].ToString("x") + data[3].ToString("x2");
									var to = Convert.ToInt32(toStr, 16);
									// As in the device-info packet, index 0 stays 0 and any other
									// value keeps only its low four bits.
									var nextIndex = (data[11] == 0) ? 0 : data[11] & 0xF;
									LogService.Instance.LogWrite(string.Format("packetInfo {0}: from {1} ({2}) to {3} ({4}), next {5}", recordNumber, froStr, from, toStr, to, nextIndex));
									// This condition holds only when nextIndex is 1 and the end
									// index is 0 or below, and then the end index replaces it.
									if (nextIndex > 0 && nextIndex <= 1 && to < nextIndex)
									{
										nextIndex = to;
									}
									// With NotRecorded5Min on, which is the default, a start index
									// of 0 is replaced by the number of five-minute slots between
									// the latest stored step end and the current time moved back
									// by RangeDays.
									if (Preferences.Get("NotRecorded5Min", true) && from == 0)//set initial to time from last saved
									{
										try
										{
											var stepsData = ValneRio.Core.NetStandard.Services.HealthDataService.Instance.Steps.OrderByDescending(x => x.EndDate).FirstOrDefault();
											if (stepsData != null)
											{
												// For example, a last step end 120 minutes before
												// that moved-back time gives 120/5 = 24. A step end
												// after it gives a negative count.
												var val = DateTime.UtcNow.AddDays(-RangeDownloadService.Instance.RangeDays) - stepsData.EndDate;
												int idifference = (int)Math.Round(val.TotalMinutes / 5); //difference from battery and last steps from healthkit												
												LogService.Instance.LogWrite(string.Format("setting from {0} to {1}, val {2}", from, idifference, val));
												from = idifference;
											}
										}
										catch (Exception ex)
										{
											LogService.Instance.LogWrite(ex.ToString());
										}
									}
									// The last record time from the parsed log is kept in the
									// lastReadDateTimeRecord field.
									lastReadDateTimeRecord = MemoryLogInterpreter.ParseDataLog(data, from, to, SuperChargerReadings.Instance.DeviceInfoHardwareData.BatteryDaysLifeAfterWhichSyncingStops);
									LogService.Instance.LogWrite(string.Format("lastReadDateTimeRecord: {0}", lastReadDateTimeRecord));
									// A nonzero nextIndex hands the sync to a new call of this
									// method, which starts a fresh header read.
									if (nextIndex != 0)
									{
										if(nextIndex <= 1)
                                        {
											nextIndex = from + 1;
											if (from <= 0)//try from one if from returned from rec is 0
											{
												from = from + 1;
											}
											//has to get from sensor and to information , if sync early there is no information and nextIndex == last
											var data1 = SuperChargerReadings.Instance.GetFromToInfoFromSensor();
											// Each sensor value replaces from or nextIndex only
											// when it is not null, and the results are logged.
											if (data1 != null)
											{
												LogService.Instance.LogWrite(String.Format("data1 from and nextIndex: {0}, {1}", data1.FirstIndexOfDataInFlash, data1.NextOpenStorageCellIndexNumber));
                                                if (data1.FirstIndexOfDataInFlash != null)
                                                {
													from = (int)data1.FirstIndexOfDataInFlash;
												}
												if(data1.NextOpenStorageCellIndexNumber != null)
                                                {
													nextIndex = (int)data1.NextOpenStorageCellIndexNumber;
												}
											}
											LogService.Instance.LogWrite(String.Format("data1 from and nextIndex: {0}, {1} after update", from, nextIndex));
										}
										// Cleared first because the new call's guard rejects it
										// with ErrorNotConnected while the flag is still set.
										commandInProgress = false;
										DataSyncCommandSuperCharger2(log, syncProgress);//call downst again to send receipt
										// The recursive call starts its own read loop and its own
										// Finished report. This level's finally then leaves the
										// flag and the Finished report to it.
										restarted = true;
										return;
									}
								}
								catch (Exception ex)
								{
									LogService.Instance.LogWrite(ex.ToString());
								}								
								break;
                        }
						// isContinue decides whether the loop reads another packet or stops.
						var isContinue = false;
						var recordLast5MinutesOrEvents = SecureDataStorageService.Instance.IsLast5MinutesRecorded;
						// The window uses UTC hours, from 22:00 through 06:59. In it, the sync
						// continues unless Item3 is 3.
						if (DateTime.UtcNow.Hour >= 22 || DateTime.UtcNow.Hour <= 6)
						{
							if(recordLast5MinutesOrEvents.Item3 == 3)//it is sleep - not possible to be 30 minutes
                            {
								LogService.Instance.LogWrite("Is last 5 minutes record - sleep");
							}
							else
                            {
								LogService.Instance.LogWrite("No Sleep recorded related to time, syncing");
								isContinue = true;
							}
						}
						else
                        {
							LogService.Instance.LogWrite(string.Format("RecordedStatus 5 minutes: {0}", recordLast5MinutesOrEvents.Item1));
							LogService.Instance.LogWrite(string.Format("RecordedStatus 30 minutes and events {0}: {1} {2}", recordLast5MinutesOrEvents.Item3, recordLast5MinutesOrEvents.Item2, recordLast5MinutesOrEvents.Item4));
							// Outside that window, the sync continues when Item1 is false, Item2
							// is false, or Item3 is 4, and otherwise stops.
							if (!recordLast5MinutesOrEvents.Item1)//not read in last 7 minutes
							{
								LogService.Instance.LogWrite("Last 5 minutes not recorded, syncing");
								isContinue = true;
							}
							else if(!recordLast5MinutesOrEvents.Item2 || recordLast5MinutesOrEvents.Item3 == 4)//not record last 35 minutes or event sync
							{
								LogService.Instance.LogWrite("RecordedStatus 30 minutes and events (recordLast5MinutesOrEvents.Item2 || recordLast5MinutesOrEvents.Item3 == 4) - syncing..");
								isContinue = true;
							}
							else
                            {
								LogService.Instance.LogWrite("no continue!");
                            }
						}
						if (!isContinue)
						{
							break;//no more to sync
						}
						else
                        {
							// The loop waits a second before the next ReadAsync, without blocking
							// the main thread it runs on.
							await Task.Delay(1000);//wait a bit		
						}
                    }
					while (true);
				}
				catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                    log(ex.ToString());
                }
				finally
				{
					// Skipped after a hand-off so that only the newest call clears the flag and
					// reports Finished.
					if (!restarted)
					{
						commandInProgress = false;
						syncProgress(DataSyncEventType.Finished, "", null);
					}
				}
			});
		}
	}
}
