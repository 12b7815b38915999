/*
 * Manages one Bluetooth LE connection to a paired device through Plugin.BLE, and also offers
 * helpers that cut byte slices out of a firmware file and sort version strings into hardware
 * variants. A single process-wide instance holds the connected device, its service and
 * characteristic handles, the adapter event subscriptions and the caller callbacks in fields that
 * every method shares. A normal connect calls Disconnect first and continues only inside its
 * completion callback on the main thread. There it tries a direct connect by the stored device id
 * with retries and, if that fails, falls back to a timed scan whose timeout reports NotConnected.
 * A successful connect hands off to ScanForServices, and each read of DeviceConnected starts or
 * stops the keep-alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System.Threading;
using Plugin.BLE.Abstractions;
using Enums = Plugin.BLE.Abstractions;
using ValneRio.Core.NetStandard.Services;
using System.IO;
using System.Security.Cryptography;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// Every caller gets the one instance held by NestedSingleton, and with it all the
        /// connection state in the fields below.
        /// </summary>
        public static BLEService Instance
        {
            get
            {
                return NestedSingleton.singleton;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the service.
        /// </summary>
        private BLEService()
        {
        }

        /// <summary>
        /// Assigned only after a direct connect succeeds and set back to null by Disconnect;
        /// HasDevice, DeviceConnected and the already-connected shortcuts all read it.
        /// </summary>
        private IDevice rensavelDevice;
        private IService rensavelService;
        private IService batteryService;
        private IService dogpService;
        private IService immediateService;
        private IService spotaService;

        private ICharacteristic indicatorAdjust;
        private ICharacteristic timeSet;

        ICharacteristic dataSync;
        ICharacteristic rtc;

        ICharacteristic realtimeSensorData;
        ICharacteristic sportMode;
        ICharacteristic activityMode;
        ICharacteristic batteryReader;
        ICharacteristic systemInformationService;

        ICharacteristic alarm;
        ICharacteristic dogpWrite;
        ICharacteristic dogpRead;
        ICharacteristic immediateAlert;
        ICharacteristic epoService;

        ICharacteristic spotaMemDev;
        ICharacteristic spotaGPIOMap;
        ICharacteristic spotaMemInfo;
        ICharacteristic spotaPatchLen;
        ICharacteristic spotaPatchData;
        ICharacteristic spotaServStatus;
        ICharacteristic suotaVersion;
        ICharacteristic suotaPatchDataCharSize;
        ICharacteristic suotaMtu;
        ICharacteristic suotaL2cap;

        IDescriptor spotaClientConfigDescriptor;

        /// <summary>
        /// Both are read once when the singleton is built. The scan and connect methods below
        /// reassign adapter from CrossBluetoothLE.Current.Adapter, while the quick connect path
        /// uses whatever it currently holds.
        /// </summary>
        IBluetoothLE ble = CrossBluetoothLE.Current;
        IAdapter adapter = CrossBluetoothLE.Current.Adapter;
        /// <summary>
        /// Passed to ScanForServices after every successful direct connect in this file.
        /// </summary>
        private Action actionWhenServiceDiscovered;
        /// <summary>
        /// Stored by StartScanningForDevices and cleared by StopScanningForDevices.
        /// </summary>
        private Action<String, Guid, int> deviceFoundCallback;

        /// <summary>
        /// Starts at the time the singleton is constructed; CanUseCachedDevice measures how old it
        /// is.
        /// </summary>
        DateTime deviceLastUsedDateTime = DateTime.Now;

        IDictionary<String, Object> stepsLog;

        public Action DeviceConnectedAction;
        public Action DeviceDisconnectedAction;
        public Action DeviceSetAction;
        public Action DeviceConnectionLostAction;
        public bool AppStarted = false;
        public bool ReloadBattery;
        public bool FWUpdate = false;
        
        Deserializer deserializer = new Deserializer();

        /// <summary>
        /// initBtNotify records the caller's request from ConnectDevice, and ScanForDevice always
        /// sets it false. initBtNotified is cleared at the start of each connect and in Disconnect,
        /// which calls CloseBtNotify only when it is true or the caller forces it.
        /// </summary>
        bool initBtNotify;
        bool initBtNotified;
        public Action PreInitBtNotifyAction;

        bool lastBlock;
        bool preparedForLastBlock;
        bool lastBlockSent;
        bool endSignalSent;
        bool rebootSignalSent;
        bool finished;
        bool hasError;
        int blockCounter;
        int gpioMapPrereq;
        SuotaFile suotaFile;
        /// <summary>
        /// Shared by ConnectDevice, ScanForDevice and Adapter_ScanTimeoutElapsed. Each call
        /// replaces it, so a pending scan timeout reports to the most recent caller.
        /// </summary>
        private Action<ConnectResult> connectCallback;

        byte[] data;
        private Action<float> progressCallback;
        private Action<DeviceBase.FOTA_STATUS, string> statusCallback;
        bool suotaSetMemDevSet;
        bool canSendNextBlock;
        bool isSending;
        bool commandInProgress;
        bool keepAlive;

        int mtu = 243;
        int patchDataSize = 240;
        int fileChunkSize = 240;
        int chunkCounter = -1;
        int position = 16;
        DateTime lastReadDateTimeRecord = DateTime.MinValue;

        /// <summary>
        /// Returns null for inputs of 65555 bytes or fewer. Otherwise it reads a 32-bit length at
        /// offset 65552, in machine byte order via BitConverter, and copies that many bytes
        /// starting at offset 65568. Example: a stored length of 1000 yields bytes 65568 through
        /// 66567. Array.Copy throws if that range runs past the end of fileData.
        /// </summary>
        public byte[] GetApolloSlice(byte[] fileData)
        {
            if (fileData.Length <= 65555)
            {
                return null;
            }

            int sliceLength = BitConverter.ToInt32(fileData, 65552);
            byte[] slice = new byte[sliceLength];
            Array.Copy(fileData, 65568, slice, 0, sliceLength);
            return slice;
        }

        /// <summary>
        /// Uses the same minimum-size check as GetApolloSlice, but the length sits at offset 0 and
        /// the data starts at offset 16. Example: a stored length of 5000 yields bytes 16 through
        /// 5015 of the file.
        /// </summary>
        public byte[] GetSuotaSlice(byte[] fileData)
        {
            if (fileData.Length <= 65555)
            {
                return null;
            }

            int sliceLength = BitConverter.ToInt32(fileData, 0);
            byte[] slice = new byte[sliceLength];
            Array.Copy(fileData, 16, slice, 0, sliceLength);
            return slice;
        }

        /// <summary>
        /// Returns the MD5 digest of the whole input, which is always 16 bytes; the hash object is
        /// disposed after each call.
        /// </summary>
        public byte[] CalculateChecksum(byte[] fileData)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(fileData);
            }
        }

        /// <summary>
        /// Throws when the sanitized string is not a valid Version, for example a single component
        /// such as "7" or a non-numeric part.
        /// </summary>
        public Version ParseVersionString(string version)
        {
            return Version.Parse(SanitizeVersionNumber(version));
        }

        /// <summary>
        /// Treats a two-part string as hexadecimal major.minor and rewrites both parts in decimal.
        /// Example: "0A.64" becomes "10.100".
        /// </summary>
        public string SanitizeVersionNumber(string version)
        {
            string[] parts = version.Split('.');
            // Any other part count passes through unchanged, so "1.2.3" reaches Version.Parse as
            // plain decimal.
            if (parts.Length != 2)
            {
                return version;
            }

            // Base-16 conversion throws FormatException on non-hex characters such as "1G".
            parts[0] = Convert.ToInt32(parts[0], 16).ToString();
            parts[1] = Convert.ToInt32(parts[1], 16).ToString();
            return string.Join(".", parts);
        }

        /// <summary>
        /// Letter prefixes are checked before any parsing, case-insensitively, so "a12" is HW_2A
        /// whatever follows. Every other string goes through ParseVersionString, so it must be
        /// hexadecimal major.minor or a valid decimal Version.
        /// </summary>
        public HardwareVersion GetHardwareVersion(string v)
        {
            string upper = v.ToUpper();
            if (upper.StartsWith("A"))
            {
                return HardwareVersion.HW_2A;
            }
            if (upper.StartsWith("B"))
            {
                return HardwareVersion.HW_2B;
            }
            if (upper.StartsWith("C"))
            {
                return HardwareVersion.HW_2C;
            }

            Version version = ParseVersionString(v);
            // Example: "7D1.05" parses to 2001.5, and a major above 2000 gives HW_2B.
            if (version.Major > 2000)
            {
                return HardwareVersion.HW_2B;
            }
            // Example: "1.63" parses to 1.99, whose minor is below 100, giving HW_1_3; "1.64"
            // parses to 1.100, giving HW_1_5.
            return version.Minor < 100 ? HardwareVersion.HW_1_3 : HardwareVersion.HW_1_5;
        }

        public bool HasDevice
        {
            get
            {
                return rensavelDevice != null;
            }
        }

        /// <summary>
        /// True as soon as a device id is stored, whether or not a connection exists right now.
        /// </summary>
        public bool DevicePaired
        {
            get
            {
                return !string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceId);
            }
        }

        /// <summary>
        /// Allows at most 290 seconds, which is five minutes minus ten, since
        /// deviceLastUsedDateTime. Example: 4 min 50 s returns true and 4 min 51 s returns false.
        /// </summary>
        public bool CanUseCachedDevice
        {
            get
            {
                TimeSpan timeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks - deviceLastUsedDateTime.Ticks);
                if (timeSpan.TotalSeconds <= (60 * 5) - 10)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reading this property has a side effect. Each read starts the keep-alive when the device
        /// reports Connected and stops it in every other case.
        /// </summary>
        public bool DeviceConnected
        {
            get
            {
                if (!HasDevice)
                {
                    StopKeepWatchAlive();
                    return false;
                }
                // The link alone is not enough: a device whose rensavelService is still null reads
                // as disconnected even when its link is up.
                if (rensavelService == null)
                {
                    StopKeepWatchAlive();
                    return false;
                }
                if (rensavelDevice == null)
                {
                    StopKeepWatchAlive();
                    return false;
                }
                if (rensavelDevice.State == Enums.DeviceState.Connected)
                {
                    StartKeepWatchAlive();
                    return true;
                }

                StopKeepWatchAlive();
                return false;
            }
        }

        /// <summary>
        /// Releases the device, resets the handle fields and then invokes disconnected. With no
        /// IDeviceService registered, the reset happens at once on the calling thread. Otherwise
        /// all the work, including the callback, runs later on the main thread, so callers must
        /// continue inside the callback rather than after this method returns.
        /// </summary>
        public void Disconnect(Action disconnected = null, bool forceBtNotify = false)
        {
            LogService.Instance.LogWrite("***** BLEService.Disconnect");
            StopKeepWatchAlive();

            // Unhooked before the asynchronous disconnect below, so Adapter_DeviceDisconnected is
            // not invoked for the disconnect started here.
            if (adapter != null)
            {
                adapter.DeviceDisconnected -= this.Adapter_DeviceDisconnected;
            }

            IDeviceService deviceService = DependencyContainer.Get<IDeviceService>();
            if (deviceService == null)
            {
                // Without a dispatcher only the fields are reset: the device is not disconnected,
                // scanning is not stopped and CloseBtNotify is not called.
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

                this.commandInProgress = false;
                disconnected?.Invoke();
            }
            else
            {
                // The dispatched lambda is async, so BeginInvokeOnMainThread returns before the
                // awaits inside it finish.
                deviceService.BeginInvokeOnMainThread(async () =>
                {
                    if (adapter != null)
                    {
                        adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
                        adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
                        adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;

                        try
                        {
                            // A failure to stop scanning is ignored so that the teardown still
                            // reaches the device disconnect.
                            await adapter.StopScanningForDevicesAsync();
                        }
                        catch { }

                    }

                    if (rensavelDevice != null)
                    {
                        try
                        {
                            // Detaches the status listener from the old characteristic; any
                            // exception is swallowed so the disconnect still proceeds.
                            if (spotaServStatus != null)
                            {
                                spotaServStatus.ValueUpdated -= this.SpotaServStatus_ValueUpdated;
                            }
                        }
                        catch (Exception) { }

                        try
                        {
                            // initBtNotified is cleared after the close, so a later Disconnect
                            // does not close again unless forced.
                            if (initBtNotified || forceBtNotify)
                            {
                                rensavelDevice.CloseBtNotify();
                            }
                            initBtNotified = false;
                            // An exception here or in Dispose is only logged, and the fields below
                            // are reset anyway.
                            await CrossBluetoothLE.Current.Adapter.DisconnectDeviceAsync(rensavelDevice);

                            rensavelDevice.Dispose();
                        }
                        catch (Exception ex)
                        {
                            LogService.Instance.LogWrite(ex.ToString());
                        }
                    }


                    // The reset runs whether there was a device or not, and even when the
                    // disconnect threw.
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
                    this.commandInProgress = false;
                    // The callback runs last, after the fields are null, so a connect started
                    // inside it begins from empty state.
                    disconnected?.Invoke();
                });
            }
        }

        /// <summary>
        /// Starts open-ended discovery. When Bluetooth is unavailable or off, it only shows a toast
        /// and returns, leaving deviceFoundCallback unchanged. Otherwise it stores the callback and
        /// restarts scanning with only the simple discovery handler attached.
        /// </summary>
        public async Task StartScanningForDevices(Action<String, Guid, int> deviceFound)
        {
            if (!CrossBluetoothLE.Current.IsAvailable || !CrossBluetoothLE.Current.IsOn)
            {
                IDeviceService deviceService = DependencyContainer.Get<IDeviceService>();
                deviceService.BeginInvokeOnMainThread(() =>
                {
                    DependencyContainer.Get<IToastMessage>().ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_is_disabled"), ToastMessageViewStyle.Warning);
                });

                return;
            }

            deviceFoundCallback = deviceFound;

            adapter = CrossBluetoothLE.Current.Adapter;
            // Removing all three handlers before adding one leaves exactly one subscription, even
            // if a connect scan left the known-device handler attached.
            adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
            adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
            adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;
            // A connect's scan-timeout handler would otherwise answer this scan's timeout.
            adapter.ScanTimeoutElapsed -= Adapter_ScanTimeoutElapsed;
            // Stopping first ends any scan still running, such as a connect's fallback scan.
            await adapter.StopScanningForDevicesAsync();

            adapter.DeviceDiscovered += this.HandleDeviceDiscoveredSimple;
            await adapter.StartScanningForDevicesAsync();
        }
        /// <summary>
        /// Clears the callback and detaches all three discovery handlers before stopping, so no
        /// discovery handler from this class stays on the adapter.
        /// </summary>
        public async Task StopScanningForDevices()
        {
            deviceFoundCallback = null;
            adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
            adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
            adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;
            await adapter.StopScanningForDevicesAsync();
        }

        /// <summary>
        /// Shared by ConnectDevice and ScanForDevice; it counts calls made while Bluetooth is
        /// unavailable or off.
        /// </summary>
        int scanRetry = 0;

        /// <summary>
        /// Connects to the stored device. With quickConnect false, it checks Bluetooth, disconnects
        /// any current device and then, inside the disconnect callback, tries a direct connect with
        /// retries followed by a name-based scan. With quickConnect true, it skips both the check
        /// and the disconnect and makes a single direct attempt. Success continues in
        /// ScanForServices, and failures reach connectCallback as NotConnected.
        /// </summary>
        public void ConnectDevice(bool initBtNotify, Action<ConnectResult> connectCallback = null, bool quickConnect = false, bool wopDataSync = false)
        {
            this.initBtNotify = initBtNotify;
            this.initBtNotified = false;
            this.connectCallback = connectCallback;

            IToastMessage ts = DependencyContainer.Get<IToastMessage>();

            try
            {

                if (!quickConnect)
                {
                    if (!CrossBluetoothLE.Current.IsAvailable || !CrossBluetoothLE.Current.IsOn)
                    {
                        // While scanRetry is below 3, the call only warns and returns without a
                        // callback. After three such calls, each further call also reports
                        // NotConnected. Example: the fourth call made with Bluetooth off is the
                        // first one to invoke connectCallback.
                        if (this.scanRetry < 3)
                        {
                            this.scanRetry++;

                            DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                            {
                                ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_is_disabled"), ToastMessageViewStyle.Warning);
                            });
                            return;
                        }

                        DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                        {
                            ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_is_disabled"), ToastMessageViewStyle.Warning);
                        });
                        connectCallback?.Invoke(ConnectResult.NotConnected);
                        return;
                    }
                }

                // An empty id leaves deviceGuid as Guid.Empty. A malformed id makes Guid.Parse
                // throw, which the outer catch turns into NotConnected.
                string deviceId = SecureDataStorageService.Instance.DeviceId;
                Guid deviceGuid = Guid.Empty;
                if (!string.IsNullOrEmpty(deviceId))
                {
                    deviceGuid = Guid.Parse(deviceId);
                }

                // Already linked to the stored id: the method reports Connected at once and skips
                // service discovery, keeping the existing handles.
                if (rensavelDevice != null && rensavelDevice.State == Enums.DeviceState.Connected && rensavelDevice.Id == deviceGuid)
                {
                    StartKeepWatchAlive();
                    connectCallback?.Invoke(ConnectResult.Connected);
                    return;
                }

                if (!quickConnect)
                {
                    // The connect runs only inside the disconnect callback, so the old device and
                    // its fields are released before a new device is assigned.
                    Disconnect(() =>
                    {
                        DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                adapter = CrossBluetoothLE.Current.Adapter;
                                this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
                                this.adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
                                this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;

                                ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_connecting"), ToastMessageViewStyle.Info);
                                await adapter.StopScanningForDevicesAsync();
                                await Task.Delay(250);

                                if (!string.IsNullOrEmpty(deviceId))
                                {
                                    int retry = 0;
                                    IDevice device = null;
                                    // Makes up to three attempts. The first is cancelled after 9.5
                                    // s and the next two after 15.5 s each, so a device that never
                                    // answers costs about 40.5 s before the loop ends with device
                                    // still null. The using declaration disposes each token source
                                    // at the end of its iteration.
                                    while (true)
                                    {
                                        deviceGuid = Guid.Parse(deviceId);
                                        device = null;
                                        using var connectToKnownDeviceTokenSource = new CancellationTokenSource();
                                        connectToKnownDeviceTokenSource.CancelAfter((retry < 1) ? 9500 : 15500);
                                        try
                                        {
                                            // Both ConnectParameters flags are off, so autoConnect
                                            // and forceBleTransport are not requested.
                                            device = await adapter.ConnectToKnownDeviceAsync(deviceGuid, new ConnectParameters(false, false), connectToKnownDeviceTokenSource.Token);
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            LogService.Instance.LogWrite(ex.ToString());
                                            if (retry < 2)
                                            {
                                                retry++;
                                                continue;
                                            }
                                            break;
                                        }
                                    }

                                    if (device != null)
                                    {
                                        rensavelDevice = device;
                                        ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_connected_directly"), ToastMessageViewStyle.Info);

                                        // Success is reported through the service discovery step,
                                        // not through connectCallback here. Returning skips the
                                        // fallback name scan, as in ScanForDevice.
                                        await ScanForServices(actionWhenServiceDiscovered);
                                        return;
                                    }
                                }
                                else
                                {
                                    // Without a stored id the caller gets NotConnected, yet the
                                    // code below still starts the name scan if a device name is
                                    // stored.
                                    ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_no_paired_device"), ToastMessageViewStyle.Warning);
                                    connectCallback?.Invoke(ConnectResult.NotConnected);
                                }

                            }
                            catch (Exception ex)
                            {
                                LogService.Instance.LogWrite(ex.ToString());
                            }

                            // Also reached when no id was stored, or when an exception was logged
                            // above, including one thrown from ScanForServices.
                            this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
                            this.adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
                            this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;

                            // This fallback scan runs when the direct connect failed. Its
                            // 10-second timeout reports NotConnected through
                            // Adapter_ScanTimeoutElapsed.
                            if (!string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceName))
                            {
                                // Removing before adding keeps a single timeout subscription
                                // across repeated connects.
                                this.adapter.ScanTimeoutElapsed -= Adapter_ScanTimeoutElapsed;
                                this.adapter.ScanTimeoutElapsed += Adapter_ScanTimeoutElapsed;

                                this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
                                this.adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
                                this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;
                                this.adapter.DeviceDiscovered += this.HandleDeviceDiscoveredKnown;
                                // ScanTimeout is in milliseconds and stays set on the shared
                                // adapter, so later scans started through StartScanningForDevices
                                // also stop after 10 s.
                                this.adapter.ScanTimeout = 10 * 1000;
                                await adapter.StartScanningForDevicesAsync();
                            }
                        });
                    }, false);
                }
                else
                {
                    // The quick path skips the availability check and Disconnect, and connects
                    // with the adapter field as it was last assigned.
                    DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
                    {
                        IDevice device = null;
                        // This path has no timeout or retry. A failed connect is reported here,
                        // since it happens inside the dispatched lambda, which the outer catch
                        // does not see.
                        try
                        {
                            device = await adapter.ConnectToKnownDeviceAsync(deviceGuid, new ConnectParameters(false, false));
                        }
                        catch (Exception ex)
                        {
                            LogService.Instance.LogWrite(ex.ToString());
                            connectCallback?.Invoke(ConnectResult.NotConnected);
                            return;
                        }
                        if (device != null)
                        {
                            rensavelDevice = device;
                            // Only the quick path clears the TxRx log before service discovery.
                            TxRxService.Instance.ClearTxRxLog();
                            ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_connected_directly"), ToastMessageViewStyle.Info);
                            await ScanForServices(actionWhenServiceDiscovered);
                        }

                    });
                }

            }
            catch (Exception ex)
            {
                // Catches only what is thrown synchronously, such as a malformed stored id;
                // failures inside the dispatched lambdas are logged there instead.
                LogService.Instance.LogWrite(ex.ToString());
                connectCallback?.Invoke(ConnectResult.NotConnected);
            }
        }

        /// <summary>
        /// Fires for any scan timeout on the adapter while it is subscribed, and reports
        /// NotConnected to whichever connectCallback was stored last.
        /// </summary>
        private void Adapter_ScanTimeoutElapsed(object sender, System.EventArgs e)
        {
            connectCallback?.Invoke(ConnectResult.NotConnected);
        }

        /// <summary>
        /// Follows the same flow as ConnectDevice with quickConnect false, logs each step and never
        /// requests BtNotify. The difference is when Bluetooth is off: instead of returning, it
        /// schedules itself again after 250 ms until the shared scanRetry limit is reached, and
        /// only then reports NotConnected.
        /// </summary>
        public void ScanForDevice(Action<ConnectResult> connectCallback = null)
        {
            LogService.Instance.LogWrite($"ScanForDevice");
            this.initBtNotify = false;
            this.connectCallback = connectCallback;
            IToastMessage ts = DependencyContainer.Get<IToastMessage>();

            try
            {
                if (!CrossBluetoothLE.Current.IsAvailable || !CrossBluetoothLE.Current.IsOn)
                {
                    LogService.Instance.LogWrite($"ScanForDevice.BLE not available");

                    if (this.scanRetry < 3)
                    {
                        this.scanRetry++;

                        // Each retry goes through the main-thread dispatcher, so it starts as a
                        // fresh call rather than nesting inside the last one. Example: starting
                        // from scanRetry 0 with Bluetooth staying off, calls one to three each
                        // reschedule, and the fourth shows the toast and reports NotConnected.
                        DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
                        {
                            await Task.Delay(250);
                            this.ScanForDevice(connectCallback);
                        });
                        return;
                    }

                    DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(() =>
                    {
                        ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_is_disabled"), ToastMessageViewStyle.Warning);
                    });
                    LogService.Instance.LogWrite($"ScanForDevice.not connected");
                    connectCallback?.Invoke(ConnectResult.NotConnected);
                    return;
                }

                string deviceId = SecureDataStorageService.Instance.DeviceId;
                Guid deviceGuid = Guid.Empty;
                if (!string.IsNullOrEmpty(deviceId))
                {
                    deviceGuid = Guid.Parse(deviceId);
                }

                // Same already-connected shortcut as in ConnectDevice, keeping the existing
                // handles.
                if (rensavelDevice != null && rensavelDevice.State == Enums.DeviceState.Connected && rensavelDevice.Id == deviceGuid)
                {
                    LogService.Instance.LogWrite($"ScanForDevice.Already connected");
                    StartKeepWatchAlive();
                    connectCallback?.Invoke(ConnectResult.Connected);
                    return;
                }

                LogService.Instance.LogWrite($"ScanForDevice.Disconnect");
                Disconnect(() =>
                {
                    LogService.Instance.LogWrite($"ScanForDevice.Disconnect done");
                    DependencyContainer.Get<IDeviceService>().BeginInvokeOnMainThread(async () =>
                             {
                                 try
                                 {
                                     adapter = CrossBluetoothLE.Current.Adapter;
                                     adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
                                     adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
                                     adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;

                                     await adapter.StopScanningForDevicesAsync();
                                     await Task.Delay(250);

                                     if (!string.IsNullOrEmpty(deviceId))
                                     {
                                         int retry = 0;
                                         IDevice device = null;
                                         // Same three-attempt loop as in ConnectDevice: 9.5 s for
                                         // the first attempt, then 15.5 s for each of the other
                                         // two.
                                         while (true)
                                         {
                                             deviceGuid = Guid.Parse(deviceId);
                                             device = null;
                                             using var connectToKnownDeviceTokenSource = new CancellationTokenSource();
                                             connectToKnownDeviceTokenSource.CancelAfter((retry < 1) ? 9500 : 15500);
                                             try
                                             {
                                                 LogService.Instance.LogWrite($"ScanForDevice.Connect to known device");
                                                 device = await adapter.ConnectToKnownDeviceAsync(deviceGuid, new ConnectParameters(false, false), connectToKnownDeviceTokenSource.Token);
                                                 break;
                                             }
                                             catch (Exception ex)
                                             {
                                                 LogService.Instance.LogWrite(ex.ToString());
                                                 if (retry < 2)
                                                 {
                                                     retry++;
                                                     continue;
                                                 }
                                                 break;
                                             }
                                         }

                                         if (device != null)
                                         {
                                             LogService.Instance.LogWrite($"ScanForDevice.Device connected");
                                             rensavelDevice = device;
                                             ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_connected_directly"), ToastMessageViewStyle.Info);

                                             LogService.Instance.LogWrite($"ScanForDevice.Scan services");
                                             await ScanForServices(actionWhenServiceDiscovered);
                                             // Returning here skips the fallback name scan.
                                             return;
                                         }
                                     }
                                     else
                                     {
                                         // As in ConnectDevice, NotConnected is reported here, but
                                         // the name scan below can still start.
                                         LogService.Instance.LogWrite($"ScanForDevice.Not connected");
                                         ts.ShortToast(LocalizationService.Instance.GetLocalizedString("ble_service_no_paired_device"), ToastMessageViewStyle.Warning);
                                         connectCallback?.Invoke(ConnectResult.NotConnected);
                                     }

                                 }
                                 catch (Exception ex)
                                 {
                                     LogService.Instance.LogWrite(ex.ToString());
                                 }


                                 this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
                                 this.adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
                                 this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;

                                 // Fallback scan using the known-device handler and a 10 s
                                 // timeout; when it elapses, NotConnected is reported through
                                 // Adapter_ScanTimeoutElapsed.
                                 if (!string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceName))
                                 {
                                     this.adapter.ScanTimeoutElapsed -= Adapter_ScanTimeoutElapsed;
                                     this.adapter.ScanTimeoutElapsed += Adapter_ScanTimeoutElapsed;

                                     this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredSimple;
                                     this.adapter.DeviceDiscovered -= this.HandleDeviceDiscovered;
                                     this.adapter.DeviceDiscovered -= this.HandleDeviceDiscoveredKnown;
                                     this.adapter.DeviceDiscovered += this.HandleDeviceDiscoveredKnown;
                                     this.adapter.ScanTimeout = 10 * 1000;
                                     LogService.Instance.LogWrite($"ScanForDevice.Scan services");
                                     await adapter.StartScanningForDevicesAsync();
                                 }

                             });
                }, false);

            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite(ex.ToString());
                connectCallback?.Invoke(ConnectResult.NotConnected);
            }
        }
    }
}
