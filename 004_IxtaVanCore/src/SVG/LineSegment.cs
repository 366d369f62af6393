/*
 * Decides whether the edge between two points is crossed by a Ray, which is how Polygon counts
 * boundary crossings. Both the ray and the segment are extended to infinite Lines and their
 * intersection is taken. That point is kept only if it lies on the ray's side of the origin and
 * inside the segment's bounding box.
 */
using System;

namespace IxtaVan.Core.SVG
{
    public class LineSegment
    {
        public Point Point1 { get;private set; }
        public Point Point2 { get; private set; }
         
        public LineSegment(Point p1, Point p2)
        {
            Point1 = p1;
            Point2 = p2;
        }

        public bool IntersectsWithRay(Ray ray)
        {
            Line rayLine = new Line(ray.Origin, ray.AlsoGoesThrough);
            Line segmentLine = new Line(Point1, Point2);
            Point pointOfIntersection =rayLine.IntersectionWithOtherLine(segmentLine);

            // The Line isn't "infinite" (segment has only two points) so intersection might not exist between the two
            if (pointOfIntersection == null)
            {
                return false;
            }

            // The Ray is a "half-infinite" line, and intersection is not on the actual ray...
            bool intersectionPointOnRay = false;
            // Direction.Item1 is the sign of the ray's y step and Item2 the sign of its x step
            // (see Ray). Each clause rejects an intersection lying behind the origin on one axis.
            // For the (1,1) ray that Polygon uses, an intersection whose Y is below Origin.Y is
            // dropped.
            if (ray.Direction.Item1 == 1 && pointOfIntersection.Y < ray.Origin.Y ||
                ray.Direction.Item1 == -1 && pointOfIntersection.Y > ray.Origin.Y ||
                ray.Direction.Item2 == 1 && pointOfIntersection.X < ray.Origin.X ||
                ray.Direction.Item2 == -1 && pointOfIntersection.X > ray.Origin.X)
            {
                intersectionPointOnRay = false;
            }
            else
            {
                intersectionPointOnRay = true;
            }

            // this might seem redundant, but it's not.
            double minx = Math.Min(Point1.X, Point2.X);
            double maxx = Math.Max(Point1.X, Point2.X);
            double miny = Math.Min(Point1.Y, Point2.Y);
            double maxy = Math.Max(Point1.Y, Point2.Y);
            // This is an inclusive bounding-box test. The intersection already lies on the
            // segment's infinite line, so being inside the box means lying between the endpoints.
            // When an endpoint lies on the ray's line, the edge counts only if its other endpoint
            // lies strictly on the positive side, so a shared vertex is counted once at most.
            double dx = ray.AlsoGoesThrough.X - ray.Origin.X;
            double dy = ray.AlsoGoesThrough.Y - ray.Origin.Y;
            double side1 = dx * (Point1.Y - ray.Origin.Y) - dy * (Point1.X - ray.Origin.X);
            double side2 = dx * (Point2.Y - ray.Origin.Y) - dy * (Point2.X - ray.Origin.X);
            bool intersectionPointOnLineSegment = (side1 == 0 || side2 == 0)
                ? (side1 > 0) != (side2 > 0)
                : (pointOfIntersection.X >= minx) && (pointOfIntersection.X <= maxx) &&
                  (pointOfIntersection.Y >= miny) && (pointOfIntersection.Y <= maxy);

            return intersectionPointOnRay && intersectionPointOnLineSegment;
        }
    }
}
