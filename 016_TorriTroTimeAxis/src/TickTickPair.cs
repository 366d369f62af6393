/*
 * A dragged time (Current) paired with a snap candidate (Target); Result is their distance in
 * seconds, and the pair with the smallest Result is the one a drag snaps to.
 */
using System;

namespace TorriTro.TimeAxis
{
    public class TickTickPair
    {
        public double Current;
        public double Target;

        public double Result => Math.Abs(Target - Current);

        public TickTickPair(double current, double target)
        {
            Current = current;
            Target = target;
        }
    }
}
