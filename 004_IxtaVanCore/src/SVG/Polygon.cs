/*
 * Tests whether a point lies inside a polygon by ray casting. The constructor closes the ring of
 * vertices and builds one LineSegment per edge. PointInPolygon counts how many edges a diagonal
 * ray from the point crosses and treats an odd count as inside.
 */
using System.Linq;

namespace IxtaVan.Core.SVG
{
    public class Polygon
    {
        private Point[] _points;


        private System.Collections.Generic.List<LineSegment> _segments;


        public Polygon(params Point[] points)
        {
            // This is a reference comparison, because Point defines no equality. The ring counts
            // as closed only when the first and last elements are the same object; otherwise the
            // first vertex is appended.
            if (points[0] == points[points.Length - 1])
            {
                _points = points;
            }
            else
            {
                _points = points.Concat(new Point[] { points[0] }).ToArray();
            }

            _segments = new System.Collections.Generic.List<LineSegment>();
            // Edges join consecutive vertices, and the last vertex starts none. Triangle A,B,C
            // becomes A,B,C,A and yields three segments.
            for (var i = 0; i < _points.Length; i++)
            {
                if (i != _points.Length - 1)
                {
                    var line = new LineSegment(_points[i], _points[i + 1]);
                    _segments.Add(line);
                }
            }
        }

        public bool PointInPolygon(Point point)
        {
            // The ray starts at the point and runs diagonally toward larger x and y, with
            // direction (1,1).
            Ray ray = new Ray(point,
                new Point(point.X + 1, point.Y + 1));

            int intersectWithBoundaryCount = 0;
            foreach (LineSegment segment in _segments)
            {
                if (segment.IntersectsWithRay(ray))
                {
                    intersectWithBoundaryCount++;
                }
            }
            return intersectWithBoundaryCount % 2 == 1;
        }
    }
}
