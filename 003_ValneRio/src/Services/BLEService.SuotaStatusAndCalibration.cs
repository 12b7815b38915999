/*
 * Runs two firmware transfer paths and a set of one-off watch commands over Bluetooth LE. The
 * first path streams the data array in 20-byte writes to epoService and learns the outcome from
 * one notification, whose first byte must be 0xAA. The second, started by
 * StartFirmwareUpdateSuota, sizes blocks from values read off the device, resets the SUOTA
 * counters and flags, enables status notifications and selects the memory device before handing
 * the transfer to UpdateFW; SuotaSendBlock walks blocks and chunks, and the other Suota helpers
 * write control values and set progress flags. The battery, status, drain and calibration methods
 * share one pattern: run the command at once when the device and the needed characteristics are
 * ready, otherwise store it in actionWhenServiceDiscovered and start a scan, or just show a toast
 * for the calibration steps. Commands share the commandInProgress flag, and a command that finds
 * it set is skipped or, for the battery read, answered from the cache.
 */
#nullable enable
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using ValneRio.Core.NetStandard.Services;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Extensions;
using ValneRio.Core.NetStandard.Models;
using System.Diagnostics;

namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// Notification handler for the epoService write path, attached by SendValueUpdateBlock
        /// just before the final write. It reports full progress, then decides the result from the
        /// first byte of the characteristic value. Being async void, exceptions cannot reach a
        /// caller, so the catch block is the only place failures are reported.
        /// </summary>
        private async void ValueUpdatedWriteValues(object? sender, CharacteristicUpdatedEventArgs args)
        {
            try
            {
                progressCallback(1F);

                // Stopping updates and detaching the handler first means a later notification
                // cannot run this handler again for the same transfer.
                await epoService.StopUpdatesAsync();
                epoService.ValueUpdated -= ValueUpdatedWriteValues;
                LogService.Instance.LogWrite($"ValueUpdatedWriteValues Writing updates done...");

                // A null or empty value, or any first byte other than 0xAA, counts as a failure,
                // and the raw value is passed to the status callback as hex.
                if (epoService.Value == null ||
                    epoService.Value.Length == 0 ||
                    epoService.Value[0] != 0xAA)
                {
                    statusCallback?.Invoke(DeviceBase.FOTA_STATUS.UPDATE_FAILED, "Update failed! Error:" + epoService.Value?.ToHexString());
                    LogService.Instance.LogWrite("Update failed! Error:" + epoService.Value?.ToHexString());
                    return;
                }
                // Update - done
                statusCallback.Invoke(DeviceBase.FOTA_STATUS.UPDATE_SUCCESS, "Success");
                LogService.Instance.LogWrite("Update Success");
            }
            catch (Exception e)
            {
                // Exceptions from stopping updates or reading the value end here and are reported
                // as UPDATE_FAILED with a generic message.
                LogService.Instance.LogWrite("Update failed! Error:" + e);
                statusCallback?.Invoke(DeviceBase.FOTA_STATUS.UPDATE_FAILED, "Update failed!");
            }
        }

        /// <summary>
        /// Streams the data field to epoService starting at the position field, in 20-byte writes,
        /// and leaves the last piece for a final write whose reply arrives through
        /// ValueUpdatedWriteValues. This method only starts the exchange; the result is reported
        /// later by that handler.
        /// </summary>
        public async Task SendValueUpdateBlock()
        {
            try
            {
                // The loop stops while at least one byte and at most 20 remain, so the final write
                // is never empty for non-empty data. Example with 45 bytes from position 0: bytes
                // 0-19 and 20-39 go in the loop, position becomes 40, 60 < 45 fails, and 5 bytes
                // remain for the final write. With 40 bytes, only one loop write happens and the
                // final write carries 20 bytes.
                while (position + 20 < data.Length)
                {
                    // A 10 ms pause before each write spaces the writes out on the link.
                    await Task.Delay(10);
                    byte[] dataWrite = data.Skip(position).Take(20).ToArray();
                    LogService.Instance.LogWrite("Writing values: " + dataWrite.ToHexString() + $"");
                    position += 20;

                    // Progress is reported after position has moved, so it gives the share already
                    // queued, e.g. 20 / 45 ≈ 0.44 after the first write.
                    progressCallback.Invoke((float)position / (float)data.Length);

                    var percent = ((float)position / (float)data.Length)*100;
                    LogService.Instance.LogWrite(string.Format("Progress: {0:0}% ...", percent));

                    await epoService.WriteAsync(dataWrite);
                }

                // Takes everything from position to the end; this is the piece whose write
                // triggers the device's reply.
                var dataWriteRest = data.Skip(position).Take(data.Length - position).ToArray();
                LogService.Instance.LogWrite($"Writing rest of values and await notify...");
                LogService.Instance.LogWrite("Writing values: " + dataWriteRest.ToHexString() + $"");

                // The handler is attached before the final write so a reply that arrives quickly
                // is not missed.
                epoService.ValueUpdated += ValueUpdatedWriteValues;

                await Task.Delay(50);
                await epoService.WriteAsync(dataWriteRest);

                LogService.Instance.LogWrite($"All written...awaiting notify");
            }
            catch (Exception e)
            {
                LogService.Instance.LogWrite("Update failed! Error:" + e);
                statusCallback?.Invoke(DeviceBase.FOTA_STATUS.UPDATE_FAILED, "Update failed!");
            }
        }

        /// <summary>
        /// Entry point of the SUOTA path. Equal version strings end the call at once with full
        /// progress and success. Otherwise, after the connection check, the method configures the
        /// transfer and starts UpdateFW on a background task without awaiting it, so it returns
        /// before the transfer finishes.
        /// </summary>
        public async Task StartFirmwareUpdateSuota(string dialogVersionServer, string dialogVersionWatch, byte[] data, Action<float> progressCallback, Action<DeviceBase.FOTA_STATUS, string> statusCallback)
        {
            if (dialogVersionServer == dialogVersionWatch)
            {
                LogService.Instance.LogWrite("Firmware OK, nothing to do...");

                // The up-to-date case calls both callbacks directly, without the ?. guard used
                // later.
                progressCallback.Invoke(1F);
                statusCallback.Invoke(DeviceBase.FOTA_STATUS.UPDATE_SUCCESS, "");
                return;
            }

            try
            {
                // Without a connected device the update is reported as failed with a localized
                // message and nothing is written.
                if (rensavelDevice == null || !DeviceConnected)
                {
                    statusCallback?.Invoke(DeviceBase.FOTA_STATUS.UPDATE_FAILED, LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected"));
                    return;
                }

                // Wraps the firmware bytes; the block size set on it below decides how GetBlock
                // and GetNumberOfBlocks split them.
                suotaFile = new SuotaFile(data);

                // A small non-zero progress value shows that the update has started before any
                // block is sent.
                progressCallback.Invoke(0.001F);

                LogService.Instance.LogWrite($"StartFirmwareUpdateSuota, Start...");
                // Reads the SUOTA version, memory info and service status characteristics before
                // configuring the transfer; only the patch data size read below affects later
                // steps here.
                byte[]? versionBytes = await suotaVersion.ReadAsync();
                var memoryInfo = await spotaMemInfo.ReadAsync();
                var servStatus = await spotaServStatus.ReadAsync();
                LogService.Instance.LogWrite($"StartFirmwareUpdateSuota, suotaPatchDataCharSize");
                var patchDataSizeBytes = await suotaPatchDataCharSize.ReadAsync();
                // If the read returns null, patchDataSize keeps whatever value it already had.
                // Otherwise the first two bytes are read as a 16-bit integer in machine byte
                // order.
                if (patchDataSizeBytes != null)
                {
                    patchDataSize = BitConverter.ToInt16(patchDataSizeBytes, 0);
                }

                // Asks for an MTU of 247 bytes; after the 3-byte ATT header this leaves 244 bytes
                // of payload per write, which is the cap used for fileChunkSize.
                await rensavelDevice.RequestMtuAsync(247);
                // The chunk size is the smaller of the device's patch size and 244, e.g. a patch
                // size of 512 gives chunks of 244 bytes.
                fileChunkSize = Math.Min(patchDataSize, 244);
                LogService.Instance.LogWrite(string.Format("PatchDataSize: {0}", patchDataSize));
                LogService.Instance.LogWrite(string.Format("FileChunkSize: {0}", fileChunkSize));

                // Tells the file how many bytes go in each block (patchDataSize) and each chunk
                // (fileChunkSize); SuotaSendBlock relies on this split.
                suotaFile.SetFileBlockSize(patchDataSize, fileChunkSize);

                // Counters and flags are cleared before notifications are enabled, so a status
                // notification cannot act on state left over from an earlier transfer.
                SuotaReset();
               

                await SuotaEnableNotifications();
                await SuotaSetMemDev();
#pragma warning disable CS8622 // Permits passing handlers that don't have matching nullability of their parameters
                // UpdateFW runs on the thread pool and is not awaited, so exceptions inside it do
                // not reach the catch block below.
                _ = Task.Run(async () => await UpdateFW(progressCallback, statusCallback));
#pragma warning restore CS8622 // Permits passing handlers that don't have matching nullability of their parameters
            }
            catch (Exception e)
            {
                // Any failure while reading or configuring resets progress to its starting value
                // and reports a transfer error.
                Console.WriteLine(e);
                progressCallback.Invoke(0.001F);
                statusCallback(DeviceBase.FOTA_STATUS.UPDATE_FAILED, "SUOTA Transfer error");
                LogService.Instance.LogWrite($"SUOTA Transfer error");
                LogService.Instance.LogWrite($"{e}");
            }
        }

        /// <summary>
        /// Sends the next chunk of the current block and advances blockCounter and chunkCounter,
        /// which persist between calls and are reset by SuotaReset. It returns the block-based
        /// progress and whether the chunk just sent closed its block.
        /// </summary>
        public async Task<(float progress, bool lastChunk)> SuotaSendBlock()
        {
            LogService.Instance.LogWrite($"Send block");

            // Progress is computed before the counters move, as (blockCounter + 1) / number of
            // blocks in floating point, e.g. 0.5 while sending any chunk of block 1 of 4.
            float progress = (float)(blockCounter + 1) / suotaFile.GetNumberOfBlocks();
            LogService.Instance.LogWrite($"Progress: {progress*100}%");
            byte[][] blocks = suotaFile.GetBlock(blockCounter);
            // Pre-increment: SuotaReset leaves chunkCounter at -1, so the first call after a reset
            // sends chunk 0.
            int currentChunk = ++chunkCounter;
            LogService.Instance.LogWrite($"Has block: " + blocks[currentChunk].ToHexString());
            // chunkCounter is 0 here only for the first chunk of a block, so the block header line
            // is logged once per block.
            if (chunkCounter == 0)
                LogService.Instance.LogWrite($"Current block: {blockCounter + 1} of {suotaFile.GetNumberOfBlocks()}");
            var lastChunk = false;

            // On the last chunk of a block the counter goes back to -1 so the next call starts the
            // next block at chunk 0.
            if (chunkCounter == blocks.Length - 1)
            {
                chunkCounter = -1;
                lastChunk = true;
            }

            LogService.Instance.LogWrite($"Is last chunk: {lastChunk}");
            var chunk = blocks[currentChunk];
            // One-based running chunk number across the whole file, e.g. with 4 chunks per block,
            // block index 2 and chunk index 1: 2 * 4 + 1 + 1 = 10.
            int chunkNumber = blockCounter * suotaFile.GetChunksPerBlockCount() + currentChunk + 1;
            LogService.Instance.LogWrite($"Chunk number: {chunkNumber}");
            string logMessage = "Sending block " + (blockCounter+1) + ", chunk " + (currentChunk+1) + " of " + blocks.Length + ", size " + chunk.Length;
            LogService.Instance.LogWrite(logMessage);
            // Chunks are written without a response, so the returned flag only reflects the local
            // write call.
            spotaPatchData.WriteType = CharacteristicWriteType.WithoutResponse;
            bool r = await spotaPatchData.WriteAsync(chunk);
            LogService.Instance.LogWrite("writeCharacteristic: " + r);

            // Trace with 3 blocks: after block 0, blockCounter becomes 1; after block 1 it becomes
            // 2 and, since 2 + 1 == 3, lastBlock is set; after block 2, lastBlock is already true,
            // so blockCounter stays 2 and lastBlockSent is set instead.
            if (lastChunk)
            {
                if (!lastBlock)
                {
                    blockCounter++;
                }
                else
                {
                    // It was the final block we just sent
                    lastBlockSent = true;
                }

                if (blockCounter + 1 == suotaFile.GetNumberOfBlocks())
                {
                    lastBlock = true;
                }
            }
            return (progress, lastChunk);
        }




        /// <summary>
        /// Reset SUOTA variables
        /// </summary>
        public void SuotaReset()
        {
            lastBlock = false;
            lastBlockSent = false;
            preparedForLastBlock = false;
            endSignalSent = false;
            rebootSignalSent = false;
            finished = false;
            hasError = false;
            blockCounter = 0;
            // -1 pairs with the pre-increment in SuotaSendBlock so the first chunk sent is chunk
            // 0.
            chunkCounter = -1;
            gpioMapPrereq = 0;
        }

        /// <summary>
        /// Send END when done
        /// </summary>
        public async Task SuotaSendEndSignal()
        {
            LogService.Instance.LogWrite($"send SUOTA END command");
            // The END command is four bytes written to the memory device characteristic, with the
            // command in the last byte.
            byte[] value_write_end = { 0x00, 0x00, 0x00, 0xfe };
            await spotaMemDev.WriteAsync(value_write_end);
            // A 2.5 second pause follows before endSignalSent is set, so the flag only changes
            // after the wait.
            await Task.Delay(2500);
            endSignalSent = true;
        }

        /// <summary>
        /// Send Reboot
        /// </summary>
        public async Task SuotaSendRebootSignal()
        {
            LogService.Instance.LogWrite($"send SUOTA REBOOT command");
            byte[] value_write_reboot = { 0x00, 0x00, 0x00, 0xfd };
            // Any exception from the reboot write is ignored, so rebootSignalSent is still set
            // after the delay even when the write fails.
            try
            {
                await spotaMemDev.WriteAsync(value_write_reboot);
            }catch (Exception) { }

            await Task.Delay(2500);
            rebootSignalSent = true;
        }

        /// <summary>
        /// Enable SPOTA_SERV_STATUS notifications
        /// </summary>
        public async Task SuotaEnableNotifications()
        {
            LogService.Instance.LogWrite($"Enable SPOTA_SERV_STATUS notifications");
            // Removing before adding keeps exactly one subscription when this method is called
            // more than once.
            spotaServStatus.ValueUpdated -= SpotaServStatus_ValueUpdated;
            spotaServStatus.ValueUpdated += SpotaServStatus_ValueUpdated;
            await spotaServStatus.StartUpdatesAsync();
            // The client configuration descriptor is fetched and passed, together with the
            // characteristic, to the device object's own SuotaEnableNotifications.
            spotaClientConfigDescriptor = await spotaServStatus.GetDescriptorAsync(CLIENT_CONFIG_DESCRIPTOR);
            await rensavelDevice.SuotaEnableNotifications(spotaServStatus, spotaClientConfigDescriptor);
            // Waits 2.5 seconds after enabling before the caller goes on to select the memory
            // device.
            await Task.Delay(2500);
        }

        /// <summary>
        ///  set memory device
        ///  memory_type => 0x13
        /// </summary>
        public async Task SuotaSetMemDev()
        {
            // Four bytes with the memory type 0x13 in the last byte; the write result is only
            // logged and not checked.
            byte[] value_write = { 0x00, 0x00, 0x00, 0x13 };
            LogService.Instance.LogWrite("SuotaSetMemDev");
            var r = await spotaMemDev.WriteAsync(value_write);
            LogService.Instance.LogWrite("SuotaSetMemDev: r: " + r);
            await Task.Delay(2500);
        }

        public async Task SuotaSetGpioMap()
        {
            // Writes the four SPI pin values from GetMemParamsSPI to the GPIO map characteristic
            // and waits 2.5 seconds; the write result is only logged.
            byte[] value_write = GetMemParamsSPI();
            LogService.Instance.LogWrite("Set SuotaSetGpioMap");
            var r = await spotaGPIOMap.WriteAsync(value_write);
            LogService.Instance.LogWrite("SuotaSetGpioMap: r: " + r);
            await Task.Delay(2500);
        }

        /// <summary>
        /// Builds the GPIO map payload from fixed pin values.
        /// </summary>
        private byte[] GetMemParamsSPI()
        {
            // SPI_DO
            byte miso = 0x05;

            // SPI_DI
            byte mosi = 0x06;

            // SPI_CLK
            byte clk = 0x03;

            // SPI_CS
            byte cs = 0x00;

            // The byte order on the wire is CS, CLK, MOSI, MISO, which differs from the order the
            // variables are declared in.
            return new byte[] { cs, clk, mosi, miso };
        }

        public async Task SuotaSetPatchLength()
        {
            // Every block uses the full block size except the last, which uses the remainder of
            // the file. Example: a 10000-byte file with 4096-byte blocks gives 10000 % 4096 = 1808
            // for the last block.
            int patchLen = suotaFile.GetFileBlockSize();

            if (lastBlock)
            {
                patchLen = suotaFile.GetNumberOfBytes() % suotaFile.GetFileBlockSize();
                // Marks that the patch length for the final block has been written.
                preparedForLastBlock = true;
            }
            LogService.Instance.LogWrite("Set SuotaSetPatchLength: " + patchLen);

            // The length is sent as a 2-byte unsigned value in machine byte order, followed by a
            // 1.5 second pause.
            await spotaPatchLen.WriteAsync(BitConverter.GetBytes((ushort)patchLen));
            await Task.Delay(1500);


        }

        /// <summary>
        /// Parses the SuotaStatus and sets the state
        /// </summary>
        private void SpotaServStatus_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            // Handles notifications attached in SuotaEnableNotifications and logs the raw value as
            // hex without separators.
            var rawData = e.Characteristic.Value;
            if (rawData != null)
            {
                LogService.Instance.LogWrite($"SUOTA Notification:Id:{e.Characteristic.Id}, Value:{BitConverter.ToString(rawData).Replace("-", "")}");
            }

            // Any notification from the status characteristic sets both flags; the value itself is
            // not inspected.
            if (e.Characteristic.Id == SPOTA_SERV_STATUS_UUID)
            {
                suotaSetMemDevSet = true;
                canSendNextBlock = true;
            }
        }

        /// <summary>
        /// Reads the battery level when the device is connected and the needed characteristics are
        /// present; otherwise it queues the read to run after the next service discovery and starts
        /// a scan.
        /// </summary>
        public void ReadBattery(Action<string, int> callbackLog)
        {
            // Each `x == null == false` parses as `(x == null) == false`, i.e. x is not null.
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && realtimeSensorData == null == false
                && sportMode == null == false && CanUseCachedDevice)
            {
                callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", 0);
                ReadBatteryCommand(callbackLog);
            }
            else
            {
                // When the cached device may not be reused it is dropped, so the scan below has to
                // find the device again.
                if (!CanUseCachedDevice)
                {
                    LogService.Instance.LogWrite("ReadBattery cannot use cached device, disconnecting");
                    rensavelDevice = null;
                }
                // Only one action can be pending; a later request that also takes this path
                // replaces it. The lambda reads rensavelDevice when it runs, not when it is
                // stored.
                actionWhenServiceDiscovered = () => {

                    callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", 0);
                    ReadBatteryCommand(callbackLog);
                };
                // The scan is started on the main thread.
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    ScanForDevice();
                });
            }
        }

        /// <summary>
        /// Writes 0x00 to the realtime sensor characteristic, then reads back a 2-byte battery
        /// level. The callback's int carries the level, or -1 for an error or missing cache, -3 for
        /// a reply of the wrong length, and 0 alongside informational messages.
        /// </summary>
        private void ReadBatteryCommand(Action<string, int> callbackLog)
        {
            // If another command is running, the device is not touched; the cached level is
            // returned from a background task instead, or -1 if there is none.
            if (commandInProgress)
            {
                Task.Run(async () =>
                {
                    await GetCachedBatteryLevel(async level =>
                    {
                        callbackLog($"{"[RENSAVEL] readBatteryCommand took too long, using cache value"}", level);
                    }, async error =>
                    {
                        callbackLog($"{"[RENSAVEL] readBatteryCommand took too long and cache value is null"}", -1);
                    });
                });
                return;
            }

            // Both fields are set before the work is dispatched, so a call arriving before the
            // main thread runs it already sees the command as busy.
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                try
                {

                    callbackLog($"{"realtime_sensor_data_request_data 0x00"}", 0);
                    await realtimeSensorData.WriteAsync(new byte[] { 0x00 });
                    await Task.Delay(100);
                    // The 100 ms pause gives the device time to prepare the value before it is
                    // read back.
                    var data = await realtimeSensorData.ReadAsync();
                    int _batteryLevel;
                    // Only a reply of exactly two bytes is accepted; it is read as a 16-bit
                    // integer, e.g. bytes 0x50 0x00 give 80 on a little-endian machine, and it
                    // also updates the cache.
                    if (data != null && data.Length == 2)
                    {
                        _batteryLevel = BitConverter.ToInt16(data, 0);
                        cachedBatteryLevel = _batteryLevel;
                        callbackLog($"{"realtime_sensor_data Battery Level 0x00=" + _batteryLevel}", _batteryLevel);
                    }
                    else
                    {
                        callbackLog($"{"realtime_sensor_data Battery Level 0x00 has wrong byte length"}", -3);
                    }

                }
                catch (InvalidOperationException e)
                {
                    // An InvalidOperationException is reported with its message and -1, without
                    // falling back to the cache.
                    callbackLog($"{e.Message}", -1);
                }
                catch (Exception )
                {
                    // Any other failure falls back to the cached level, as in the busy case above.
                    await GetCachedBatteryLevel(async level =>
                    {
                        callbackLog($"{"[RENSAVEL] readBatteryCommand took too long, using cache value"}", level);
                    }, async error =>
                    {
                        callbackLog($"{"[RENSAVEL] readBatteryCommand took too long and cache value is null"}", -1);
                    });
                }
                finally
                {
                    // The flag is cleared in finally so a failed read does not block later
                    // commands.
                    commandInProgress = false;
                }
            });

        }


        /// <summary>
        /// Same readiness check as ReadBattery but requiring the system information characteristic;
        /// unlike ReadBattery, a device that cannot be reused is not cleared before the scan.
        /// </summary>
        public void DrainBattery(Action<string, int> callbackLog)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && systemInformationService == null == false
                && CanUseCachedDevice)
            {
                callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", 0);
                DrainBatteryCommand(callbackLog);
            }
            else
            {
                // The pending action is stored from a thread-pool task, and the scan is then
                // dispatched to the main thread.
                Task.Run(() =>
                {
                    actionWhenServiceDiscovered = () =>
                    {

                        callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", 0);
                        DrainBatteryCommand(callbackLog);
                    };
                    DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                    {
                        ScanForDevice();
                    });
                });
            }
        }

        public void ConfirmDrainBattery(Action<string, int> callbackLog)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && systemInformationService == null == false
                && CanUseCachedDevice)
            {
                callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", 0);
                ConfirmDrainBatteryCommand(callbackLog);
            }
            else
            {
                Task.Run(() =>
                {
                    actionWhenServiceDiscovered = () =>
                    {

                        callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", 0);
                        ConfirmDrainBatteryCommand(callbackLog);
                    };
                    DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                    {
                        ScanForDevice();
                    });
                });
            }
        }

        /// <summary>
        /// Sends 0xB0 and then 0xA3 to the system information characteristic. If another command is
        /// running it returns at once without calling the callback.
        /// </summary>
        private void DrainBatteryCommand(Action<string, int> callbackLog)
        {
            if (commandInProgress)
            {
                return;
            }
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    callbackLog($"{"Drain command 0xB0"}", 0);
                    // The two bytes go as separate writes with a 100 ms pause between them, in
                    // this order.
                    await systemInformationService.WriteAsync(new byte[] { 0xB0 });
                    await Task.Delay(100);
                    callbackLog($"{"Drain command 0xA3"}", 0);
                    await systemInformationService.WriteAsync(new byte[] { 0xA3 });
                    callbackLog($"{"Drain commands done. Now wait to drain, then charge and use mtek to flash new FW"}", 0);
                }
                catch (Exception ex)
                {
                    // Failures are passed to the callback as text with code 0, the same code used
                    // for progress messages.
                    callbackLog($"{ex}", 0);
                }
                finally
                {
                    commandInProgress = false;
                }
            });
        }

        /// <summary>
        /// Sends the single byte 0xA2 to the system information characteristic, following the same
        /// busy check and flag handling as DrainBatteryCommand.
        /// </summary>
        private void ConfirmDrainBatteryCommand(Action<string, int> callbackLog)
        {
            if (commandInProgress)
            {
                return;
            }
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Connect and Drain CMD, remove neddle
                    callbackLog($"{"Confirm Drain DFU command 0xA2"}", 0);
                    await systemInformationService.WriteAsync(new byte[] { 0xA2 });

                    callbackLog($"{"Drain commands done."}", 0);
                }
                catch (Exception ex)
                {
                    callbackLog($"{ex}", 0);
                }
                finally
                {
                    commandInProgress = false;
                }
            });
        }

        /// <summary>
        /// Same ready-or-scan pattern as ReadBattery, but the callback takes a string result
        /// instead of an int.
        /// </summary>
        public void ReadWatchStatus(Action<string, string> callbackLog)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && systemInformationService == null == false
                && CanUseCachedDevice)
            {
                callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", "");
                ReadWatchStatusCommand(callbackLog);
            }
            else
            {
                actionWhenServiceDiscovered = () =>
                {

                    callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", "");
                    ReadWatchStatusCommand(callbackLog);
                };
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    ScanForDevice();
                });
            }
        }

        /// <summary>
        /// Writes 0x01 to the system information characteristic, reads the reply and reports it as
        /// hex. When busy it returns without calling the callback.
        /// </summary>
        private void ReadWatchStatusCommand(Action<string, string> callbackLog)
        {
            if (commandInProgress)
            {
                return;
            }
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                LogService.Instance.LogWrite($"Read Status 0x01");
                callbackLog($"[RENSAVEL] Read Status 0x01", "");
                try
                {
                    // Write and read times are timed separately and reported to the callback as
                    // log lines with an empty result.
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    await systemInformationService.WriteAsync(new byte[] { 0x01 });
                    stopwatch.Stop();
                    callbackLog($"Write took:{stopwatch.ElapsedMilliseconds}ms", "");

                    stopwatch.Restart();
                    var value = await systemInformationService.ReadAsync();
                    stopwatch.Stop();
                    callbackLog($"Read took:{stopwatch.ElapsedMilliseconds}ms", "");

                    if (value != null)
                    {
                        // The reply becomes uppercase hex without separators, e.g. bytes 0x0A 0x1F
                        // give "0A1F".
                        var result = BitConverter.ToString(value).Replace("-", "");
                        callbackLog("[RENSAVEL] Status=" + result, result);
                    }
                    else
                    {
                        callbackLog("[RENSAVEL] Status=null", String.Empty);
                    }
                }
                catch
                {
                    // A null reply and any exception both give an empty result string.
                    callbackLog("[RENSAVEL] Status=null", String.Empty);
                }
                // The flag is cleared after the try/catch; the catch takes every exception, so a
                // failed write or read still frees the flag.
                commandInProgress = false;
            });
        }

        public void ReadChargingStatus(Action<string, string> callbackLog)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && systemInformationService == null == false
                && CanUseCachedDevice)
            {
                callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", "");
                ReadChargingStatusCommand(callbackLog);
            }
            else
            {
                actionWhenServiceDiscovered = () =>
                {

                    callbackLog($"{"[RENSAVEL] DeviceId: " + rensavelDevice.Id.ToString()}", "");
                    ReadChargingStatusCommand(callbackLog);
                };
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    ScanForDevice();
                });
            }
        }

        /// <summary>
        /// Same sequence as ReadWatchStatusCommand but with command byte 0x02.
        /// </summary>
        private void ReadChargingStatusCommand(Action<string, string> callbackLog)
        {
            if (commandInProgress)
            {
                return;
            }
            deviceLastUsedDateTime = DateTime.Now;
            commandInProgress = true;
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
            {
                LogService.Instance.LogWrite($"Read Charging Status 0x02");
                callbackLog($"[RENSAVEL] Read Charging Status 0x02", "");
                try
                {
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    await systemInformationService.WriteAsync(new byte[] { 0x02 });
                    stopwatch.Stop();
                    callbackLog($"Write took:{stopwatch.ElapsedMilliseconds}ms", "");
                    stopwatch.Restart();
                    var value = await systemInformationService.ReadAsync();
                    stopwatch.Stop();
                    callbackLog($"Read took:{stopwatch.ElapsedMilliseconds}ms", "");
                    if (value != null)
                    {
                        var result = BitConverter.ToString(value).Replace("-", "");
                        callbackLog("[RENSAVEL] Charging Status=" + result, result);
                    }
                    else
                    {
                        // Unlike the watch status read, a null reply or a failure here gives "-1"
                        // as the result instead of an empty string.
                        callbackLog("[RENSAVEL] Charging Status=null", "-1");
                    }
                }
                catch
                {
                    callbackLog("[RENSAVEL] Charging Status=null", "-1");
                }
                commandInProgress = false;
            });
        }


        /// <summary>
        /// Runs CalibrateStartCommand at once when the device and the indicator adjust
        /// characteristic are ready; otherwise it queues the command for the next service discovery
        /// and starts a scan.
        /// </summary>
        public void StartCalibration(Action completed, Action error)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && indicatorAdjust == null == false
                && CanUseCachedDevice)
            {
                CalibrateStartCommand(completed, error);
            }
            else
            {
                actionWhenServiceDiscovered = () =>
                {
                    CalibrateStartCommand(completed, error);
                };
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    ScanForDevice();
                });
            }
        }

        /// <summary>
        /// Unlike StartCalibration, a device that is not ready does not trigger a scan: only a
        /// toast is shown, and neither completed nor error is called.
        /// </summary>
        public void StopCalibration(Action completed, Action error)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && indicatorAdjust == null == false
                && CanUseCachedDevice)
            {
                CalibrateStopCommand(completed, error);
            }
            else
            {
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected"), ToastMessageViewStyle.Info);

                });
            }
        }
        /// <summary>
        /// Moves the hour hand clockwise by the given steps when ready; otherwise it shows a toast
        /// asking to calibrate again, and the step is dropped without calling either callback.
        /// </summary>
        public void CalibrateHourCW(byte steps, Action completed, Action error)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && indicatorAdjust == null == false
                && CanUseCachedDevice)
            {
                CalibrateHourCWCommand(steps, completed, error);
            }
            else
            {
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected_calibrate_again"), ToastMessageViewStyle.Info);
                });
            }
        }

        /// <summary>
        /// Counter-clockwise counterpart of CalibrateHourCW with the same readiness check and
        /// toast.
        /// </summary>
        public void CalibrateHourCCW(byte steps, Action completed, Action error)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && indicatorAdjust == null == false
                && CanUseCachedDevice)
            {
                CalibrateHourCCWCommand(steps, completed, error);
            }
            else
            {
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected_calibrate_again"), ToastMessageViewStyle.Info);

                });
            }
        }

        /// <summary>
        /// Minute-hand version of CalibrateHourCW with the same readiness check and toast.
        /// </summary>
        public void CalibrateMinuteCW(byte steps, Action completed, Action error)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && indicatorAdjust == null == false
                && CanUseCachedDevice)
            {
                CalibrateMinuteCWCommand(steps, completed, error);
            }
            else
            {
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected_calibrate_again"), ToastMessageViewStyle.Info);
                });
            }
        }

        /// <summary>
        /// Counter-clockwise minute step; when not ready, only the toast is shown and the step is
        /// dropped.
        /// </summary>
        public void CalibrateMinuteCCW(byte steps, Action completed, Action error)
        {
            if (rensavelDevice == null == false
                && rensavelDevice.State == DeviceState.Connected
                && rensavelService == null == false
                && indicatorAdjust == null == false
                && CanUseCachedDevice)
            {
                CalibrateMinuteCCWCommand(steps, completed, error);
            }
            else
            {
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                {
                    DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected_calibrate_again"), ToastMessageViewStyle.Info);
                });
            }
        }
    }
}
