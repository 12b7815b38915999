// Stand-in for the watch's own memory: the watch data file (setting VALNERIO_WATCH) the stand-in watch answers from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Plugin.BLE
{
    /// <summary>
    /// One watch as the data file describes it. The file holds one such object, or an array of
    /// them. Times are ISO 8601 (UTC when no offset is given), "today HH:mm" (the phone's local
    /// day) or an offset from now such as "-90m", "-2h" or "-1d".
    /// </summary>
    public partial class WatchFile
    {
        /// <summary>
        /// The advertised name, e.g. SMW1 or SMW2.
        /// </summary>
        [JsonProperty("name")] public string Name { get; set; } = "SMW2";
        /// <summary>
        /// The Android-style id 00000000-0000-0000-0000-XXXXXXXXXXXX, or the MAC address it comes from.
        /// </summary>
        [JsonProperty("id")] public string Id { get; set; } = "00000000-0000-0000-0000-c0ffee000001";
        /// <summary>
        /// An away watch does not advertise and does not answer connects; set while connected, the
        /// connection is lost.
        /// </summary>
        [JsonProperty("away")] public bool Away { get; set; }
        [JsonProperty("rssi")] public int Rssi { get; set; } = -60;
        /// <summary>
        /// Battery level in percent.
        /// </summary>
        [JsonProperty("battery")] public int Battery { get; set; } = 80;
        /// <summary>
        /// The firmware version as hex bytes, e.g. "0102.03" or "01 02 03".
        /// </summary>
        [JsonProperty("version")] public string Version { get; set; } = "0100.01";
        /// <summary>
        /// Today's step counter.
        /// </summary>
        [JsonProperty("steps")] public int Steps { get; set; }
        /// <summary>
        /// Sport mode: 0x19 (25) none, 0x1A (26) basic, 0x1B (27) detailed.
        /// </summary>
        [JsonProperty("sportMode")] public int SportMode { get; set; } = 0x19;
        [JsonProperty("sportModeRunningTime")] public int SportModeRunningTime { get; set; }
        [JsonProperty("sportModeRemainingTime")] public int SportModeRemainingTime { get; set; }
        /// <summary>
        /// Step sets: the watch's cumulative step counter every 10 minutes from start, starting again
        /// each day. A SuperCharger watch hands the readings up to now over as its step log (the steps
        /// since the reading before).
        /// </summary>
        [JsonProperty("stepRecords")] public List<StepSet> StepRecords { get; set; } = new List<StepSet>();
        /// <summary>
        /// Heart-rate readings; state 0 realtime, 1 sport start, 2 sport end, 3 sport running.
        /// </summary>
        [JsonProperty("heartRateRecords")] public List<HeartRateRecord> HeartRateRecords { get; set; } = new List<HeartRateRecord>();
        /// <summary>
        /// Sleep phases; state 1 light, 2 deep, other awake; hours and minutes of the phase.
        /// </summary>
        [JsonProperty("sleepRecords")] public List<SleepRecord> SleepRecords { get; set; } = new List<SleepRecord>();

        public partial class StepSet
        {
            [JsonProperty("start")] public string Start { get; set; }
            [JsonProperty("values")] public List<int> Values { get; set; } = new List<int>();
            /// <summary>
            /// Hex bytes the watch sends after the set's header in place of its values, e.g. "FF" (an error reply).
            /// </summary>
            [JsonProperty("reply")] public string Reply { get; set; }
        }

        public partial class HeartRateRecord
        {
            [JsonProperty("time")] public string Time { get; set; }
            [JsonProperty("rate")] public int Rate { get; set; }
            [JsonProperty("state")] public int State { get; set; }
            [JsonProperty("steps")] public int? Steps { get; set; }
        }

        public partial class SleepRecord
        {
            [JsonProperty("start")] public string Start { get; set; }
            [JsonProperty("state")] public int State { get; set; }
            [JsonProperty("hours")] public int Hours { get; set; }
            [JsonProperty("minutes")] public int Minutes { get; set; }
        }

        public const string FileSetting = "VALNERIO_WATCH";
        public const string LogSetting = "VALNERIO_WATCH_LOG";

        public static string FilePath
        {
            get { return Environment.GetEnvironmentVariable(FileSetting); }
        }

        /// <summary>
        /// The log of what the watch received: VALNERIO_WATCH_LOG, else the data file's name plus ".log".
        /// </summary>
        public static string LogPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(LogSetting);
                if (string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(FilePath))
                {
                    path = FilePath + ".log";
                }
                return path;
            }
        }

        /// <summary>
        /// Reads the file afresh, so changes made while the app runs are seen at the next scan,
        /// connect or check. No setting or no file means no watch.
        /// </summary>
        public static List<WatchFile> Load()
        {
            var path = FilePath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new List<WatchFile>();
            }

            var token = JToken.Parse(File.ReadAllText(path));
            if (token is JArray array)
            {
                return array.ToObject<List<WatchFile>>();
            }
            return new List<WatchFile> { token.ToObject<WatchFile>() };
        }

        public Guid Guid
        {
            get
            {
                if (Guid.TryParse(Id, out var guid))
                {
                    return guid;
                }
                // A MAC address gives the id Android hands out for it.
                var hex = new string((Id ?? "").Where(Uri.IsHexDigit).ToArray()).PadLeft(12, '0');
                return Guid.Parse("00000000-0000-0000-0000-" + hex.Substring(hex.Length - 12));
            }
        }

        public byte[] VersionBytes
        {
            get { return HexBytes(Version); }
        }

        internal static byte[] HexBytes(string text)
        {
            var hex = new string((text ?? "").Where(Uri.IsHexDigit).ToArray());
            if (hex.Length % 2 == 1)
            {
                hex = "0" + hex;
            }
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        /// <summary>
        /// A time of the file as UTC.
        /// </summary>
        internal static DateTime ParseTime(string text)
        {
            text = (text ?? "").Trim();
            if (text.StartsWith("today", StringComparison.OrdinalIgnoreCase))
            {
                var time = TimeSpan.Parse(text.Substring(5).Trim(), CultureInfo.InvariantCulture);
                return DateTime.SpecifyKind(DateTime.Today.Add(time), DateTimeKind.Local).ToUniversalTime();
            }
            if ((text.StartsWith("-") || text.StartsWith("+")) && text.Length > 2)
            {
                var amount = double.Parse(text.Substring(0, text.Length - 1), CultureInfo.InvariantCulture);
                switch (char.ToLowerInvariant(text[text.Length - 1]))
                {
                    case 'm': return DateTime.UtcNow.AddMinutes(amount);
                    case 'h': return DateTime.UtcNow.AddHours(amount);
                    case 'd': return DateTime.UtcNow.AddDays(amount);
                }
            }
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }
    }
}
