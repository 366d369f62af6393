/*
 * Short time text for the spin controls: m:ss.ff, or h:mm:ss.ff from one hour on, which
 * SpinTextBoxDisplayTimeConverter.Parse reads back.
 */
using System;

namespace TorriTro.TimeAxis
{
    public static class TimeSpanHelper
    {
        public static string GetShortString(TimeSpan time)
        {
            string rest = $"{time.Seconds:00}.{time.Milliseconds / 10:00}";
            if (time.TotalHours >= 1)
            {
                return $"{(int)time.TotalHours}:{time.Minutes:00}:{rest}";
            }
            return $"{time.Minutes}:{rest}";
        }
    }
}
