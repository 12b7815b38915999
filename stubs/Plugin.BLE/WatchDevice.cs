// Stand-in for a Rensavel smartwatch seen through Plugin.BLE: the GATT device the app connects to, answering from the watch data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public partial class WatchDevice : DeviceBase
    {
        /// <summary>
        /// Simulates a watch as a Plugin.BLE device: Present rereads the watch data file on every
        /// call and keeps one WatchDevice per id in the shared devices map, refreshing the file,
        /// name and RSSI from each entry, so InRange, Known and ConnectAsync all see edits made
        /// while the app runs. BuildGatt creates the services once per object, in the constructor.
        /// Each write to a characteristic passes through Add's wrapper to a handler that changes
        /// the watch's in-memory state or answers through Reply or Notify with bytes built from the
        /// file. After a connect, a one-second timer rereads the file and drops the connection once
        /// the entry is gone or marked away, then tells Owner.
        /// </summary>
        static readonly Dictionary<Guid, WatchDevice> devices = new Dictionary<Guid, WatchDevice>();
        static readonly object logGate = new object();

        /// <summary>
        /// How long a connect to a watch that does not answer waits when nothing cancels it.
        /// </summary>
        static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(5);

        static readonly Guid RensavelService = Guid.Parse("9b898526-b17d-4048-96d8-a84da9733dd1");
        static Guid Rensavel(char last) => Guid.Parse("9b898526-b17d-4048-96d8-a1fd40bcecd" + last);

        WatchFile file;
        Timer presence;
        internal Adapter Owner;

        // What the watch keeps while it runs.
        TimeSpan clockOffset;
        byte[] timeSet = { 0, 0 };
        int targetSteps = 10000;
        byte resetHour = 23, resetMinute = 59, notificationMode;
        int? sportModeRunning;
        int hourHand, minuteHand;
        bool calibrating;
        int firmwareBytes;
        int patchLength, patchReceived, patchTotal;
        CancellationTokenSource dfuQuiet;

        Characteristic rtc, indicatorAdjust, timeSetCharacteristic, dataSync, alarm, activityMode, realtimeSensorData, sportMode, systemInformation, epo;
        Characteristic battery, dogpRead, dogpWrite, immediateAlert;
        Characteristic memDev, gpioMap, memInfo, patchLen, patchData, servStatus, suotaVersion, patchDataCharSize, suotaMtu, suotaL2cap;

        WatchDevice(WatchFile watchFile)
        {
            Update(watchFile);
            BuildGatt();
        }

        void Update(WatchFile watchFile)
        {
            file = watchFile;
            Id = watchFile.Guid;
            Name = watchFile.Name;
            Rssi = watchFile.Rssi;
        }

        /// <summary>
        /// The watches of the data file that advertise: not away and not connected. The same
        /// object comes back for the same id.
        /// </summary>
        internal static IEnumerable<WatchDevice> InRange()
        {
            return Present().Where(w => !w.file.Away && w.State != DeviceState.Connected).ToList();
        }

        /// <summary>
        /// A watch that answers a connect by its id, connected already or not.
        /// </summary>
        internal static WatchDevice Known(Guid id)
        {
            return Present().FirstOrDefault(w => w.Id == id && !w.file.Away);
        }

        static List<WatchDevice> Present()
        {
            var result = new List<WatchDevice>();
            lock (devices)
            {
                foreach (var entry in WatchFile.Load())
                {
                    if (devices.TryGetValue(entry.Guid, out var device))
                    {
                        device.Update(entry);
                    }
                    else
                    {
                        device = new WatchDevice(entry);
                        devices[device.Id] = device;
                    }
                    result.Add(device);
                }
            }
            return result;
        }

        /// <summary>
        /// Waits as a connect to a silent watch does: until cancelled, or the timeout, then fails.
        /// </summary>
        internal static async Task NoAnswer(Guid id, CancellationToken cancellationToken)
        {
            await Task.Delay(cancellationToken.CanBeCanceled ? Timeout.InfiniteTimeSpan : ConnectTimeout, cancellationToken);
            throw new DeviceConnectionException(id, null, "The device does not answer.");
        }

        internal async Task ConnectAsync(CancellationToken cancellationToken)
        {
            Present();
            if (file.Away)
            {
                await NoAnswer(Id, cancellationToken);
            }
            if (State == DeviceState.Connected)
            {
                return;
            }

            State = DeviceState.Connected;
            Log($"connected ({Name})");
            presence = new Timer(_ => CheckPresence(), null, 1000, 1000);
        }

        internal void Disconnect()
        {
            presence?.Dispose();
            presence = null;
            if (State != DeviceState.Disconnected)
            {
                State = DeviceState.Disconnected;
                Log("disconnected");
            }
        }

        /// <summary>
        /// A watch marked away in the file, or taken out of it, drops the connection.
        /// </summary>
        void CheckPresence()
        {
            try
            {
                var entry = WatchFile.Load().FirstOrDefault(w => w.Guid == Id);
                if (State == DeviceState.Connected && (entry == null || entry.Away))
                {
                    Disconnect();
                    Log("connection lost");
                    Owner?.OnConnectionLost(this);
                }
            }
            catch (Exception)
            {
                // A file being written is read again at the next check.
            }
        }

        internal void Log(string line)
        {
            var path = WatchFile.LogPath;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            lock (logGate)
            {
                File.AppendAllText(path, $"{DateTime.Now:HH:mm:ss.fff} {line}{Environment.NewLine}");
            }
        }

        Characteristic Add(Service service, Guid id, string name, Action<Characteristic, byte[]> written = null, Func<Characteristic, byte[]> read = null)
        {
            var characteristic = service.Add(id);
            characteristic.Name = name;
            characteristic.Written = (c, d) =>
            {
                logPacket = 0;
                written?.Invoke(c, d);
            };
            characteristic.Read = read;
            return characteristic;
        }

        void BuildGatt()
        {
            var rensavel = new Service(RensavelService, this);
            rtc = Add(rensavel, Rensavel('5'), "rtc", WriteRtc, c => ClockBytes());
            indicatorAdjust = Add(rensavel, Rensavel('6'), "indicatorAdjust", WriteIndicatorAdjust);
            timeSetCharacteristic = Add(rensavel, Rensavel('7'), "timeSet", (c, d) => { if (d.Length >= 2) timeSet = d.Take(2).ToArray(); }, c => timeSet);
            dataSync = Add(rensavel, Rensavel('8'), "dataSync", WriteDataSync, ReadMemoryLog);
            alarm = Add(rensavel, Rensavel('9'), "alarm");
            activityMode = Add(rensavel, Rensavel('a'), "activityMode", WriteActivityMode, c => ActivityBytes());
            realtimeSensorData = Add(rensavel, Rensavel('b'), "realtimeSensorData", WriteRealtimeSensor);
            sportMode = Add(rensavel, Rensavel('c'), "sportMode", WriteSportMode);
            systemInformation = Add(rensavel, Rensavel('d'), "systemInformationService", WriteSystemInformation);
            epo = Add(rensavel, Rensavel('e'), "epoService", WriteEpo);
            KnownServices.Add(rensavel);

            var batteryService = new Service(Guid.Parse("0000180f-0000-1000-8000-00805f9b34fb"), this);
            battery = Add(batteryService, Guid.Parse("00002a19-0000-1000-8000-00805f9b34fb"), "battery", null, c => new[] { (byte)file.Battery });
            KnownServices.Add(batteryService);

            var dogp = new Service(Guid.Parse("000018a0-0000-1000-8000-00805f9b34fb"), this);
            dogpRead = Add(dogp, Guid.Parse("00002aa0-0000-1000-8000-00805f9b34fb"), "dogpRead");
            dogpWrite = Add(dogp, Guid.Parse("00002aa1-0000-1000-8000-00805f9b34fb"), "dogpWrite");
            KnownServices.Add(dogp);

            var immediate = new Service(Guid.Parse("00001802-0000-1000-8000-00805f9b34fb"), this);
            immediateAlert = Add(immediate, Guid.Parse("00002a06-0000-1000-8000-00805f9b34fb"), "immediateAlert");
            KnownServices.Add(immediate);

            var spota = new Service(Guid.Parse("0000fef5-0000-1000-8000-00805f9b34fb"), this);
            memDev = Add(spota, Guid.Parse("8082caa8-41a6-4021-91c6-56f9b954cc34"), "spotaMemDev", (c, d) => Status(0x10));
            gpioMap = Add(spota, Guid.Parse("724249f0-5ec3-4b5f-8804-42345af08651"), "spotaGPIOMap");
            memInfo = Add(spota, Guid.Parse("6c53db25-47a1-45fe-a022-7c92fb334fd4"), "spotaMemInfo", null, c => BitConverter.GetBytes(patchTotal));
            patchLen = Add(spota, Guid.Parse("9d84b9a3-000c-49d8-9183-855b673fda31"), "spotaPatchLen", (c, d) => patchLength = d.Length >= 2 ? BitConverter.ToUInt16(d, 0) : d.FirstOrDefault());
            patchData = Add(spota, Guid.Parse("457871e8-d516-4ca1-9116-57d0b17b9cb2"), "spotaPatchData", WritePatchData);
            servStatus = Add(spota, Guid.Parse("5f78df94-798c-46f5-990a-b3eb6a065c88"), "spotaServStatus", null, c => new byte[] { 0x00 });
            suotaVersion = Add(spota, Guid.Parse("64b4e8b5-0de5-401b-a21d-acc8db3b913a"), "suotaVersion", null, c => new byte[] { 0x01 });
            patchDataCharSize = Add(spota, Guid.Parse("42c3dfdd-77be-4d9c-8454-8f875267fb3b"), "suotaPatchDataCharSize", null, c => new byte[] { 0xF0, 0x00 });
            suotaMtu = Add(spota, Guid.Parse("b7de1eea-823d-43bb-a3af-c4903dfce23c"), "suotaMtu", null, c => new byte[] { 0xF7, 0x00 });
            suotaL2cap = Add(spota, Guid.Parse("61c8849c-f639-4765-946e-5c3419bebb2a"), "suotaL2cap", null, c => new byte[] { 0x00, 0x00 });
            KnownServices.Add(spota);
        }

        static byte[] TimeBytes(DateTime utc)
        {
            return new[] { (byte)(utc.Year - 2000), (byte)utc.Month, (byte)utc.Day, (byte)utc.Hour, (byte)utc.Minute, (byte)utc.Second };
        }

        static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        byte[] ClockBytes()
        {
            return TimeBytes(DateTime.UtcNow + clockOffset);
        }

        void WriteRtc(Characteristic c, byte[] d)
        {
            // Six zero bytes ask for the clock; anything else sets it.
            if (d.Length >= 6 && d.Take(6).Any(b => b != 0))
            {
                try
                {
                    clockOffset = new DateTime(2000 + d[0], d[1], d[2], d[3], d[4], d[5], DateTimeKind.Utc) - DateTime.UtcNow;
                }
                catch (ArgumentOutOfRangeException)
                {
                    Log("rtc: invalid time");
                }
            }
            else
            {
                c.Reply(ClockBytes());
            }
        }

        void WriteIndicatorAdjust(Characteristic c, byte[] d)
        {
            if (d.Length >= 2 && d[0] == 0x70)
            {
                calibrating = true;
                Log("calibration started");
            }
            else if (d.Length >= 2 && d[0] == 0x71)
            {
                calibrating = false;
                Log($"calibration stopped: hour hand {hourHand:+0;-0;0}, minute hand {minuteHand:+0;-0;0} steps");
            }
            else if (d.Length >= 5 && (d[0] == 0x72 || d[0] == 0x73))
            {
                var steps = d[2] == 0 ? d[4] : -d[4];
                var hand = d[0] == 0x72 ? "hour" : d[3] == 0x01 ? "minute" : d[3] == 0x00 ? "left subdial" : "right subdial";
                if (hand == "hour") hourHand += steps;
                if (hand == "minute") minuteHand += steps;
                Log($"calibration {hand} hand {(d[2] == 0 ? "clockwise" : "counter-clockwise")} {d[4]}{(calibrating ? "" : " (not calibrating)")}");
            }
        }

        void WriteActivityMode(Characteristic c, byte[] d)
        {
            if (d.Length >= 5 && d[0] == 0x01)
            {
                targetSteps = (d[1] << 24) | (d[2] << 16) | (d[3] << 8) | d[4];
            }
            else if (d.Length >= 3 && d[0] == 0x02)
            {
                resetHour = d[1];
                resetMinute = d[2];
            }
            else if (d.Length >= 2 && d[0] == 0x03)
            {
                notificationMode = d[1];
            }
        }

        byte[] ActivityBytes()
        {
            return new byte[] { 0x00 }.Concat(BigEndian(targetSteps)).Concat(new[] { resetHour, resetMinute, notificationMode }).ToArray();
        }

        void WriteRealtimeSensor(Characteristic c, byte[] d)
        {
            switch (d.FirstOrDefault())
            {
                case 0x00:
                    c.Reply(BitConverter.GetBytes((short)file.Battery));
                    break;
                case 0x04:
                    c.Reply(new byte[] { 0x04 }.Concat(BigEndian(file.Steps)).ToArray());
                    break;
                default:
                    // No GPS fix and nothing else to report.
                    c.Reply(new byte[] { 0xFF });
                    break;
            }
        }

        void WriteSportMode(Characteristic c, byte[] d)
        {
            if (d.Length == 0)
            {
                return;
            }
            switch (d[0])
            {
                case 0xA0:
                    c.Reply(new[] { (byte)(sportModeRunning ?? file.SportMode), (byte)file.SportModeRunningTime, (byte)file.SportModeRemainingTime });
                    break;
                case 0x01:
                    // Sport mode 1 starts with its mode byte; sport mode 2 (01 00 01) is the basic mode.
                    sportModeRunning = d.Length >= 3 && d[2] == 0x01 ? 0x1A : d.Length >= 2 ? d[1] : 0x1A;
                    c.Reply(d);
                    break;
                case 0x02:
                    sportModeRunning = 0x19;
                    c.Reply(d);
                    break;
            }
        }

        void WriteSystemInformation(Characteristic c, byte[] d)
        {
            switch (d.FirstOrDefault())
            {
                case 0x00:
                    c.Reply(file.VersionBytes);
                    break;
                case 0x01:
                case 0x02:
                case 0x03:
                case 0x04:
                    // Status, charging and both board tests: all fine.
                    c.Reply(new byte[] { 0x00 });
                    break;
                case 0x05:
                    c.Reply(Id.ToByteArray());
                    break;
                case 0xB6:
                    file.Steps = 0;
                    break;
            }
        }

        void WriteDataSync(Characteristic c, byte[] d)
        {
            if (d.Length < 3)
            {
                return;
            }
            var number = BitConverter.ToUInt16(d, 1);
            switch (d[0])
            {
                case 0x30:
                    c.ClearReplies();
                    c.Reply(StepFrames(number).ToArray());
                    break;
                case 0x50:
                    c.ClearReplies();
                    c.Reply(HeartRateFrame(number));
                    break;
                case 0x60:
                    c.ClearReplies();
                    c.Reply(SleepFrame(number));
                    break;
            }
        }

        /// <summary>
        /// Step set number (from 1): its header, its values in 20-byte packets, one more padding
        /// packet and the end mark (or its reply in their place); past the last set, 41 FF FF.
        /// </summary>
        IEnumerable<byte[]> StepFrames(int number)
        {
            var sets = file.StepRecords ?? new List<WatchFile.StepSet>();
            if (number < 1 || number > sets.Count)
            {
                yield return new byte[] { 0x41, 0xFF, 0xFF };
                yield break;
            }

            var set = sets[number - 1];
            var start = WatchFile.ParseTime(set.Start);
            var count = set.Values.Count * 4;
            yield return new byte[] { 0x41, (byte)number, (byte)(number >> 8), 0x06 }
                .Concat(TimeBytes(start)).Concat(new[] { (byte)(count >> 8), (byte)count }).ToArray();
            if (!string.IsNullOrEmpty(set.Reply))
            {
                yield return WatchFile.HexBytes(set.Reply);
                yield break;
            }

            var values = set.Values.SelectMany(BigEndian).ToList();
            values.AddRange(new byte[18 - values.Count % 18 + 18]);
            for (var i = 0; i * 18 < values.Count; i++)
            {
                yield return new byte[] { 0x42, (byte)i }.Concat(values.Skip(i * 18).Take(18)).ToArray();
            }
            yield return new byte[] { 0x42, 0xFF, 0xFF };
        }

        byte[] HeartRateFrame(int number)
        {
            var records = file.HeartRateRecords ?? new List<WatchFile.HeartRateRecord>();
            if (number < 1 || number > records.Count)
            {
                return new byte[] { 0x51, 0xFF, 0xFF };
            }
            var record = records[number - 1];
            var frame = new byte[] { 0x51, (byte)number, (byte)(number >> 8), 0x03, (byte)record.State }
                .Concat(TimeBytes(WatchFile.ParseTime(record.Time))).Concat(new[] { (byte)record.Rate });
            if (record.Steps.HasValue)
            {
                frame = frame.Concat(BigEndian(record.Steps.Value));
            }
            return frame.ToArray();
        }

        byte[] SleepFrame(int number)
        {
            var records = file.SleepRecords ?? new List<WatchFile.SleepRecord>();
            if (number < 1 || number > records.Count)
            {
                return new byte[] { 0x61, 0xFF, 0xFF };
            }
            var record = records[number - 1];
            var start = TimeBytes(WatchFile.ParseTime(record.Start));
            return new byte[] { 0x61, (byte)number, (byte)(number >> 8), (byte)record.State }
                .Concat(start.Take(5)).Concat(new[] { (byte)record.Hours, (byte)record.Minutes }).ToArray();
        }

        void Status(byte value)
        {
            servStatus.Notify(new[] { value });
        }

        void WritePatchData(Characteristic c, byte[] d)
        {
            patchReceived += d.Length;
            patchTotal += d.Length;
            if (patchLength > 0 && patchReceived >= patchLength)
            {
                patchReceived = 0;
                Status(0x02);
            }
        }

        /// <summary>
        /// The SMW2 update on the EPO characteristic: each 44 DF command is acknowledged with AA,
        /// and the image counts as written once no piece has come for 300 ms.
        /// </summary>
        void WriteEpo(Characteristic c, byte[] d)
        {
            if (d.Length >= 2 && d[0] == 0x44 && d[1] == 0xDF)
            {
                firmwareBytes = 0;
                c.Notify(new byte[] { 0xAA });
                return;
            }
            if (d.Length == 1 && d[0] == 0x4D)
            {
                return;
            }
            firmwareBytes += d.Length;
            dfuQuiet?.Cancel();
            dfuQuiet = new CancellationTokenSource();
            var token = dfuQuiet.Token;
            Task.Delay(300, token).ContinueWith(t =>
            {
                if (!t.IsCanceled)
                {
                    Log($"firmware image written: {firmwareBytes} bytes");
                    c.Notify(new byte[] { 0xAA });
                }
            });
        }

        public override Task<int> RequestMtuAsync(int requestValue)
        {
            // Real Plugin.BLE devices get the MTU from the platform's exchange with the
            // peripheral; this stub talks to no peripheral and only caps the request at 247, so a
            // request of 512 gives 247 and one of 100 gives 100.
            return Task.FromResult(Math.Min(requestValue, 247));
        }

        public override void InitBtNotify(ICharacteristic write, ICharacteristic read)
        {
            Log("BtNotify channel opened");
        }

        public override void CloseBtNotify()
        {
            Log("BtNotify channel closed");
        }

        /// <summary>
        /// The fork's own update path: the watch takes the image in 20-byte pieces. Progress and
        /// status come back through MainThreadCallback when the app has set it.
        /// </summary>
        public override void StartFirmwareUpdate(byte[] data, Action<float> progress, Action<FOTA_STATUS, string> status)
        {
            void OnMain(Action action)
            {
                if (MainThreadCallback != null) MainThreadCallback(action); else action();
            }

            Task.Run(async () =>
            {
                if (State != DeviceState.Connected || data == null || data.Length == 0)
                {
                    OnMain(() => status?.Invoke(FOTA_STATUS.UPDATE_FAILED, "No connection or no image"));
                    return;
                }
                // Progress is reported about every hundredth of the image.
                var step = Math.Max(20, data.Length / 100 / 20 * 20);
                for (var sent = 0; sent < data.Length; sent += step)
                {
                    await Task.Delay(5);
                    var done = Math.Min(1f, (sent + step) / (float)data.Length);
                    OnMain(() => progress?.Invoke(done));
                }
                Log($"firmware image written: {data.Length} bytes");
                OnMain(() => status?.Invoke(FOTA_STATUS.UPDATE_SUCCESS, "Update completed"));
            });
        }

        public override Task SuotaEnableNotifications(ICharacteristic characteristic, IDescriptor descriptor)
        {
            return characteristic.StartUpdatesAsync();
        }
    }
}
