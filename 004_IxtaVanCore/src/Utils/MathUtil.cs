/*
 * Small numeric helpers: clamping under the name Tween, null-to-default unwrapping, and 2D line
 * math used by the rectangle hit tests. GetLineFormula gives lines in the form a*x + b*y + c = 0,
 * and the distance, y-lookup and crossing tests all build on it.
 */
using System;
using System.Numerics;

namespace IxtaVan.Core.Utils
{
    public static class MathUtil
    {
        /// <summary>
        /// Bounds may come in either order, and value is clamped to [min(a, b), max(a, b)]. So
        /// Tween(15, 10, 0) gives 10 and Tween(-3, 0, 10) gives 0; the other overloads work the
        /// same way.
        /// </summary>
        public static int Tween(int value, int a, int b)
        {
            if (a < b)
            {
                return TweenCore(value, a, b);
            }
            else
            {
                return TweenCore(value, b, a);
            }
        }

        public static float Tween(float value, float a, float b)
        {
            if (a < b)
            {
                return TweenCore(value, a, b);
            }
            else
            {
                return TweenCore(value, b, a);
            }
        }

        public static double Tween(double value, double a, double b)
        {
            if (a < b)
            {
                return TweenCore(value, a, b);
            }
            else
            {
                return TweenCore(value, b, a);
            }
        }

        public static long Tween(long value, long a, long b)
        {
            if (a < b)
            {
                return TweenCore(value, a, b);
            }
            else
            {
                return TweenCore(value, b, a);
            }
        }

        private static int TweenCore(int value, int low, int high)
        {
            return Math.Max(low, Math.Min(value, high));
        }

        private static float TweenCore(float value, float low, float high)
        {
            return Math.Max(low, Math.Min(value, high));
        }

        private static double TweenCore(double value, double low, double high)
        {
            return Math.Max(low, Math.Min(value, high));
        }

        private static long TweenCore(long value, long low, long high)
        {
            return Math.Max(low, Math.Min(value, high));
        }

        public static int GetValue(int? value)
        {
            return value ?? 0;
        }

        public static float GetValue(float? value)
        {
            return value ?? 0;
        }

        public static double GetValue(double? value)
        {
            return value ?? 0;
        }

        public static string GetValue(string value)
        {
            return value ?? null;
        }

        public static bool GetBool(int? value)
        {
            // Only -1 counts as true, as with the Office tri-state msoTrue; null, 0 and any other
            // value give false.
            return value == null ? false : value == -1 ? true : false;
        }

        public static bool GetValue(bool? value)
        {
            return value == null ? false : value.Value ? true : false;
        }

        /// <summary>
        /// Sets a = dy, b = -dx and c = dx*y1 - dy*x1. Example: (0,0) to (2,1) gives a = 1, b = -2,
        /// c = 0, the line x - 2y = 0. A vertical line gives b = 0, and identical points give all
        /// zeros.
        /// </summary>
        public static void GetLineFormula(double x1, double y1, double x2, double y2, out double a, out double b, out double c)
        {
            a = 0;
            b = 0;
            c = 0;

            double dx = x2 - x1;
            double dy = y2 - y1;

            c = dx * y1 - dy * x1;
            b = -dx;
            a = dy;
        }

        /// <summary>
        /// Solves the line for y at x = value: y = -(a/b)*x - c/b. For x - 2y = 0 and value 4, that
        /// is 0.5*4 = 2. A vertical line (b == 0) has no single y, so value is returned as is.
        /// </summary>
        public static double GetLineFormatValue(double a, double b, double c, double value)
        {
            if (b == 0)
            {
                return value;
            }
            double p = -a / b;
            double q = -c / b;
            double result = p * value + q;
            return result;
        }

