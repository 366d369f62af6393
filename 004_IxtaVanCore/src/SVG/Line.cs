/*
 * An infinite line in slope-intercept form, y = Slope·x + YOfIntersectionWithYAxis, built from two
 * points and intersected with another line.
 */
namespace IxtaVan.Core.SVG
{
    public class Line
    {
        public double Slope { get; private set; }

        public double YOfIntersectionWithYAxis { get; private set; }

        // X of every point when the line is vertical; null otherwise.
        private double? verticalX;

        public Line(Point goesThrough1, Point goesThrough2)
        {
            // Through (0,1) and (2,5): Slope = (1-5)/(0-2) = 2, and the intercept is 1 - 2·0 = 1.
            Slope = (goesThrough1.Y - goesThrough2.Y) / (goesThrough1.X - goesThrough2.X);
            YOfIntersectionWithYAxis = goesThrough1.Y - Slope * goesThrough1.X;
            verticalX = goesThrough1.X == goesThrough2.X ? goesThrough1.X : (double?)null;
        }


        public Point IntersectionWithOtherLine(Line other)
        {
            // vertical lines have no finite slope, so intersect them by their X
            if (this.verticalX.HasValue && other.verticalX.HasValue)
            {
                return null;
            }
            if (this.verticalX.HasValue)
            {
                return new Point(this.verticalX.Value, other.Slope * this.verticalX.Value + other.YOfIntersectionWithYAxis);
            }
            if (other.verticalX.HasValue)
            {
                return new Point(other.verticalX.Value, this.Slope * other.verticalX.Value + this.YOfIntersectionWithYAxis);
            }
            // slopes are the same
            if (this.Slope == other.Slope)
            {
                return null;
            }
            // Setting the two line equations equal gives x. For y=2x+1 and y=-x+4, x = (4-1)/(2+1)
            // = 1 and y = 3.
            var x = (other.YOfIntersectionWithYAxis - this.YOfIntersectionWithYAxis) / (this.Slope - other.Slope);
            var y = this.Slope * x + this.YOfIntersectionWithYAxis;

            return new Point(x, y);
        }
    }
}
