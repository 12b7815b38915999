/*
 * A plain pair of public fields holding a sync timestamp and a step count.
 */
using System;

namespace ValneRio.Services
{
    public class LastSyncData
    {
        public DateTime LastSyncDateUTC;
        public int LastSyncSteps;
    }
}
