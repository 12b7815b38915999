/*
 * Connects directly to a known BLE device by id, discovers its services, and streams a SUOTA
 * firmware image to it in blocks. The quick-connect path detaches the discovery handlers, stops
 * scanning and tries a direct connection with a timeout and optional retries, then passes the
 * connected device to ScanForServices. The two delayed scan helpers set the shared rensavelDevice
 * on the main thread before scanning. The block transfer polls the shared flags canSendNextBlock,
 * isSending and lastBlock to send one block at a time, then sends any remaining blocks, the end
 * signal and the reboot signal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using static Plugin.BLE.Abstractions.DeviceBase;

using Newtonsoft.Json;

namespace ValneRio.Services {
    public partial class BLEService {
        /// <summary>
        /// Being async void, it catches every exception itself and reports failure only through
        /// connectCallback as NotConnected; on success it invokes no callback here and instead
        /// hands over to ScanForServices with actionWhenServiceDiscovered.
        /// </summary>
        private async void QuickConnectAndDiscoverCharacteristics(string deviceId, bool quickConnectRetry, IToastMessage toast, Action<BLEService.ConnectResult> connectCallback) {
            try {
                adapter = CrossBluetoothLE.Current.Adapter;

                // unsubscribe event handlers
                adapter.DeviceDiscovered -= HandleDeviceDiscoveredSimple;
                adapter.DeviceDiscovered -= HandleDeviceDiscovered;
                adapter.DeviceDiscovered -= HandleDeviceDiscoveredKnown;

                await adapter.StopScanningForDevicesAsync();
                await Task.Delay(250);

                int retryCount = 0;
                while(true) {
                    if(!String.IsNullOrEmpty(deviceId)) {
                        // A malformed id makes Guid.Parse throw, and the outer catch turns that
                        // into NotConnected.
                        Guid deviceGuid = Guid.Parse(deviceId);

                        IDevice connectionResultDevice = null;
                        using CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
                        // The first attempt times out after 7.5 s and each retry after 12.5 s, so
                        // with retries enabled the worst case is 7.5 + 3 × 12.5 = 45 s before
                        // giving up.
                        cancelTokenSource.CancelAfter(retryCount < 1 ? 7500 : 12500);
                        try {
                            // Connect
                            LogService.Instance.LogWrite(String.Format("Connecting to:{0}", deviceGuid));
                            connectionResultDevice = await adapter.ConnectToKnownDeviceAsync(deviceGuid, new ConnectParameters(), cancelTokenSource.Token);
                        }
                        catch(Exception exc) {
                            LogService.Instance.LogWrite(exc.ToString());
                            // Only the continue here repeats the loop; without retry, or after the
                            // third retry, control falls through with a null device and
                            // NotConnected is reported.
                            if(quickConnectRetry && retryCount < 3) {
                                retryCount++;
                                continue;
                            }
                        }
                        if(connectionResultDevice != null) {

                            // Device connected!
                            // Set connected device
                            rensavelDevice = connectionResultDevice;

                            toast.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_connected_directly"), ToastMessageViewStyle.Info);
                            // Allow UI to be updated the the toast to be visible by delaying the connection
                            await Task.Delay(100);
                            await ScanForServices(actionWhenServiceDiscovered);
                        }
                        else {
                            connectCallback?.Invoke(BLEService.ConnectResult.NotConnected);
                            connectionResultDevice = null;
                        }
                    }
                    else {
                        toast.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_no_paired_device"), ToastMessageViewStyle.Warning);
                        connectCallback?.Invoke(BLEService.ConnectResult.NotConnected);
                    }
                    // Every path that does not continue ends the loop after one pass.
                    break;
                }
            }
            catch(Exception ex) {
                LogService.Instance.LogWrite(ex.ToString() ?? "");
                connectCallback?.Invoke(BLEService.ConnectResult.NotConnected);
            }
        }

        private void NotifyDeviceFound() {
            DependencyContainer.Get<IToastMessage>().ShortToast(SecureDataStorageService.Instance.DeviceName + " " + LocalizationService.Instance.GetLocalizedString("ble_service_found"), ToastMessageViewStyle.Info);
            connectCallback?.Invoke(BLEService.ConnectResult.DeviceFound);
        }

        /// <summary>
        /// Waits 250 ms, then sets the device and scans on the main thread.
        /// </summary>
        private async Task ScanForServicesDelayed(DeviceEventArgs args) {
            await Task.Delay(250);
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
                // Set connected device
                rensavelDevice = args.Device;
                await ScanForServices(actionWhenServiceDiscovered);
            });
        }

        /// <summary>
        /// Like ScanForServicesDelayed but waits 500 ms and also stores the device id in secure
        /// storage.
        /// </summary>
        private async Task ScanForServicesSimple(DeviceEventArgs args) {
            await Task.Delay(500);
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
                // Set connected device
                rensavelDevice = args.Device;
                SecureDataStorageService.Instance.DeviceId = rensavelDevice.Id.ToString();
                await ScanForServices(actionWhenServiceDiscovered);
            });
        }

        /// <summary>
        /// The finishing steps run in a callback posted to the main thread, so completion is
        /// reported through statusCallback with FOTA_STATUS.Ok.
        /// </summary>
        private async Task SuotaTransferBlocks(Action<float> progressCallback, Action<FOTA_STATUS, string> statusCallback) {
            // Start sending new block if previous block was send and new block can be send
            while(!lastBlock) {
                // Check if there is new block to send every 20ms
                while(!canSendNextBlock || isSending)
                    await Task.Delay(20);
                // Clearing both flags before dispatching makes the next pass wait until the
                // main-thread send clears isSending and canSendNextBlock is set again.
                canSendNextBlock = false;
                isSending = true;
                if(lastBlock)
                    break;
                await Task.Delay(5);
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
                    // lastBlock is checked again because it can change during the delay and the
                    // dispatch.
                    if(lastBlock)
                        return;
                    var result = await SuotaSendBlock();
                    var progress = result.Item1;
                    progressCallback.Invoke(progress);
                    isSending = false;
                });
            }

            // Wait for the last block to be trasfered to device
            await Task.Delay(500);
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () => {
                if(!preparedForLastBlock) {
                    // A patch length is set only when the image does not divide evenly into
                    // blocks; for example, 1000 bytes with 240-byte blocks leaves 40 bytes, so it
                    // is set, while 960 bytes would not need it.
                    if(suotaFile.GetNumberOfBytes() % suotaFile.GetFileBlockSize() != 0) {
                        await SuotaSetPatchLength();
                    }
                }
                // Sends any remaining blocks until lastBlockSent is set, reporting progress for
                // each one.
                while(!lastBlockSent) {
                    var result = await SuotaSendBlock();
                    progressCallback.Invoke(result.Item1);
                }
                LogService.Instance.LogWrite("SUOTA read mem info on data written");
                var spotaMemInfoValues = await spotaMemInfo.ReadAsync();
                if(spotaMemInfoValues != null) {
                    // The first four bytes are read as an Int32 in platform byte order and are
                    // only logged.
                    var memInfo = BitConverter.ToInt32(spotaMemInfoValues, 0);
                    LogService.Instance.LogWrite(String.Format("SUOTA Mem info: {0}", memInfo));
                }
                // The end and reboot signals are sent only if they have not been sent already.
                if(!endSignalSent) {
                    await SuotaSendEndSignal();
                }
                if(!rebootSignalSent) {
                    await SuotaSendRebootSignal();
                }
                // Progress is forced to 1.0 at the end, whatever the last block reported.
                progressCallback.Invoke(1.0F);
                statusCallback.Invoke(FOTA_STATUS.Ok, "SUOTA Transfer completed");
                LogService.Instance.LogWrite("SUOTA Transfer completed");
            });
        }
    }
}
