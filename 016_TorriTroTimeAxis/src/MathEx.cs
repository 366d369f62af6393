/*
 * Picks the larger or smaller of two TimeSpans; when the two are equal, both Max and Min return
 * the second argument.
 */
using System;

namespace TorriTro.TimeAxis
{
    public static class MathEx
    {
        public static TimeSpan Max(TimeSpan value1, TimeSpan value2)
        {
            if (value1 > value2)
            {
                return value1;
            }
            return value2;
        }

        public static TimeSpan Min(TimeSpan value1, TimeSpan value2)
        {
            if (value1 < value2)
            {
                return value1;
            }
            return value2;
        }
    }
}
