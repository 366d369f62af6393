/*
 * Two-dimensional coordinate in doubles, compared by reference since it defines no equality.
 */
namespace IxtaVan.Core.SVG
{
    public class Point
    {

        public double X { get; private set; }

        public double Y { get; private set; }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