        /// <summary>
        /// Tells whether a ray from (x1, y1) toward (x2, y2) heads toward the vertical line x = p.
        /// From the left it must move right, and otherwise it must move left, so a ray that starts
        /// on the line and moves right gives false. The y values are not used.
        /// </summary>
        public static bool CanCrossVerticalLine(double x1, double y1, double x2, double y2, double p)
        {
            if (x1 < p)
            {
                return x2 - x1 > 0;
            }
            else
            {
                return x2 - x1 < 0;
            }
        }

        public static double GetLinePointDistance(double x1, double y1, double x2, double y2, double xp, double yp)
        {
            double a;
            double b;
            double c;
            GetLineFormula(x1, y1, x2, y2, out a, out b, out c);
            // Gives the distance to the infinite line through the two points. Example: line
            // (0,0)-(2,1) and point (0,5) give |-10| / sqrt(5) ≈ 4.472.
            return Math.Abs(a * xp + b * yp + c) / Math.Sqrt(a * a + b * b);
        }

        /// <summary>
        /// Tells whether the ray from (x1, y1) through (x2, y2) meets the infinite line through
        /// (x3, y3) and (x4, y4).
        /// </summary>
        public static bool LineIsCross(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            Vector2 p1 = new Vector2(x1, y1);
            Vector2 p3 = new Vector2(x3, y3);
            Vector2 v1 = new Vector2(x2 - x1, y2 - y1);
            Vector2 v2 = new Vector2(x4 - x3, y4 - y3);
            Vector2 dirV1 = Vector2.Normalize(v1);
            Vector2 dirV2 = Vector2.Normalize(v2);

            // Places the ray's far point 1,000,000 units along its unit direction, whatever the
            // input length.
            float constant = 1000000.0f;
            Vector2 p2 = constant * dirV1 + p1; // 罗盘1射线过远端
            Vector2 p4 = constant * dirV2 + p3;// 罗盘2射线过远端

            float x1Bak = p1.X;
            float x2Bak = p2.X;

            double a1;
            double b1;
            double c1;
            GetLineFormula(x1, y1, x2, y2, out a1, out b1, out c1);
            double a2;
            double b2;
            double c2;
            GetLineFormula(x3, y3, x4, y4, out a2, out b2, out c2);


            // A vertical second line has no y(x) form, so only the ray's direction toward x3
            // decides.
            if (b2 == 0)
            {
                return CanCrossVerticalLine(x1, y1, x2, y2, x3);
            }

            // For a vertical ray, compare its start with the line's y at x1: moving up from above
            // or down from below misses, and anything else hits.
            if (b1 == 0)
            {
                double yp = GetLineFormatValue(a2, b2, c2, x1);
                if (y2 - y1 > 0 && y1 > yp)
                {
                    return false;
                }
                if (y2 - y1 < 0 && y1 < yp)
                {
                    return false;
                }
                return true;
            }
            // Evaluates both lines at the ray's start x and far x; if the line on top swaps, they
            // meet in between. Example: ray (0,0)->(1,0) and the line y = x - 5 through
            // (5,0),(6,1). At x = 0, 0 > -5; at x = 1,000,000, 0 < 999995; so it returns true.
            double yp1Bak = GetLineFormatValue(a1, b1, c1, x1Bak);
            double yp2Bak = GetLineFormatValue(a1, b1, c1, x2Bak);
            double yp3Bak = GetLineFormatValue(a2, b2, c2, x1Bak);
            double yp4Bak = GetLineFormatValue(a2, b2, c2, x2Bak);
            bool d1 = yp1Bak > yp3Bak;
            bool d2 = yp2Bak > yp4Bak;
            return d1 != d2;
        }

        /// <summary>
        /// Returns the 2D cross product of p1 - p0 and p2 - p0. It is positive when p2 lies
        /// counter-clockwise of p1 in y-up axes, negative when clockwise and zero when collinear.
        /// Example: (0,0), (1,0), (0,1) gives 1.
        /// </summary>
        public static float GetCrossMulti(float x0, float y0, float x1, float y1, float x2, float y2)
        {
            return (x1 - x0) * (y2 - y0) - (x2 - x0) * (y1 - y0);
        }
    }
}
