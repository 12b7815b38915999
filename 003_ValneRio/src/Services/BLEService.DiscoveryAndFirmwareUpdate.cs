/*
 * Connects to the remembered BLE watch, resolves its GATT services and characteristics into shared
 * fields, and reports the outcome through connectCallback and the connected, disconnected and
 * connection-lost actions. Scan handlers either only report matching devices or stop scanning and
 * start ScanForServices on a background task. Connection-lost handling clears the same fields that
 * ScanForServices fills. Firmware update for the second watch type is a chain of notification
 * handlers on epoService that pass the shared data and callbacks along. Each step writes a
 * command, then swaps its handler so the next reply reaches the next step.
 */
using System;

using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using ValneRio.Services;
using ValneRio.Core.NetStandard.Services;
using Xamarin.Essentials;
using ValneRio.Core.NetStandard.Models;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using System.Diagnostics.CodeAnalysis;
using Plugin.BLE.Abstractions.Extensions;
using static Plugin.BLE.Abstractions.DeviceBase;
using Plugin.BLE.Abstractions.EventArgs;

namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// Connects, then looks up services and characteristics, then runs the post-connect steps.
        /// It ends in one of three ways. It reports NotConnected if the device or adapter is
        /// missing, if the device never reaches Connected, or if any lookup throws. Otherwise it
        /// reports Connected on the main thread after action has run. Connect errors are only
        /// logged; the device's State afterwards decides the path.
        /// </summary>
        private async Task ScanForServices(Action action)
        {
            // With no device or adapter there is nothing to connect, so the callback is told at
            // once, on the caller's thread.
            if (rensavelDevice == null || adapter==null)
            {
                if (connectCallback != null)
                {
                    connectCallback(ConnectResult.NotConnected);
                }
                return;
            }
            CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource();
            try 
            {
                // The first attempt uses a default token, so it has no timeout of its own; a throw
                // here is logged and the second attempt is tried.
                await adapter.ConnectToDeviceAsync(rensavelDevice, new ConnectParameters(false, false), cancellationToken: default(CancellationToken));
            }
            catch (Exception ex1)
            {
                ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite(ex1.ToString());
            }
            if (rensavelDevice!=null)
            {
                // The retry runs only when the first attempt left the device short of Connected.
                // Its fresh token source cancels it after 9500 ms, and the finally block disposes
                // that source whether it connects or throws.
                if (rensavelDevice.State!=Plugin.BLE.Abstractions.DeviceState.Connected)
                {
                    try
                    {
                        cancellationTokenSource.Dispose();
                        cancellationTokenSource = new System.Threading.CancellationTokenSource();
                        cancellationTokenSource.CancelAfter(9500);
                        await adapter.ConnectToDeviceAsync(rensavelDevice, new ConnectParameters(false, false), cancellationToken: cancellationTokenSource.Token);
                    }
                    catch (Exception ex2)
                    {
                        ValneRio.Core.NetStandard.Services.LogService.Instance.LogWrite(ex2.ToString());
                    }
                    finally
                    {
                        cancellationTokenSource.Dispose();
                    }
                }
            }
            // Still not connected after both attempts: the device reference is dropped so later
            // calls see no device, and the toast and NotConnected callback run together on the
            // main thread.
            if (rensavelDevice != null && rensavelDevice.State!=Plugin.BLE.Abstractions.DeviceState.Connected)
            {
                rensavelDevice = null;
                LogService.Instance.LogWrite(LocalizationService.Instance.GetLocalizedString(value: "ble_service_device_cannot_be_connected"));
               
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(new Action(() =>
                {
                    DependencyContainer.Get<IToastMessage>().ShortToast(message: LocalizationService.Instance.GetLocalizedString(value: "ble_service_device_cannot_be_connected"),toastMessageViewStyle: ToastMessageViewStyle.Info);
                    if (connectCallback != null)
                    {
                        connectCallback(ConnectResult.NotConnected);
                    }
                    return;
                    }));

                return;
            }
            LogService.Instance.LogWrite("Device connected, scanning services");
            try
            {
                // Removing before adding keeps exactly one subscription per handler even when
                // ScanForServices runs again for a reconnect.
                adapter.DeviceDisconnected -= Adapter_DeviceDisconnected;
                adapter.DeviceDisconnected += Adapter_DeviceDisconnected;

                adapter.DeviceConnectionLost -= Adapter_DeviceConnectionLost;
                adapter.DeviceConnectionLost += Adapter_DeviceConnectionLost;

                // The primary and battery services are not null-checked. If either is absent, its
                // GetCharacteristicAsync call below throws into the outer catch, which reports
                // NotConnected.
                rensavelService = await rensavelDevice.GetServiceAsync(Guid.Parse("9b898526-b17d-4048-96d8-a84da9733dd1"));
                batteryService = await rensavelDevice.GetServiceAsync(Guid.Parse("0000180f-0000-1000-8000-00805f9b34fb"));

                dogpService = await rensavelDevice.GetServiceAsync(Guid.Parse("000018a0-0000-1000-8000-00805f9b34fb"));
                
                immediateService = await rensavelDevice.GetServiceAsync(Guid.Parse("00001802-0000-1000-8000-00805f9b34fb"));
                
                spotaService = await rensavelDevice.GetServiceAsync(SPOTA_SERVICE_UUID);

                

                // All of these characteristics come from the primary service; any one not found is
                // simply left null in its field.
                indicatorAdjust = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecd6"));
                timeSet = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecd7"));
                dataSync = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecd8"));
                rtc = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecd5"));
                realtimeSensorData = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecdb"));

                alarm = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecd9"));

                sportMode = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecdc"));
                activityMode = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecda"));
                
                systemInformationService = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecdd"));

                epoService  = await rensavelService.GetCharacteristicAsync(Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecde"));



                batteryReader = await batteryService.GetCharacteristicAsync(Guid.Parse("00002a19-0000-1000-8000-00805f9b34fb"));

                // The immediate, dogp and spota services are optional: when the device lacks one,
                // its characteristic fields stay as they were and connecting still succeeds.
                if (immediateService != null)
                     immediateAlert = await immediateService?.GetCharacteristicAsync(Guid.Parse("00002a06-0000-1000-8000-00805f9b34fb"));

                if (dogpService != null)
                {
                    dogpRead = await dogpService?.GetCharacteristicAsync(Guid.Parse("00002aa0-0000-1000-8000-00805f9b34fb"));
                    dogpWrite = await dogpService?.GetCharacteristicAsync(Guid.Parse("00002aa1-0000-1000-8000-00805f9b34fb"));
                }


                if (spotaService != null)
                {
                    spotaMemDev = await spotaService?.GetCharacteristicAsync(SPOTA_MEM_DEV_UUID);
                    spotaGPIOMap = await spotaService?.GetCharacteristicAsync(SPOTA_GPIO_MAP_UUID);
                    spotaMemInfo = await spotaService?.GetCharacteristicAsync(SPOTA_MEM_INFO_UUID);
                    spotaPatchLen = await spotaService?.GetCharacteristicAsync(SPOTA_PATCH_LEN_UUID);
                    spotaPatchData = await spotaService?.GetCharacteristicAsync(SPOTA_PATCH_DATA_UUID);
                    spotaServStatus = await spotaService?.GetCharacteristicAsync(SPOTA_SERV_STATUS_UUID);
                    suotaVersion = await spotaService?.GetCharacteristicAsync(SUOTA_VERSION_UUID);
                    suotaPatchDataCharSize = await spotaService?.GetCharacteristicAsync(SUOTA_PATCH_DATA_CHAR_SIZE_UUID);
                    suotaMtu = await spotaService?.GetCharacteristicAsync(SUOTA_MTU_UUID);
                    suotaL2cap = await spotaService?.GetCharacteristicAsync(SUOTA_L2CAP_PSM_UUID);
                }
                 
                // Failures in setting the clock or starting notifications are logged here but do
                // not fail the connection; the code still goes on to report Connected.
                try
                {
                    // Cleared before SetRTCUTC so a flag left set by an earlier session does not
                    // block commands on the new connection.
                    commandInProgress = false;

                    await SetRTCUTC();

                    // Notification setup waits 250 ms before and after each step. It marks
                    // initBtNotified first, which lets Adapter_DeviceDisconnected close
                    // notifications later. It runs PreInitBtNotifyAction before InitBtNotify is
                    // given dogpWrite and dogpRead, which are null if the dogp service was not
                    // found.
                    if (initBtNotify)
                    {
                        await Task.Delay(250);
                        initBtNotified = true;
                        if(PreInitBtNotifyAction!=null)
                        {
                            PreInitBtNotifyAction();
                        }
                        await Task.Delay(250);
                        rensavelDevice.InitBtNotify(dogpWrite, dogpRead);
                        await Task.Delay(250);
                    }
                }catch (Exception g1)
                {
                    LogService.Instance.LogWrite(g1.ToString());
                }
                // Recorded only once the lookups have succeeded, whether or not the clock and
                // notification steps threw.
                deviceLastUsedDateTime = DateTime.Now;
                LogService.Instance.LogWrite("Device connected, services OK");
            }
            catch(Exception ex3)
            {
                LogService.Instance.LogWrite(ex3.ToString());
                if (connectCallback != null)
                {
                    connectCallback(ConnectResult.NotConnected);
                }
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(new Action(() =>
                {
                    DependencyContainer.Get<IToastMessage>().ShortToast(message: LocalizationService.Instance.GetLocalizedString(value: "ble_service_device_cannot_be_connected"), toastMessageViewStyle: ToastMessageViewStyle.Info);
                }));

                return;
            }
            // Final success steps run on the main thread in a fixed order. The device-type flags
            // are saved to Preferences, the command flag is reset and the caller's action runs.
            // Then keep-alive starts, and only after that are connectCallback and
            // DeviceConnectedAction invoked.
            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(new Action(() => {
                // IsSMW2 and IsMoto are read from the device name at this moment; IsSMW2 yields
                // true for a null name as well.
                Preferences.Set("IsSuperCharger2", IsSMW2);
                Preferences.Set("IsMoto", IsMoto);
                LogService.Instance.LogWrite($"Device connected, IsSC2:{IsSMW2}, IsMoto:{IsMoto}");
                commandInProgress = false;
               
                if (action != null)
                {
                    action();
                }

                StartKeepWatchAlive();

                if (connectCallback != null)
                {
                    connectCallback(ConnectResult.Connected);
                }

                if(DeviceConnectedAction!=null)
                {
                    DeviceConnectedAction();
                }
                return;
            }
            ));
        }
        /// <summary>
        /// The connection-lost counterpart of ScanForServices: it stops keep-alive, unhooks
        /// scanning, and nulls the service and characteristic fields filled there before raising
        /// DeviceConnectionLostAction.
        /// </summary>
        private void Adapter_DeviceConnectionLost(object sender, DeviceErrorEventArgs e)
        {
            LogService.Instance.LogWrite("***** BLEService.DeviceConnectionLost");

            StopKeepWatchAlive();
            // The disconnected handler is detached first, so a disconnect event that follows the
            // loss does not also run DeviceDisconnectedAction.
            if(adapter!=null)
                adapter.DeviceDisconnected -= Adapter_DeviceDisconnected;
            var deviceService=ValneRio.Core.NetStandard.Services.DependencyContainer.Get<IDeviceService>();
            if (deviceService == null)
                return;

            // The cleanup runs asynchronously on the main thread, so the fields are still set for
            // a short time after this handler returns.
            deviceService.BeginInvokeOnMainThread(new Action(async () => {
                
                if (adapter != null)
                {

                    adapter.DeviceDiscovered -= HandleDeviceDiscovered;
                    adapter.DeviceDiscovered -= HandleDeviceDiscoveredSimple;
                    adapter.DeviceDiscovered -= HandleDeviceDiscoveredKnown;

                    // Errors from stopping a scan are swallowed so that the field reset below
                    // always runs.
                    try
                    {
                        await adapter.StopScanningForDevicesAsync();
                    }
                    catch { }
                }

                if (rensavelDevice != null)
                {
                    try
                    {
                        // Detaching the status handler keeps an update from the dropped device out
                        // of firmware-update code.
                        if (spotaServStatus != null)
                        {
                            spotaServStatus.ValueUpdated -= SpotaServStatus_ValueUpdated;
                        }
                    }
                    catch (Exception e1)
                    {
                    }
                }
                rensavelDevice = null;

                rensavelService = null;
                batteryService = null;

                indicatorAdjust = null;
                timeSet = null;
                dataSync = null;
                rtc = null;
                realtimeSensorData = null;

                sportMode = null;
                activityMode = null;

                immediateAlert = null;
                epoService = null;
                systemInformationService = null;
                batteryReader = null;
                alarm = null;

                dogpService = null;
                immediateService = null;
                dogpRead = null;
                dogpWrite = null;

                // Reset so the next connection does not start with a command marked in progress.
                commandInProgress = false;
                
                if (DeviceConnectionLostAction != null)
                {
                    DeviceConnectionLostAction();
                }

                return;
            }
            ));
        }
        /// <summary>
        /// Maps the watch's version string to a hardware version through GetHardwareVersion and
        /// stores its integer value in SecureDataStorageService.HardwareType.
        /// </summary>
        public void SetWatchType(string watchVersion)
        {
            var hardwareVersion=GetHardwareVersion(watchVersion);
            SecureDataStorageService.Instance.HardwareType = (int)hardwareVersion;
        }
        /// <summary>
        /// Decided from the stored device name rather than the live device, so it also works while
        /// disconnected. Example: "SuperCharger 2 HR Pro" lower-cases to a string starting with
        /// "supercharger 2 hr" and yields true.
        /// </summary>
        public bool IsHRWatch
        {
            get
            {
                if(SecureDataStorageService.Instance.DeviceName.ToLower().StartsWith("supercharger 2 hr")) 
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// A case-insensitive "motorola" prefix on the connected device's name; a missing device or
        /// name, or an exception, gives false.
        /// </summary>
        public bool IsMoto
        {
            get
            {
                
                try
                {
                    if (rensavelDevice == null || rensavelDevice.Name==null)
                        return false;

                    if (rensavelDevice.Name.ToLower().StartsWith("motorola",StringComparison.InvariantCulture))
                    {
                        return true;
                    }

                }catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }

                return false;
            }
        }
        /// <summary>
        /// Unlike IsMoto, this defaults to true. A missing device, a missing name or an exception
        /// all yield true, and only a name matching none of the four prefixes gives false. Example:
        /// "Motorola Kinetic" lower-cases to "motorola kinetic", passes the last check, and so is
        /// both IsMoto and IsSMW2.
        /// </summary>
        public bool IsSMW2
        {
            get
            {
                try
                {

                    if (rensavelDevice == null || rensavelDevice.Name==null) 
                    {
                        LogService.Instance.LogWrite("IsSMW2: Assuming True");
                        if (rensavelDevice == null)
                        {
                            LogService.Instance.LogWrite("IsSMW2: SequentDevice is null");
                        }
                        else if(rensavelDevice.Name==null)
                        {
                            LogService.Instance.LogWrite("IsSMW2: SequentDevice Name is null");
                        }

                        return true;
                    }
                    LogService.Instance.LogWrite("IsSMW2: Device Name=" + rensavelDevice.Name);

                    if (rensavelDevice.Name.ToLower().StartsWith("sequentsupercharger2000",StringComparison.InvariantCulture))
                    {
                        return true;
                    }


                    if (rensavelDevice.Name.ToLower().StartsWith("sequentsupercharger2-",StringComparison.InvariantCulture))
                    {
                        return true;
                    }

                    if (rensavelDevice.Name.ToLower().StartsWith("supercharger", StringComparison.InvariantCulture))
                    {
                        return true;
                    }

                    if (rensavelDevice.Name.ToLower().StartsWith("motorola", StringComparison.InvariantCulture))  
                    {
                        return true;
                    }
                    LogService.Instance.LogWrite("IsSMW2: false");
                    return false;
                }
                catch (Exception ex)
                {
                    LogService.Instance.LogWrite(ex.ToString());
                }
                LogService.Instance.LogWrite("IsSMW2: Assuming True");
                return true;
            }
        }
        /// <summary>
        /// Keep-alive stops for any device's disconnect event. Notification shutdown and
        /// DeviceDisconnectedAction run only when the event's Id matches the current device.
        /// </summary>
        private void Adapter_DeviceDisconnected(object sender, DeviceEventArgs e)
        {
            StopKeepWatchAlive();

            if (rensavelDevice == null)
                return;

            if (e.Device.Id == rensavelDevice.Id)
            {
                // CloseBtNotify is called only if ScanForServices reached InitBtNotify. The flag
                // is cleared either way, so a second disconnect does not close notifications
                // again.
                if (initBtNotified!=false)
                {
                    rensavelDevice.CloseBtNotify();
                }
                initBtNotified = false;
                if (DeviceDisconnectedAction != null)
                {
                    DeviceDisconnectedAction();
                }
            }
        }
        /// <summary>
        /// Reconnects to the device whose Id string equals the stored DeviceId. Example: an
        /// advertised Id that prints exactly as the stored string matches, while any other device
        /// is only logged. A null stored Id ignores every device.
        /// </summary>
        private async void HandleDeviceDiscoveredKnown(object sender, DeviceEventArgs args)
        {
            LogService.Instance.LogWrite($"Device found, Name:{args.Device.Name}, Id:{args.Device.Id}");

            if (SecureDataStorageService.Instance.DeviceId != null)
            {
                var id = args.Device.Id;
                if(args.Device.Id.ToString()==SecureDataStorageService.Instance.DeviceId)
                {

                    LogService.Instance.LogWrite($"Device match found, Name:{args.Device.Name}, Id:{(args.Device.Id)}");
                    LogService.Instance.LogWrite($"Connecting to discover known device, Id:{args.Device.Id}");
                    // Scanning stops and all three discovery handlers are detached before
                    // connecting, so later advertisements cannot start a second ScanForServices.
                    await adapter.StopScanningForDevicesAsync();


                    adapter.DeviceDiscovered -= HandleDeviceDiscoveredSimple;
                    adapter.DeviceDiscovered -= HandleDeviceDiscovered;
                    adapter.DeviceDiscovered -= HandleDeviceDiscoveredKnown;

                    DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(new Action(async () => {
                    }));
                    // ScanForServices is started as a fire-and-forget background task; its result
                    // reaches callers only through connectCallback and the actions.
                    Task.Run(async () =>
                    {
                        await ScanForServices(actionWhenServiceDiscovered);
                    });

                }
            }
        }
        /// <summary>
        /// Matching is done on the name lower-cased with spaces removed. Example: "Super Charger 2"
        /// becomes "supercharger2", which starts with "supercharger". A match stops scanning, shows
        /// a toast and starts ScanForServices with actionWhenServiceDiscovered, connecting to
        /// whatever rensavelDevice currently holds.
        /// </summary>
        private async void HandleDeviceDiscovered(object sender, DeviceEventArgs args)
        {
            LogService.Instance.LogWrite($"Device found:Name:{args.Device.Name}, Id:{args.Device.Id}");

            String name = args.Device.Name;
            if (name != null)
                name = name.ToLower().Replace(" ", "");
            if (name == "SMW1".ToLower() || name == "SMW2".ToLower() || (name!=null && (name.StartsWith("supercharger") || name.Contains("sequentsupercharger") || name.Contains("motorolaconnect1") || name.Contains("motorolakinetic1"))))
            {
                await adapter.StopScanningForDevicesAsync();
                DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(new Action(() => {
                    DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_device_found"),ToastMessageViewStyle.Info);
                }));
                Task.Run(async () =>
                {
                    await ScanForServices(actionWhenServiceDiscovered);
                });



            }
        }
        /// <summary>
        /// Reports matching devices to deviceFoundCallback but neither stops scanning nor connects,
        /// so the same device can be reported on each advertisement. It passes the original,
        /// unnormalised name.
        /// </summary>
        private void HandleDeviceDiscoveredSimple(object sender, DeviceEventArgs args)
        {

            LogService.Instance.LogWrite($"Device found:Name:{args.Device.Name}, Id:{args.Device.Id}");

            String name = args.Device.Name;
            if (name != null)
                name = name.ToLower().Replace(" ", "");
            // The exact short names are compared before the null check; a null name fails these
            // comparisons without throwing.
            if (name == "SMW1".ToLower() || name == "SMW2".ToLower())   
            {
                if (deviceFoundCallback != null)
                {
                    deviceFoundCallback(args.Device.Name, args.Device.Id, args.Device.Rssi);

                }

            }

            // The prefix and substring checks below would throw on null, so a nameless device ends
            // here.
            if(name == null)
            {
                return;
            }
            if (name.StartsWith("supercharger") || name.Contains("sequentsupercharger") || name.Contains("motorolaconnect1") || name.Contains("motorolakinetic1"))
            {
                if (deviceFoundCallback != null)
                {
                    deviceFoundCallback(args.Device.Name, args.Device.Id, args.Device.Rssi);

                }

            }
        }
        /// <summary>
        /// Starts the firmware update for the first watch type by handing the whole image to the
        /// device object. Progress and status come from that routine, except the not-connected
        /// error raised here.
        /// </summary>
        public void StartFirmwareUpdate(byte[] data, Action<float> progressCallback, Action<FOTA_STATUS, string> statusCallback)
        {
            if (rensavelDevice == null || DeviceConnected==false)
            {
                if (statusCallback != null)
                    statusCallback(FOTA_STATUS.FOTA_ERROR, LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected"));
                return;
            }
            rensavelDevice.StartFirmwareUpdate(data, progressCallback, statusCallback);
        }
        /// <summary>
        /// Starts the update for the second watch type, or reports completion at once when the
        /// watch already has the server's version. This version check comes before the connection
        /// check, so matching versions complete even with no device.
        /// </summary>
        public async Task StartFirmwareUpdateSMW2(string apolloVersionServer, string apolloVersionWatch, byte[] d, Action<float> progressCallback, Action<FOTA_STATUS, string> statusCallback)
        {
            try
            {
                if (apolloVersionWatch == apolloVersionServer)
                {
                    progressCallback.Invoke(1f);
                    LogService.Instance.LogWrite("Firmware OK, nothing to do...");
                    statusCallback.Invoke(FOTA_STATUS.FOTA_COMPLETE, "");
                    return;
                }
                // The image and callbacks are stored in fields because the notification handlers
                // that carry the update forward read them from there.
                data = d;
                this.progressCallback = progressCallback;
                this.statusCallback = statusCallback;

                if (rensavelDevice == null || DeviceConnected == false)
                {
                    if (statusCallback != null)
                        statusCallback(FOTA_STATUS.FOTA_ERROR, LocalizationService.Instance.GetLocalizedString("ble_service_device_not_connected"));
                    return;
                }
                LogService.Instance.LogWrite("StartFirmwareUpdateSMW2, DFU command...");

                LogService.Instance.LogWrite("once written it continues, awaiting notify...");


                // A small non-zero progress value marks the update as started before any reply
                // arrives.
                progressCallback.Invoke(0.001f);
                // The handler is attached and notifications started before the command is written,
                // so the device's reply cannot arrive unheard. Removing it first prevents a second
                // subscription if an update is restarted.
                epoService.ValueUpdated -= ValueUpdatedWriteDFU;
                epoService.ValueUpdated += ValueUpdatedWriteDFU;
                await epoService.StartUpdatesAsync();
                await epoService.WriteAsync(data: new byte[] { 0x44, 0xDF, 0x80, 0x00 });
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite("Update failed! Error:" + ex.ToString());
                if (statusCallback == null)
                    return;
                statusCallback.Invoke(FOTA_STATUS.FOTA_ERROR, "Update failed!");
            }
        }

        /// <summary>
        /// Second step: handles the reply to the DFU command and sends the update header built from
        /// the image. A reply that is empty or does not start with 0xaa ends the chain with
        /// FOTA_ERROR and detaches this handler.
        /// </summary>
        private async void ValueUpdatedWriteDFU(object sender, CharacteristicUpdatedEventArgs args)
        {
            try
            {
                LogService.Instance.LogWrite("ValueUpdatedWriteDFU DFU result: " + epoService.Value?.ToHexString());
                if (epoService.Value == null || epoService.Value.Length == 0 || epoService.Value[0] != 0xaa)
                {
                    epoService.ValueUpdated -= ValueUpdatedWriteDFU;
                    if (statusCallback == null)
                        return;
                    statusCallback.Invoke(FOTA_STATUS.FOTA_ERROR, "Update failed! Error:" + epoService.Value?.ToHexString());
                    return;
                }

                LogService.Instance.LogWrite("ValueUpdatedWriteDFU StartFirmwareUpdateSMW2, DFU update header command...");
                // The image must hold at least 16 bytes. Bytes 8–11 are logged as the size and
                // bytes 12–15 as the CRC; a shorter image throws and is reported as FOTA_ERROR by
                // the catch.
                var d = new byte[] { data[8], data[9], data[10], data[11] };
                LogService.Instance.LogWrite("ValueUpdatedWriteDFU Size: "+d.ToHexString());
                var crc = new byte[] { data[12], data[13], data[14], data[15] };
                LogService.Instance.LogWrite("ValueUpdatedWriteDFU CRC: " + crc.ToHexString());
                // The check byte is 0x9b XORed with the eight size and CRC bytes and the trailing
                // 0x00. Example: size 01 02 03 04 and CRC 00 00 00 00 give 0x9b ^ 0x04 = 0x9f, and
                // only the low byte is sent.
                int xor = 0x9b ^ d[0] ^ d[1] ^ d[2] ^ d[3] ^ crc[0] ^ crc[1] ^ crc[2] ^ crc[3] ^ 0x00;
                LogService.Instance.LogWrite("ValueUpdatedWriteDFU XOR: " + ((byte)xor).ToString("X2"));
                byte[] command = new byte[] { 0x44, 0xDF, 0x00, 0x00, d[0], d[1], d[2], d[3], crc[0], crc[1], crc[2], crc[3], 0x00, (byte)xor };
                LogService.Instance.LogWrite("ValueUpdatedWriteDFU Header command: " + command.ToHexString());

                // The handler swap happens before the write, so the reply to the header goes to
                // ValueUpdatedWriteHeader and not back into this step.
                epoService.ValueUpdated -= ValueUpdatedWriteDFU;
                epoService.ValueUpdated += ValueUpdatedWriteHeader;
                await Task.Delay(100);
                await epoService.WriteAsync(command);
                LogService.Instance.LogWrite("ValueUpdatedWriteDFU Header command written. Waiting for notification to write data...");
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite("Update failed! Error:" + ex.ToString());
                if (statusCallback == null)
                    return;
                statusCallback.Invoke(FOTA_STATUS.FOTA_ERROR, "Update failed!");
            }
        }
        /// <summary>
        /// Third step: detaches itself, so any later notification is not treated as a header reply,
        /// and checks for the same 0xaa first byte. On success it waits 100 ms and hands the data
        /// transfer to SendValueUpdateBlock on the shared Instance.
        /// </summary>
        private async void ValueUpdatedWriteHeader(object sender, CharacteristicUpdatedEventArgs args)
        {
            try
            {
                epoService.ValueUpdated -= ValueUpdatedWriteHeader;
                LogService.Instance.LogWrite("ValueUpdatedWriteHeader Result: " + epoService.Value?.ToHexString());
                // On a rejected header, FOTA_ERROR goes to the status callback if one is set, and
                // the raw reply is logged either way.
                if (epoService.Value == null || epoService.Value.Length == 0 || epoService.Value[0] != 0xaa)
                {
                    if (statusCallback != null)
                        statusCallback.Invoke(FOTA_STATUS.FOTA_ERROR, "Update failed! Error:" + epoService.Value?.ToHexString());
                    LogService.Instance.LogWrite("Update failed! Error:" + epoService.Value?.ToHexString());
                    return;
                }

                LogService.Instance.LogWrite("ValueUpdatedWriteHeader Writing values...");
                await Task.Delay(100);
                await Instance.SendValueUpdateBlock();
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite("Update failed! Error:" + ex.ToString());
                if (statusCallback == null)
                    return;
                statusCallback.Invoke(FOTA_STATUS.FOTA_ERROR, "Update failed!");
            }
        }

    }
}
