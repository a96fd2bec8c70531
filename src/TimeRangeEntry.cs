/*
 * Plain value record with no logic: a start time, an end time and a signed correlation number.
 */
using System;

namespace WhatsMyBoot
{
    public struct TimeRangeEntry
    {
        public System.DateTime StartTime;
        public System.DateTime EndTime;
        public Int64 Correleation;

    }
}
