/*
 * Collects shared length and time-span constants as static readonly fields.
 */
using System;

namespace TorriTro.TimeAxis
{
    public static class CommonData
    {
        public static readonly double MinButtonThickness = 1;
        /// <summary>
        /// This MinInterval is a 10 ms TimeSpan, separate from the double MinInterval of 1.0 that
        /// AdvancedDuoSlider uses for its range gap.
        /// </summary>
        public static readonly TimeSpan MinInterval = TimeSpan.FromMilliseconds(10);
        public static readonly TimeSpan DecimusSecond = TimeSpan.FromMilliseconds(100);
        public static readonly TimeSpan HalfSecond = TimeSpan.FromMilliseconds(500);
        public static readonly TimeSpan OneMinute = TimeSpan.FromMinutes(1);
        public static readonly TimeSpan OneSecond = TimeSpan.FromSeconds(1);
        public static readonly TimeSpan OneHour = TimeSpan.FromHours(1);
        public static readonly TimeSpan OneDay = TimeSpan.FromDays(1);
        public static readonly TimeSpan HalfDay = TimeSpan.FromDays(0.5);
        public static readonly TimeSpan QuarterMinute = TimeSpan.FromSeconds(15);
        public static readonly TimeSpan HalfMinute = TimeSpan.FromSeconds(30);
        public static readonly TimeSpan HalfHour = TimeSpan.FromMinutes(30);
        public static readonly TimeSpan QuarterHour = TimeSpan.FromMinutes(15);
    }
}
