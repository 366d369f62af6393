/*
 * A half-infinite line that starts at Origin and passes through a second point. It records its
 * direction as a pair of signs.
 */
using System;

namespace IxtaVan.Core.SVG
{
    public class Ray
    {
        public Point Origin { get; private set; }
        /// <summary>
        /// 射线所经过的点
        /// </summary>
        public Point AlsoGoesThrough { get; private set; }


        /// <summary>
        /// Item1 is the sign of the y change and Item2 the sign of the x change, each -1, 0 or 1. A
        /// ray from (2,3) through (3,4) gives (1,1).
        /// </summary>
        public Tuple<int, int> Direction { get; private set; }


        public Ray(Point origin, Point alsoGoesThrough)
        {
            this.Origin = origin;
            this.AlsoGoesThrough = alsoGoesThrough;

            int xDirection;
            if (origin.Y == alsoGoesThrough.Y) { xDirection = 0; }
            else if (origin.Y > alsoGoesThrough.Y) { xDirection = -1; }
            else { xDirection = 1; }

            int yDirection;
            if (origin.X == alsoGoesThrough.X) { yDirection = 0; }
            else if (origin.X > alsoGoesThrough.X) { yDirection = -1; }
            else { yDirection = 1; }

            Direction = new Tuple<int, int>(xDirection, yDirection);
        }
    }
}
