/*
 * Describes a shape's box by left, top, width, height and rotation in degrees, and computes the
 * axis-aligned box that the rotated rectangle covers. A RectInfo is built from one shape, or as
 * the union of several shapes' unrotated boxes. GetBounds rotates the four corners about the
 * centre through GetTransfrom and takes their extremes. IsContain uses that envelope to check
 * whether a rotated rectangle fits inside a larger one.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Core.Model
{
    public struct RectInfo
    {
        public float Left;
        public float Top;
        public float Width;
        public float Height;
        public float Rotation;

        public float CenterX => Left + Width / 2;
        public float CenterY => Top + Height / 2;
        public float Right => Left + Width;
        public float Bottom => Top + Height;

        public RectInfo(Shape shape)
        {
            // d widens the box by d in each dimension, half on each side; with 0 the shape's own
            // position and size are used.
            var d = 0;
            Left = shape.Left - d / 2;
            Top = shape.Top - d / 2;
            Height = shape.Height + d;
            Width = shape.Width + d;
            Rotation = shape.Rotation;
           
        }

        public override string ToString()
        {
            return $"left {Left} top {Top} width {Width} height {Height} Rotation {Rotation}";
        }

        /// <summary>
        /// Union of the unrotated boxes: each shape's Rotation is ignored and the result has
        /// Rotation 0. Boxes (0,0,10,10) and (5,20,10,5) give left 0, top 0, right 15 and bottom
        /// 25, so width 15 and height 25. An empty sequence makes Min throw.
        /// </summary>
        public RectInfo(IEnumerable<Shape> shapes)
        {
            var rs = new List<RectInfo>();
            foreach (var shape in shapes)
            {
                rs.Add(new RectInfo(shape));
            }

            var left = rs.Min(r => r.Left);
            var top = rs.Min(r => r.Top);
            var right = rs.Max(r => r.Right);
            var bottom = rs.Max(r => r.Bottom);
            Left = left;
            Top = top;
            Width = right - left;
            Height = bottom - top;
            Rotation = 0;
        }

        /// <summary>
        /// 手动计算旋转后矩阵的包络区域。
        /// </summary>
        public RectInfo GetBounds()
        {
            /*
             * 
             * [ 0,0  0,1
             *   1,0  1,1]
             */

            float[] xs = new float[] { 0, 0, 1, 1 };
            // Corners as fractions of width and height: (0,0) top-left, (0,1) bottom-left, (1,0)
            // top-right and (1,1) bottom-right.
            float[] ys = new float[] { 0, 1, 0, 1 };

            var nXs = new float[4];
            var nYs = new float[4];


            for (int j = 0; j < 4; j++)
            {
                var x = xs[j];//具体坐标位置
                var y = ys[j];//具体坐标位置

                float newX;
                float newY;
                GetTransfrom(this, x, y, out newX, out newY);

                nXs[j] = newX;
                nYs[j] = newY;

            }

            var left = nXs.Min();
            var right =   nXs.Max();
            var top = nYs.Min();
            var bottom =nYs.Max();

            // The envelope is axis-aligned, so Rotation stays 0. Example: a 10×20 box at (0,0)
            // rotated 90 has centre (5,10), and its corners map to x from -5 to 15 and y from 5 to
            // 15. That gives left -5, top 5, width 20 and height 10.
            var rectInfo = new RectInfo()
            {
                Left = left,
                Top = top,
                Height = bottom - top,
                Width = right - left,
            };
            return rectInfo;


        }


        /// <summary>
        /// 获取大的矩阵里面 包括小矩形rectInfo;
        /// </summary>
        public static bool IsContain(RectInfo largeRect, RectInfo rectInfo)
        {
            // Only the inner rect is rotated; largeRect is compared by its unrotated Left, Top,
            // Right and Bottom. Edges that touch still count as contained.
            var rectRange = rectInfo.GetBounds();
            if (rectRange.Left < largeRect.Left)
            {
                return false;
            }

            if (rectRange.Top < largeRect.Top)
            {
                return false;
            }

            if (rectRange.Bottom > largeRect.Bottom)
            {
                return false;
            }

            if (rectRange.Right > largeRect.Right)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the new coordinate of a point after rotation
        /// </summary>
        /// <param name="rect">要旋转的矩阵</param>
        /// <param name="px">点坐标x0-1</param>
        /// <param name="py">点坐标y0-1</param>
        /// <param name="rx">点坐标x</param> 
        /// <param name="ry">点坐标y</param> 
        internal static void GetTransfrom(RectInfo rect, float px, float py, out float rx, out float ry)
        {
            rx = 0;
            ry = 0;

            float centerX = rect.CenterX;
            float centerY = rect.CenterY;

            // px and py pick a point in the box by fraction, which is then shifted so that the
            // centre becomes the origin.
            float tempX = rect.Left + rect.Width * px - centerX;
            float tempY = rect.Top + rect.Height * py - centerY;

            double length = Math.Sqrt(tempX * tempX + tempY * tempY);
            // The centre has zero length and no angle, so it maps to itself.
            if (length <= 0)
            {
                rx = centerX;
                ry = centerY;
                return;
            }

            double cos1 = tempX / length;
            double sin1 = tempY / length;

            double cos2 = Math.Cos(rect.Rotation * Math.PI / 180);
            double sin2 = Math.Sin(rect.Rotation * Math.PI / 180);

            // Angle-addition formulas give the cosine and sine of the point's own angle plus the
            // rotation, without computing either angle. A point at length 5 with cos1 = 1 and sin1
            // = 0, rotated 90, gets cos3 = 0 and sin3 = 1, so its offset is (0,5).
            double cos3 = cos1 * cos2 - sin1 * sin2;
            double sin3 = cos1 * sin2 + sin1 * cos2;

            var newX = length * cos3;
            var newY = length * sin3;

            rx = (float)(centerX + newX);
            ry = (float)(centerY + newY);
        }
    }
}
