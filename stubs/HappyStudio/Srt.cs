/*
 * Stand-in for the HappyStudio SRT subtitle library: a block of numbered cues, each with a start
 * and end time and its text, written out in the SubRip (.srt) format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace HappyStudio.Parsing.Subtitle.SRT
{
    public class SrtLine
    {
        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        public string Content { get; set; } = string.Empty;

        public SrtLine(TimeSpan startTime, TimeSpan endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        internal static string FormatTime(TimeSpan time)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00},{3:000}",
                (int)time.TotalHours, time.Minutes, time.Seconds, time.Milliseconds);
        }
    }

    public class SrtBlock
    {
        public List<SrtLine> Lines { get; } = new List<SrtLine>();

        /// <summary>
        /// The cues numbered from 1, each as "n", "start --> end", the text and a blank line.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < Lines.Count; i++)
            {
                var line = Lines[i];
                sb.Append(i + 1).Append("\r\n");
                sb.Append(SrtLine.FormatTime(line.StartTime)).Append(" --> ").Append(SrtLine.FormatTime(line.EndTime)).Append("\r\n");
                sb.Append(line.Content).Append("\r\n\r\n");
            }
            return sb.ToString();
        }
    }
}
