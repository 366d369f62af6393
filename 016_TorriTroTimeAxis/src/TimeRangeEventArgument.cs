/*
 * Event data that carries a set of time ranges and one final range as public fields.
 */
using System;
using System.Collections.Generic;

namespace TorriTro.TimeAxis
{
    public class TimeRangeEventArgument : EventArgs
    {
        public IEnumerable<TimeRangeData> Ranges;
        public TimeRangeData FinalRange;
    }
}
