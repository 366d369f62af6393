/*
 * Checks SVGPathAnalyzer's path parsing, its length and point sampling along lines and cubic
 * curves, and path reversal, together with VectorHelper's half-angle helpers.
 */
using IxtaVan.Core.SVG;
using Xunit;

namespace IxtaVan.Tests.Core
{
    public class SvgPathTests
    {
        [Fact]
        public void ParsesCommandsSignsExponentsAndRepeatedPairs()
        {
            // A minus sign starts a new number without a space, the second pair after L repeats
            // the command, and 8e-1 reads as 0.8. The Z node carries the subpath's start point
            // (10, -5).
            var nodes = SVGPathAnalyzer.PrasePath("M10-5L3 4 6 8e-1Z");

            Assert.Collection(nodes,
                n => { Assert.IsType<SVGMNode>(n); Assert.Equal(10, n.X); Assert.Equal(-5, n.Y); },
                n => { Assert.IsType<SVGLNode>(n); Assert.Equal(3, n.X); Assert.Equal(4, n.Y); },
                n => { Assert.IsType<SVGLNode>(n); Assert.Equal(6, n.X); Assert.Equal(0.8f, n.Y); },
                n => { Assert.IsType<SVGZNode>(n); Assert.Equal(10, n.X); Assert.Equal(-5, n.Y); });
            // A relative command keeps its lower-case letter and its six numbers when printed.
            Assert.Equal("c 1 2 3 4 5 6", SVGPathAnalyzer.PrasePath("M 0 0 c 1 2 3 4 5 6")[1].ToString());
        }

        [Fact]
        public void HalfAngleCosineOfAZeroAngleIsOne()
        {
            // Both values match the half-angle formulas with the argument taken as a cosine:
            // sqrt((1+1)/2) = 1 and sqrt((1-0)/2) ≈ 0.7071.
            Assert.Equal(1, VectorHelper.GetCosHalfOfA(1), 5);
            Assert.Equal(0.7071, VectorHelper.GetSinHalfOfA(0), 4);
        }

        [Fact]
        public void SamplesLinesByLengthAndCurvesAsBezier()
        {
            var lines = SVGPathAnalyzer.PrasePath("M 0 0 L 3 4 L 3 10");
            // The segments are 5 long (a 3-4-5 triangle) and 6 long, so the total is 11.
            Assert.Equal(11, SVGPathAnalyzer.GetDistance(lines));
            // Half of 11 is 5.5: 5 reaches (3, 4) and 0.5 more up the vertical segment gives (3,
            // 4.5).
            var p = SVGPathAnalyzer.GetPoint(lines, 0.5f);
            Assert.Equal(3, p.X, 4);
            Assert.Equal(4.5, p.Y, 4);
            // A fraction past 1 still gives the last segment's x of 3.
            Assert.Equal(3, SVGPathAnalyzer.GetPoint(lines, 2).X, 4);

            // The trailing E is parsed into its own node at index 2.
            var curve = SVGPathAnalyzer.PrasePath("M 0 0 C 0 1 1 1 1 0 E");
            Assert.IsType<SVGENode>(curve[2]);
            // The cubic Bezier at t = 0.5 weighs the points 1/8, 3/8, 3/8, 1/8: x = 3/8 + 1/8 =
            // 0.5 and y = 3/8 + 3/8 = 0.75.
            var c = SVGPathAnalyzer.GetPoint(curve, 0.5f);
            Assert.Equal(0.5, c.X, 4);
            Assert.Equal(0.75, c.Y, 4);

            var end = SVGPathAnalyzer.GetPoint(SVGPathAnalyzer.PrasePath("M 0 0 L 0.5 0 E"), 1);
            Assert.Equal(0.5, end.X, 4);
        }

        [Fact]
        public void ReversesOpenAndClosedPaths()
        {
            // An open path starts from its last point, the segments run backwards and a curve's
            // two control points swap. A closed path gives the same output whether the closing
            // line is written out or left to Z.
            Assert.Equal("M 2 0 C 2 1 1 1 1 0 L 0 0", SVGPathAnalyzer.Reverse("M 0 0 L 1 0 C 1 1 2 1 2 0"));
            Assert.Equal("M 0 0 L 2 2 L 1 0 L 0 0 Z", SVGPathAnalyzer.Reverse("M 0 0 L 1 0 L 2 2 L 0 0 Z"));
            Assert.Equal("M 0 0 L 2 2 L 1 0 L 0 0 Z", SVGPathAnalyzer.Reverse("M 0 0 L 1 0 L 2 2 Z"));
        }
    }
}
