/*
 * Plain value record with no logic: unsigned byte and read counters, a double percentage, an event
 * timestamp and a signed correlation number.
 */
using System;

namespace WhatsMyBoot
{
    public struct ReadBenchmarkEvent
    {
        public UInt64 RB_IoReadBytes;
        public UInt64 RB_CacheHitBytes;
        public UInt64 RB_PrefetchBytes;
        public double RB_CacheHitPercentage;
        public UInt64 RB_IoReadCount;
        public UInt64 RB_CacheHitCount;
        public UInt64 RB_PrefetchReadCount;
        public UInt64 RB_PrefetchDiskTimeUs;
        public System.DateTime EventTime;
        public Int64 Correleation;
    }
}
