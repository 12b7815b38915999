/*
 * Sends alarm, clock and notification-pattern commands to a connected device by writing small byte
 * arrays to BLE characteristics, and runs a periodic keep-alive loop. The alarm and notification
 * methods share a guard: device present and connected, service and alarm characteristic present,
 * and CanUseCachedDevice true. If the guard fails they return silently without calling finished.
 * Otherwise they stamp deviceLastUsedDateTime, set commandInProgress, write three bytes, then
 * clear the flag and call finished whether the write succeeded or threw. SendKeepAlive reads that
 * same timestamp to decide when to ping the device.
 */
using System;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions;
using Plugin.BLE;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Services
{
    public partial class BLEService
    {
        /// <summary>
        /// These UUID fields are static but not readonly, so any code can reassign them at runtime.
        /// </summary>
        public static Guid SPOTA_SERVICE_UUID = Guid.Parse("0000fef5-0000-1000-8000-00805f9b34fb");
        public static Guid SPOTA_MEM_DEV_UUID = Guid.Parse("8082caa8-41a6-4021-91c6-56f9b954cc34");
        public static Guid SPOTA_GPIO_MAP_UUID = Guid.Parse("724249f0-5eC3-4b5f-8804-42345af08651");
        public static Guid SPOTA_MEM_INFO_UUID = Guid.Parse("6c53db25-47a1-45fe-a022-7c92fb334fd4");
        public static Guid SPOTA_PATCH_LEN_UUID = Guid.Parse("9d84b9a3-000c-49d8-9183-855b673fda31");
        public static Guid SPOTA_PATCH_DATA_UUID = Guid.Parse("457871e8-d516-4ca1-9116-57d0b17b9cb2");
        public static Guid SPOTA_SERV_STATUS_UUID = Guid.Parse("5f78df94-798c-46f5-990a-b3eb6a065c88");
        /// <summary>
        /// 0x2902 is the standard Bluetooth Client Characteristic Configuration Descriptor, shown
        /// here in the full 128-bit base UUID form.
        /// </summary>
        public static Guid CLIENT_CONFIG_DESCRIPTOR = Guid.Parse("00002902-0000-1000-8000-00805f9b34fb");

        public static Guid SUOTA_VERSION_UUID = Guid.Parse("64B4E8B5-0DE5-401B-A21D-ACC8DB3B913A");
        public static Guid SUOTA_PATCH_DATA_CHAR_SIZE_UUID = Guid.Parse("42C3DFDD-77BE-4D9C-8454-8F875267FB3B");
        public static Guid SUOTA_MTU_UUID = Guid.Parse("B7DE1EEA-823D-43BB-A3AF-C4903DFCE23C");
        public static Guid SUOTA_L2CAP_PSM_UUID = Guid.Parse("61C8849C-F639-4765-946E-5C3419BEBB2A");

        // DEVICE INFO SERVICE UUIDS
        public static Guid ORG_BLUETOOTH_SERVICE_DEVICE_INFORMATION = Guid.Parse("0000180a-0000-1000-8000-00805f9b34fb");
        /// <summary>
        /// The standard Device Information characteristics use 16-bit IDs (0x2A23 to 0x2A50)
        /// expanded with the Bluetooth base UUID.
        /// </summary>
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_MANUFACTURER_NAME_STRING = Guid.Parse("00002A29-0000-1000-8000-00805f9b34fb");
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_MODEL_NUMBER_STRING = Guid.Parse("00002A24-0000-1000-8000-00805f9b34fb");
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_SERIAL_NUMBER_STRING = Guid.Parse("00002A25-0000-1000-8000-00805f9b34fb");
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_HARDWARE_REVISION_STRING = Guid.Parse("00002A27-0000-1000-8000-00805f9b34fb");
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_FIRMWARE_REVISION_STRING = Guid.Parse("00002A26-0000-1000-8000-00805f9b34fb");
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_SOFTWARE_REVISION_STRING = Guid.Parse("00002A28-0000-1000-8000-00805f9b34fb");
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_SYSTEM_ID = Guid.Parse("00002A23-0000-1000-8000-00805f9b34fb");
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_IEEE_11073 = Guid.Parse("00002A2A-0000-1000-8000-00805f9b34fb");
        public static Guid ORG_BLUETOOTH_CHARACTERISTIC_PNP_ID = Guid.Parse("00002A50-0000-1000-8000-00805f9b34fb");

        /// <summary>
        /// A nested holder class, so the BLEService instance is built only when the holder is first
        /// touched, not when BLEService itself is first used.
        /// </summary>
        private class NestedSingleton
        {
            /// <summary>
            /// The empty static constructor keeps the runtime from marking the type
            /// beforefieldinit, which makes the field initialization lazy.
            /// </summary>
            static NestedSingleton()
            {
            }

            /// <summary>
            /// The CLR runs type initialization once and thread-safely, so every caller shares this
            /// one instance.
            /// </summary>
            internal static readonly BLEService singleton = new BLEService();
        }

        /// <summary>
        /// hours and minutes are not range-checked, and the method gives no result or error to the
        /// caller beyond the finished callback.
        /// </summary>
        public async Task SetAlarm(int hours, int minutes, Action<string> logCallback, Action finished = null)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected &&
                rensavelService != null && alarm != null && CanUseCachedDevice)
            {
                deviceLastUsedDateTime = DateTime.Now;
                commandInProgress = true;
                try
                {
                    // Formatting as hex and parsing back as hex gives the original int again (13
                    // -> "D" -> 13), so each payload byte is just the value cast to byte. Values
                    // above 255 are truncated, e.g. 300 -> 0x12C -> byte 0x2C (44).
                    string h = hours.ToString("X");
                    string m = minutes.ToString("X");

                    // A null logCallback is skipped, so the alarm is still sent.
                    logCallback?.Invoke($"[RENSAVEL] Setting alarm: {hours}:{minutes}");

                    // Payload layout is command byte 0x01, then hour, then minute; 7:30 becomes {
                    // 0x01, 0x07, 0x1E }.
                    byte[] set = { 0x01, (byte)Int32.Parse(h, System.Globalization.NumberStyles.HexNumber), 
                        (byte)Int32.Parse(m, System.Globalization.NumberStyles.HexNumber) };
                    // Any write exception lands in the catch below, which swallows it, so callers
                    // cannot tell success from failure.
                    await alarm.WriteAsync(set);

                    commandInProgress = false;
                    finished?.Invoke();
                }
                catch (Exception)
                {
                    commandInProgress = false;
                    finished?.Invoke();
                }
            }
        }

        public async Task SetAlarmOff(Action<string> logCallback, Action finished = null)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected &&
                rensavelService != null && alarm != null && CanUseCachedDevice)
            {
                deviceLastUsedDateTime = DateTime.Now;
                commandInProgress = true;
                try
                {
                    // An all-zero payload, with command byte 0x00, is what this method writes to
                    // the alarm characteristic to switch the alarm off.
                    byte[] set = { 0x00, 0x00, 0x00 };
                    await alarm.WriteAsync(set);

                    // Unlike SetAlarm, a null logCallback throws here. It runs after the write, so
                    // the catch still clears the flag and calls finished.
                    logCallback.Invoke($"[RENSAVEL] Alarm off");

                    commandInProgress = false;
                    finished?.Invoke();
                }
                catch (Exception)
                {
                    commandInProgress = false;
                    finished?.Invoke();
                }
            }
        }

        /// <summary>
        /// Unlike the other commands, this has no connection guard and no callbacks; a null or
        /// disconnected timeSet simply throws and is swallowed.
        /// </summary>
        public async Task SetTimeDirect(int hours, int minutes)
        {
            try
            {
                LogService.Instance.LogWrite($"Timeset call to set time to {hours}:{minutes}");
                string h = hours.ToString("X");
                string m = minutes.ToString("X");

                // Same hex round trip as SetAlarm, but only two bytes (hour, minute) with no
                // command byte.
                byte[] set = { (byte)Int32.Parse(h, System.Globalization.NumberStyles.HexNumber), (byte)Int32.Parse(m, System.Globalization.NumberStyles.HexNumber) };
                await timeSet.WriteAsync(set);
                try
                {
                    // The read-back has its own try so a failed read is ignored without skipping
                    // the finally.
                    await timeSet.ReadAsync();
                }
                catch (Exception) { }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // This clears commandInProgress on every exit path, including the early return,
                // even though this method never sets the flag.
                commandInProgress = false;
            }
        }

        public async Task SetNotificationType1(Action<string> logCallback, Action finished = null)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected &&
                rensavelService != null && alarm != null && CanUseCachedDevice)
            {
                deviceLastUsedDateTime = DateTime.Now;
                commandInProgress = true;
                try
                {
                    // Notification commands use command byte 0x03. Going by the log text, the
                    // second byte is the long count and the third the short count. Type 1 is 3
                    // long, 3 short.
                    byte[] set = { 0x03, 0x03, 0x03 };
                    await alarm.WriteAsync(set);

                    logCallback.Invoke($"[RENSAVEL] Notification Type 1 = 3 long, 3 short");

                    commandInProgress = false;
                    finished?.Invoke();
                }
                catch (Exception)
                {
                    commandInProgress = false;
                    finished?.Invoke();
                }
            }
        }

        public async Task SetNotificationType2(Action<string> logCallback, Action finished = null)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected &&
                rensavelService != null && alarm != null && CanUseCachedDevice)
            {
                deviceLastUsedDateTime = DateTime.Now;
                commandInProgress = true;
                try
                {
                    // Type 2: one long and one short.
                    byte[] set = { 0x03, 0x01, 0x01 };
                    await alarm.WriteAsync(set);

                    logCallback.Invoke($"[RENSAVEL] Notification Type 2 = 1 long, 1 short");

                    commandInProgress = false;
                    finished?.Invoke();
                }
                catch (Exception)
                {
                    commandInProgress = false;
                    finished?.Invoke();
                }
            }
        }

        public async Task SetNotificationType3(Action<string> logCallback, Action finished = null)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected &&
                rensavelService != null && alarm != null && CanUseCachedDevice)
            {
                deviceLastUsedDateTime = DateTime.Now;
                commandInProgress = true;
                try
                {
                    // Type 3: zero long, two short.
                    byte[] set = { 0x03, 0x00, 0x02 };
                    await alarm.WriteAsync(set);

                    logCallback.Invoke($"[RENSAVEL] Notification Type 3 = 0 long, 2 short");

                    commandInProgress = false;
                    finished?.Invoke();
                }
                catch (Exception)
                {
                    commandInProgress = false;
                    finished?.Invoke();
                }
            }
        }

        public async Task SetNotificationType4(Action<string> logCallback, Action finished = null)
        {
            if (rensavelDevice != null && rensavelDevice.State == DeviceState.Connected &&
                rensavelService != null && alarm != null && CanUseCachedDevice)
            {
                deviceLastUsedDateTime = DateTime.Now;
                commandInProgress = true;
                try
                {
                    // Type 4: two long, zero short.
                    byte[] set = { 0x03, 0x02, 0x00 };
                    await alarm.WriteAsync(set);

                    logCallback.Invoke($"[RENSAVEL] Notification Type 4 = 2 long, 0 short");

                    commandInProgress = false;
                    finished?.Invoke();
                }
                catch (Exception)
                {
                    commandInProgress = false;
                    finished?.Invoke();
                }
            }
        }

        /// <summary>
        /// Loops until keepAlive is false or the device is found disconnected; it must be started
        /// separately, and keepAlive must be true on entry or it exits at once.
        /// </summary>
        private async Task SendKeepAlive()
        {
            while (keepAlive)
            {
                // The 90-second wait happens before each check, so the first ping cannot come
                // sooner than 90 seconds after start.
                await Task.Delay(90000);
                if (DeviceConnected)
                {
                    // No pings are sent while FWUpdate is set, though the loop keeps waiting.
                    if (!FWUpdate)
                    {
                        var elapsed = TimeSpan.FromTicks(DateTime.Now.Ticks - deviceLastUsedDateTime.Ticks);
                        // Recent use suppresses a ping. Example: a command 80 s into a wait leaves
                        // elapsed at 10 s, so no ping; at the next check elapsed is 100 s and
                        // ReadDeviceGuid runs.
                        if (elapsed.TotalSeconds > 30)
                        {
                            // The call's result is not awaited or checked here.
                            ReadDeviceGuid(null);
                        }
                    }
                }
                else
                {
                    // Clearing keepAlive on disconnect ends the loop, so a later connection needs
                    // the loop restarted.
                    keepAlive = false;
                    return;
                }
            }
        }

        /// <summary>
        /// This holds the parsed state reply. Mode None with zero times means no sport mode is
        /// running.
        /// Running is derived from Mode alone; RunningTime and RemainingTime do not affect it.
        /// </summary>
        public class SportModeStateInfo
        {
            // Data returned from this command: "0x{mode sport}{total duration of workout}{remaining time}"
            //       A0 -> No data returned, or Error read 0xA0 back    , indicate no sport mode is running
            //       FF -> Error read 0xFF back

            public SportModeStateInfoMode Mode = SportModeStateInfoMode.None;
            /// <summary>
            /// RunningTime and RemainingTime default to 0 and are stored as given.
            /// </summary>
            public int RunningTime = 0;
            public int RemainingTime = 0;
            /// <summary>
            /// Computed on every read with no setter, so assigning Mode updates Running
            /// immediately.
            /// </summary>
            public bool Running
            {
                get
                {
                    return Mode != SportModeStateInfoMode.None;
                }
            }
        }
    }
}
