/*
 * Pairs a start and an end time in public fields that the constructor sets and callers may change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WhatsMyBoot
{
    public class CorrelatedEvent
    {
        #region Correlation members

        public DateTime start;
        public DateTime end;

        public CorrelatedEvent(DateTime starttime, DateTime endtime)
        { start = starttime; end = endtime; }

        #endregion
    }
}
