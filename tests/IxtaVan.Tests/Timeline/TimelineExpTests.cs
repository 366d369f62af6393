/*
 * Checks the expression evaluator in TimelineExp through TryCalculate. Plain numbers and
 * arithmetic must give exact values. Random shorthands must stay inside the bounds each case gives
 * and must vary across calls. Malformed or null input must return false and leave the out value at
 * zero.
 */
using IxtaVan.Desktop.Timeline;
using Xunit;

namespace IxtaVan.Tests.Timeline
{
    public class TimelineExpTests
    {
        [Theory]
        [InlineData("1.5", 1.5)]
        [InlineData("(1+2)*0.5", 1.5)]
        public void EvaluatesStartAndDurationExpressions(string exp, double expected)
        {
            Assert.True(TimelineExp.TryCalculate(exp, out var value));
            // The precision argument of 9 compares to nine decimal places, so (1+2)*0.5 must come
            // to 1.5 within that tolerance.
            Assert.Equal(expected, value, 9);
        }

        [Theory]
        [InlineData("r2", 0, 2)]
        [InlineData("1+rnd(0.5)", 1, 1.5)]
        [InlineData("r1。5*2", 0, 3)]
        [InlineData("r1+r12", 0, 13)]
        public void RandomShorthandsStayWithinTheirBounds(string exp, double min, double max)
        {
            var seen = new System.Collections.Generic.HashSet<double>();
            for (int i = 0; i < 30; i++)
            {
                Assert.True(TimelineExp.TryCalculate(exp, out var value));
                Assert.InRange(value, min, max);
                seen.Add(value);
            }
            // More than one distinct result over thirty draws shows the value is drawn, not fixed
            // at a bound. For r1+r12 the upper bound is 1+12=13.
            Assert.True(seen.Count > 1);
        }

        [Theory]
        [InlineData("r.")]
        [InlineData("2*")]
        [InlineData(null)]
        public void RejectsMalformedExpressions(string exp)
        {
            Assert.False(TimelineExp.TryCalculate(exp, out var value));
            Assert.Equal(0, value);
        }
    }
}
