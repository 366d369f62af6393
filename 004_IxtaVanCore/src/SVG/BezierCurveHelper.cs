/*
 * Evaluates Bézier curves by repeated linear interpolation. GetPoint handles the three-point
 * quadratic case directly, and GetPointComplex handles any number of control points recursively.
 */
using System;

namespace IxtaVan.Core.SVG
{
    public static class BezierCurveHelper
    {
        /// <summary>
        /// 获取指定Progress的点
        /// </summary>
        /// <param name="start"></param>
        /// <param name="brigdePoint"></param>
        /// <param name="end"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public static System.Numerics.Vector2 GetPoint(System.Numerics.Vector2 start, System.Numerics.Vector2 brigdePoint, System.Numerics.Vector2 end, float progress)
        {
            // v3 lies on the start-to-bridge leg, and v4 runs from v3 to the point on the
            // bridge-to-end leg. For (0,0),(1,2),(2,0) at 0.5 this gives v3 (0.5,1), v4 (1,0) and
            // a result of (1,1).
            var v1 = brigdePoint - start;
            var v2 = end - brigdePoint;

            var v3 = start + v1 * progress;
            var v4 = brigdePoint + v2 * progress - v3;

            return v3 + progress * v4;
        }

        public static System.Numerics.Vector2 GetPointComplex(System.Numerics.Vector2[] points, float progress)
        {
            if (points.Length < 2)
            {
                throw new System.Exception("控点序列不能为空。");
            }

            // Each pass turns n points into n-1 interpolated points and recurses until one
            // remains; two points give a straight line and four give a cubic.
            System.Numerics.Vector2[] newPoints = new System.Numerics.Vector2[points.Length - 1];

            for (int i = 1; i < points.Length; i++)
            {
                var p1 = points[i - 1];
                var p2 = points[i];
                newPoints[i - 1] = (p2 - p1) * progress + p1;
            }

            if (newPoints.Length > 1)
            {
                return GetPointComplex(newPoints, progress);
            }
            return newPoints[0];
        }
        
    }
}
