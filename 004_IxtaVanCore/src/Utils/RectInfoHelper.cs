/*
 * Hit tests between a RectInfo, which may be rotated, and a point or circle. Most tests pass the
 * unit-square corners (0,0), (0,1), (1,1), (1,0) through RectInfo.GetTransfrom to get the
 * vertices. They then use MathUtil line distances or cross products. IsRectInfoAndCircleIntersect2
 * instead moves the circle center into the rectangle's unrotated frame and hands off to the
 * axis-aligned IsRectInfoAndCircleIntersectStd.
 */
using IxtaVan.Core.Model;
using System;
using System.Windows;

namespace IxtaVan.Core.Utils
{
    public static class RectInfoHelper
    {
        /// <summary>
        /// 该算法较为精确
        /// 但存在一个问题：该算法不能用于检测距离矩形体小于radius/2并且小于对角线距离的判别
        /// </summary>
        public static bool IsRectInfoAndCircleIntersectButNotContain(RectInfo rectInfo, Point circleCenter, float radius)
        {
            float[] newXArr = { 0, 0, 1, 1 };
            float[] newYArr = { 0, 1, 1, 0 };
            float[] XArr = new float[5];
            float[] YArr = new float[5];
            for (int i = 0; i < 4; i++)
            {
                float newX = newXArr[i];
                float newY = newYArr[i];
                float x;
                float y;
                RectInfo.GetTransfrom(rectInfo, newX, newY, out x, out y);
                XArr[i] = x;
                YArr[i] = y;
            }
            // Slot 4 repeats vertex 0, so edge i always runs from vertex i to vertex i + 1 and the
            // loop closes.
            XArr[4] = XArr[0];
            YArr[4] = YArr[0];
            // Returns true as soon as any edge's infinite line is strictly closer than radius to
            // the center. A center in line with an edge but beyond a corner therefore also counts.
            for (int i = 0; i < 4; i++)
            {
                double dist = MathUtil.GetLinePointDistance(XArr[i], YArr[i], XArr[i + 1], YArr[i + 1], circleCenter.X, circleCenter.Y);
                if (dist < radius)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsRectInfoAndPointContain(RectInfo rectInfo, Point circleCenter)
        {
            float[] newXArr = { 0, 0, 1, 1 };
            float[] newYArr = { 0, 1, 1, 0 };
            float[] XArr = new float[5];
            float[] YArr = new float[5];
            for (int i = 0; i < 4; i++)
            {
                float newX = newXArr[i];
                float newY = newYArr[i];
                float x;
                float y;
                RectInfo.GetTransfrom(rectInfo, newX, newY, out x, out y);
                XArr[i] = x;
                YArr[i] = y;
            }
            XArr[4] = XArr[0];
            YArr[4] = YArr[0];
            float[] XLenArr = new float[4];
            for (int i = 0; i < 4; i++)
            {
                float diffX = XArr[i] - XArr[i + 1];
                float diffY = YArr[i] - YArr[i + 1];
                XLenArr[i] = (float)Math.Sqrt(diffX * diffX + diffY * diffY);
            }
            // Each edge is paired with the next edge's length, which for a rectangle is the
            // rectangle's extent perpendicular to that edge.
            float[] validXLenArr = new float[4];
            for (int i = 0; i < 4; i++)
            {
                int iBak = (i + 1) % 4;
                validXLenArr[i] = XLenArr[iBak];
            }
            // The point is inside only if its distance to every side's line is within that extent,
            // and points on the boundary count. Example: in a 4 by 2 rectangle, a point 3 from a
            // long side is out.
            for (int i = 0; i < 4; i++)
            {
                double dist = MathUtil.GetLinePointDistance(XArr[i], YArr[i], XArr[i + 1], YArr[i + 1], circleCenter.X, circleCenter.Y);
                if (dist > validXLenArr[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 该算法不能过于近似，建议与其他方法配合使用
        /// </summary>
        public static bool IsRectInfoAndCircleIntersect2(RectInfo rectInfo, Point circleCenter, float radius)
        {
            Vector rectCenter = new Vector(rectInfo.CenterX, rectInfo.CenterY);
            Vector halfLen = new Vector(rectInfo.Width / 2, rectInfo.Height / 2);
            double diffX = circleCenter.X - rectCenter.X;
            double diffY = circleCenter.Y - rectCenter.Y;
            double len = Math.Sqrt(diffX * diffX + diffY * diffY);
            double dirNormalizedX = len == 0 ? 0 : diffX / len;
            double dirNormalizedY = len == 0 ? 0 : diffY / len;
            // Rotation is in degrees, and the offset is turned by -Rotation into the rectangle's
            // unrotated frame. Example: Rotation 90 turns direction (0, 1) into (1, 0).
            double angle = rectInfo.Rotation * Math.PI / 180;
            double dirNormalizedXR = Math.Cos(angle) * dirNormalizedX + Math.Sin(angle) * dirNormalizedY;
            double dirNormalizedYR = Math.Cos(angle) * dirNormalizedY - Math.Sin(angle) * dirNormalizedX;
            // The box test is symmetric, so the components are folded positive and placed back on
            // the rectangle center.
            double checkWorldX = len * Math.Abs(dirNormalizedXR) + rectCenter.X;
            double checkWorldY = len * Math.Abs(dirNormalizedYR) + rectCenter.Y;
            Vector checkWorldPoint = new Vector(checkWorldX, checkWorldY);
            return IsRectInfoAndCircleIntersectStd(rectCenter, halfLen, checkWorldPoint, radius);
        }

        /// <summary>
        /// Tests a circle against an axis-aligned box. v is how far the offset's magnitude exceeds
        /// the half sizes on each axis, and w keeps only the positive part, the gap to the nearest
        /// box point. Example: half sizes (2, 1) and offset (5, 1) give w = (3, 0), so a radius of
        /// 3 or more intersects. A center inside gives w = 0 and true.
        /// </summary>
        public static bool IsRectInfoAndCircleIntersectStd(Vector rectCenter, Vector halfLen, Vector circleCenter, float radius)
        {
            Vector u = circleCenter - rectCenter;
            Vector v = new Vector(Math.Abs(u.X), Math.Abs(u.Y)) - halfLen;
            Vector w = new Vector(Math.Max(v.X, 0), Math.Max(v.Y, 0));
            return w.Length <= radius;
        }

        public static bool IsRectInfoInPosition(RectInfo rectInfo, Point center)
        {
            // 旋转后的矩形顶点坐标，需要进行叉乘判断是否在矩形内
            float[] testPosX = { 0, 0, 1, 1 };
            float[] testPosY = { 0, 1, 1, 0 };

            // 矩形顶点的坐标
            float[] vertPosX = new float[4];
            float[] vertPosY = new float[4];

            for (int i = 0; i < 4; i++)
            {
                float x = testPosX[i];
                float y = testPosY[i];
                RectInfo.GetTransfrom(rectInfo, x, y, out float newX, out float newY);
                vertPosX[i] = newX;
                vertPosY[i] = newY;
            }

            // 叉乘判断坐标所在区域
            float crossMulti0 = MathUtil.GetCrossMulti(vertPosX[0], vertPosY[0], vertPosX[1], vertPosY[1], (float)center.X, (float)center.Y);
            float crossMulti1 = MathUtil.GetCrossMulti(vertPosX[2], vertPosY[2], vertPosX[3], vertPosY[3], (float)center.X, (float)center.Y);
            float crossMulti2 = MathUtil.GetCrossMulti(vertPosX[1], vertPosY[1], vertPosX[2], vertPosY[2], (float)center.X, (float)center.Y);
            float crossMulti3 = MathUtil.GetCrossMulti(vertPosX[3], vertPosY[3], vertPosX[0], vertPosY[0], (float)center.X, (float)center.Y);

            // Edges 0-1 and 2-3 run in opposite directions, so the point lies between them when
            // their cross products share a sign; edges 1-2 and 3-0 work the same way. Zero counts,
            // so points on the edge lines are inside.
            return crossMulti0 * crossMulti1 >= 0 && crossMulti2 * crossMulti3 >= 0;
        }

        public static bool IsRectContain(RectInfo largeRectInfo, RectInfo smallRectInfo)
        {
            // Passes the rectangles on to RectInfo.IsContain in the same order, larger first.
            return RectInfo.IsContain(largeRectInfo, smallRectInfo);
        }
    }
}
