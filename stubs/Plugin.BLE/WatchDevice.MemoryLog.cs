// Stand-in for a SuperCharger watch's memory log: what the stand-in watch hands over on reads of dataSync that no request came before (the app's DataSyncCommandSuperCharger2 and MemoryLogInterpreter.ParseDataLog), from the watch file's step records.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin.BLE
{
    public partial class WatchDevice
    {
        /// <summary>
        /// Step events in one event packet: its 12-byte header and 8 bytes each fill 244 bytes.
        /// </summary>
        const int EventsPerPacket = 29;

        /// <summary>
        /// The packet of the log transfer the next read gets: 0 the status, 1 the sensor packet,
        /// 2 the step events. Any write ends a transfer under way.
        /// </summary>
        int logPacket;

        /// <summary>
        /// How many step events have been handed over; the later ones are still to be sent.
        /// </summary>
        int logSent;

        /// <summary>
        /// The step events the watch has logged: for each 10-minute reading of the step sets that is
        /// not in the future, the steps since the reading before on the same day (the counter starts
        /// again each day, and after a reset).
        /// </summary>
        List<(DateTime Time, int Steps)> StepEvents()
        {
            var readings = (file.StepRecords ?? new List<WatchFile.StepSet>())
                .SelectMany(set => set.Values.Select((value, i) => (Time: WatchFile.ParseTime(set.Start).AddMinutes(10 * i), Steps: value)))
                .Where(r => r.Time <= DateTime.UtcNow)
                .OrderBy(r => r.Time)
                .ToList();
            var events = new List<(DateTime Time, int Steps)>();
            for (var i = 0; i < readings.Count; i++)
            {
                var before = i > 0 && readings[i - 1].Time.ToLocalTime().Date == readings[i].Time.ToLocalTime().Date ? readings[i - 1].Steps : 0;
                var steps = readings[i].Steps >= before ? readings[i].Steps - before : readings[i].Steps;
                events.Add((readings[i].Time, Math.Min(steps, 0xFFFF)));
            }
            return events;
        }

        /// <summary>
        /// One packet of the log transfer. The status is FF when no step event is left to send, else
        /// F0 and the firmware version. The sensor packet has the watch clock (its day, below 48,
        /// tells that no battery record follows), the firmware version at 8-10, and no temperature,
        /// heart-rate or speed reading (a speed byte 21 of 0 sends the app on to the events). An
        /// event packet has the first and next event's index at 0-1 and 2-3, 02 at 11 (the app
        /// starts over from the status), then per event its steps (big-endian) and time.
        /// </summary>
        byte[] ReadMemoryLog(Characteristic c)
        {
            var events = StepEvents();
            var first = logSent < events.Count ? logSent : -1;
            var version = file.VersionBytes.Concat(new byte[3]).Take(3).ToArray();
            switch (logPacket)
            {
                case 0:
                    if (first < 0)
                    {
                        return new byte[] { 0xFF };
                    }
                    logPacket = 1;
                    return new byte[] { 0xF0 }.Concat(version).ToArray();
                case 1:
                    logPacket = 2;
                    var sensor = new byte[22];
                    ClockBytes().CopyTo(sensor, 0);
                    version.CopyTo(sensor, 8);
                    return sensor;
                default:
                    logPacket = 0;
                    var sent = first < 0 ? new List<(DateTime Time, int Steps)>() : events.Skip(first).Take(EventsPerPacket).ToList();
                    var from = first + 1;
                    var next = from + sent.Count;
                    var packet = new List<byte> { (byte)(from >> 8), (byte)from, (byte)(next >> 8), (byte)next, 0, 0, 0, 0, 0, 0, 0, 0x02 };
                    foreach (var e in sent)
                    {
                        packet.AddRange(new[] { (byte)(e.Steps >> 8), (byte)e.Steps });
                        packet.AddRange(TimeBytes(e.Time));
                    }
                    logSent += sent.Count;
                    return packet.ToArray();
            }
        }
    }
}
