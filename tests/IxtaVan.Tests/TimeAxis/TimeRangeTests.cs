/*
 * Checks TimeRangeData containment and TickMarker's tick plans. A plan picks a step from the
 * window length and gives each tick a position ratio within the window.
 */
using System;
using System.Linq;
using TorriTro.TimeAxis;
using Xunit;

namespace IxtaVan.Tests.TimeAxis
{
    public class TimeRangeTests
    {
        [Fact]
        public void RangeContainsTimesAndRangesWithBothEnds()
        {
            // Start 1.5 plus duration 2 gives end 3.5.
            var range = TimeRangeData.FromDelayDuration(1.5, 2);

            Assert.Equal(3.5, range.End);
            // Both ends count as inside the range.
            Assert.True(range.IsContain(1.5) && range.IsContain(3.5));
            Assert.False(range.IsContain(3.6));
            Assert.True(range.IsContain(new TimeRangeData(1.5, 3.5)));
            // 1..2 starts before 1.5, so it is not contained.
            Assert.False(range.IsContain(new TimeRangeData(1, 2)));
        }

        [Fact]
        public void TickPlanPlacesWholeStepsInsideTheWindow()
        {
            var plan = new TickMarker().Plan(TimeSpan.FromSeconds(12.3), TimeSpan.FromSeconds(47.8), 710, 4);

            var ticks = plan.ResultTicks.Select(t => t.Tick.TotalSeconds).ToArray();
            // From 12.3 to 47.8 s, the whole seconds inside are 13 through 47, which makes 35
            // ticks.
            Assert.Equal(Enumerable.Range(13, 35).Select(i => (double)i), ticks);
            var at30 = plan.ResultTicks.Single(t => t.Tick.TotalSeconds == 30);
            // The ratio is (tick − start) / window length: (30 − 12.3) / 35.5 ≈ 0.4986.
            Assert.Equal((30 - 12.3) / 35.5, at30.PositionRatio, 9);
        }

        [Fact]
        public void TickPlanUsesFinerStepsForShortWindows()
        {
            var plan = new TickMarker().Plan(TimeSpan.FromSeconds(0.21), TimeSpan.FromSeconds(0.33), 500, 4);

            // A window under a second is marked every 0.025 s.
            var ticks = plan.ResultTicks.Select(t => t.Tick.TotalSeconds).ToArray();
            // Rounded to 9 places because multiples of 0.025 are not exact in binary floating
            // point.
            Assert.Equal(new[] { 0.225, 0.25, 0.275, 0.3, 0.325 }, ticks.Select(t => Math.Round(t, 9)));
            // Every tick lies within the window.
            Assert.All(plan.ResultTicks, t => Assert.InRange(t.PositionRatio, 0, 1));
        }
    }
}
