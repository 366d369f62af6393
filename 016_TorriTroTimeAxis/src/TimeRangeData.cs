/*
 * A span of time in seconds from Start to End, the unit every XNode, view and selection range of
 * the timeline is measured in. It is stored in the sequence XML as the attributes start and end of
 * an effect's rangedata element.
 */
using System.Xml.Serialization;

namespace TorriTro.TimeAxis
{
    public struct TimeRangeData
    {
        /// <summary>
        /// The empty range at 0, which an XGroup without children reports.
        /// </summary>
        public static readonly TimeRangeData Default = new TimeRangeData(0, 0);

        [XmlAttribute("start")]
        public double Start;
        [XmlAttribute("end")]
        public double End;

        public TimeRangeData(double start, double end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Builds the range of an effect that waits delay seconds and runs for duration seconds.
        /// </summary>
        public static TimeRangeData FromDelayDuration(double delay, double duration)
        {
            return new TimeRangeData(delay, delay + duration);
        }

        public double GetDuration()
        {
            return End - Start;
        }

        /// <summary>
        /// True when the time lies within the range, both ends included.
        /// </summary>
        public bool IsContain(double time)
        {
            return time >= Start && time <= End;
        }

        /// <summary>
        /// True when the other range lies wholly within this one, both ends included.
        /// </summary>
        public bool IsContain(TimeRangeData range)
        {
            return range.Start >= Start && range.End <= End;
        }

        public override string ToString()
        {
            return $"[{Start},{End}]";
        }
    }
}
