/*
 * Models path commands as nodes that hold an end point, with curve nodes adding control handles.
 * GetPosition turns an overall progress into a point. It measures each segment by the straight
 * distance between node end points, skips jumps into M or m nodes, and finds the segment that
 * holds the target length. It then interpolates that segment as a line, or as a Bézier through
 * BezierCurveHelper for C and c nodes. SVGCNode.GetReverseHandles supports path reversal by
 * reordering its handle pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IxtaVan.Core.SVG
{
    public class SVGBaseNode
    {
        public float X;
        public float Y;
        
        public static float GetDistance(SVGBaseNode node1, SVGBaseNode node2)
        {
            float x1 = node1.X;
            float x2 = node2.X;
            float y1 = node1.Y;
            float y2 = node2.Y;

            var xOffset = x2 - x1;
            var yOffset = y2 - y1;
            var distance = (float)System.Math.Sqrt(xOffset * xOffset + yOffset * yOffset);
            return distance;
        }

        /// <summary>
        /// Sums the straight distances between consecutive nodes, including jumps to M nodes and
        /// ignoring curve handles; fewer than two nodes give 0.
        /// </summary>
        public static float GetDistance(SVGBaseNode[] nodes)
        {
            float result = 0;
            int nodesLength = nodes.Length;
            for (int i = 0; i < nodesLength - 1; i++)
            {
                var dis = GetDistance(nodes[i], nodes[i + 1]);
                result += dis;
            }
            return result;
        }

        /// <summary>
        /// 获取指定进度的位置
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="progress"></param>
        /// <param name="resultX"></param>
        /// <param name="resultY"></param>
        public static void GetPosition(SVGBaseNode[] nodes, float progress, out float resultX, out float resultY)
        {
            // Progress is clamped to [0,1]. At least two nodes are needed, because with fewer an
            // allocation or an index below throws.
            if (progress < 0)
            {
                progress = 0;
            }
            else if (progress > 1)
            {
                progress = 1;
            }

            float totalLength = 0f;//总长度
            int nodesLength = nodes.Length;//总个数
            float[] segmentLengths = new float[nodesLength - 1];//每个小段的长度
            float[] segmentLengthAcc = new float[nodesLength];//每个小段的起始位置与总路径长度开始点的距离 实际acc数组 长度为nodesLength - 1 为了取值使用下标拼接了1个

            for (int i = 0; i < nodesLength - 1; i++)
            {
                //M、m不算长度
                if (nodes[i + 1] is SVGMNode || nodes[i + 1] is SVGmNode)
                {
                    ///小于0表示M m
                    var l = GetDistance(nodes[i], nodes[i + 1]);
                    segmentLengths[i] = -1;//小于0 代表跳转 这段不算长度
                    segmentLengthAcc[i + 1] = totalLength;
                    continue;
                }
                // Curves are measured by their chord, which is never longer than the drawn arc, so
                // progress along a curve is not uniform in distance.
                var sl = GetDistance(nodes[i], nodes[i + 1]);
                totalLength += sl;
                segmentLengths[i] = sl;
                segmentLengthAcc[i + 1] = totalLength;
            }
            
            // For nodes (0,0), L(3,4), L(3,10) the lengths are 5 and 6 and acc is [0,5,11].
            // Progress 0.5 gives 5.5, and the backward scan stops at segment 1. subProgress is
            // (5.5-5)/6 ≈ 0.083, and the point is (3,4.5).
            var pointLength = totalLength * progress;//换算为真实位置
            //遍历查找属于哪个线段区
            //默认属于末尾段
            int resultSegmentIndex = nodesLength - 2;
            // The scan runs from the last segment down and stops at the first start at or below
            // pointLength. Where a jump and the next segment share a start, the later segment is
            // picked.
            for (int i = nodesLength - 2; i >= 0; i--)
            {
                if (pointLength >= segmentLengthAcc[i])
                {
                    resultSegmentIndex = i;
                    break;
                }
            }
            if (pointLength < segmentLengthAcc[0])
            {
                resultSegmentIndex = 0;
            }

            var s = nodes[resultSegmentIndex];
            var e = nodes[resultSegmentIndex + 1];
            //该点占本段比例
            var subProgress = segmentLengths[resultSegmentIndex] == 0 ? 0f : (pointLength - segmentLengthAcc[resultSegmentIndex]) / segmentLengths[resultSegmentIndex];
            
            // The end node's type decides the interpolation: C uses its flat Handles array, c uses
            // its four H fields, and every other type, including M and L, uses a straight line.
            if (e is SVGCNode)
            {
                var ce = e as SVGCNode;
                var result = GetCurvePosition(s, ce, subProgress);
                resultX = result.X;
                resultY = result.Y;
            }
            else if (e is SVGcNode)
            {
                var ce = e as SVGcNode;
                var result = GetCurvePosition(s, ce, subProgress);
                resultX = result.X;
                resultY = result.Y;
            }
            else
            {
                var pointS = new System.Numerics.Vector2(s.X, s.Y); 
                var pointE = new System.Numerics.Vector2(e.X, e.Y);
                var result = ((pointE - pointS) * subProgress) + pointS;
                resultX = result.X;
                resultY = result.Y;
            }
        }

        /// <summary>
        /// 获取曲线线段prg地方的位置
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public static System.Numerics.Vector2 GetCurvePosition(SVGBaseNode s, SVGCNode e, float progress)
        {
            // Handles holds x,y pairs, so 4 values give 2 control points and a 4-point cubic. An
            // odd trailing value is dropped by integer division, and empty Handles give a straight
            // line from s to e.
            var l = 2 + e.Handles.Length / 2;
            var ps = new System.Numerics.Vector2[l];
            ps[0] = new System.Numerics.Vector2(s.X, s.Y);
            ps[l - 1] = new System.Numerics.Vector2(e.X, e.Y);

            //从2开始，取handle
            for (int i = 0; i < e.Handles.Length / 2; i++)
            {
                var n = 2 * i;
                var m = n + 1;
                ps[i + 1] = new System.Numerics.Vector2(e.Handles[n], e.Handles[m]);
            }

            var r = BezierCurveHelper.GetPointComplex(ps, progress);
            return r;
        }

        /// <summary>
        /// 获取曲线绘制到end的时候的位置
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public static System.Numerics.Vector2 GetCurvePosition(SVGBaseNode s, SVGcNode e, float progress)
        {
            // This curve is always cubic; it is built from H1X..H2Y and ignores the node's Handles
            // array.
            var ps = new System.Numerics.Vector2[4];
            ps[0] = new System.Numerics.Vector2(s.X, s.Y);
            ps[3] = new System.Numerics.Vector2(e.X, e.Y);

            var p1 = new System.Numerics.Vector2(e.H1X, e.H1Y);
            var p2 = new System.Numerics.Vector2(e.H2X, e.H2Y);

            ps[1] = p1;
            ps[2] = p2;

            var r = BezierCurveHelper.GetPointComplex(ps, progress);
            return r;
        }
    }

    public class SVGMNode : SVGBaseNode
    {
        public override string ToString()
        {
            return FormattableString.Invariant($"M {this.X} {this.Y}");
        }
    }

    public class SVGmNode : SVGBaseNode
    {
        public override string ToString()
        {
            return FormattableString.Invariant($"m {this.X} {this.Y}");
        }
    }

    public class SVGCNode : SVGBaseNode
    {
        /// <summary>
        /// Obsolete with the error flag set to true makes any use of these fields fail to compile,
        /// so handle data lives only in Handles.
        /// </summary>
        [System.Obsolete("请使用Handles", true)]
        public float H1X;
        [System.Obsolete("请使用Handles", true)]
        public float H1Y;
        [System.Obsolete("请使用Handles", true)]
        public float H2X;
        [System.Obsolete("请使用Handles", true)]
        public float H2Y;

        /// <summary>
        /// A flat list of control-point coordinates as x,y pairs, in drawing order between the
        /// previous node and this node's end point.
        /// </summary>
        public float[] Handles;

        public SVGCNode()
        {
            Handles = new float[0];
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"C {string.Join(" ", Handles.Select(h => h.ToString(CultureInfo.InvariantCulture)))} {this.X} {this.Y}");
        }

        /// <summary>
        /// Returns a new array with the x,y pairs in reverse order, each pair keeping x before y;
        /// the even loop swaps x values and the odd loop swaps y values. For [x1,y1,x2,y2,x3,y3],
        /// index 0 swaps with 4 and 1 with 5 while index 2 stays, giving [x3,y3,x2,y2,x1,y1].
        /// Handles itself is not modified.
        /// </summary>
        public float[] GetReverseHandles()
        {
            int handleLength = Handles.Length;
            var handes = new float[Handles.Length];
            Handles.CopyTo(handes, 0);
            //左右换位
            //[0所有下标%4=0和2]和[1所有下标%4=1和3]自己换位
            for (int i = 0; i < handleLength / 2; i += 2)
            {
                int hi = i;
                int reverseHi = handleLength - 2 - hi;
                var h0 = handes[hi];

                handes[hi] = handes[reverseHi];
                handes[reverseHi] = h0;
            }

            for (int i = 1; i < handleLength / 2; i += 2)
            {
                int hi = i;
                int reverseHi = handleLength - hi;
                var h0 = handes[hi];

                handes[hi] = handes[reverseHi];
                handes[reverseHi] = h0;
            }
            return handes;
        }
    }

    public class SVGcNode : SVGBaseNode
    {
        /// <summary>
        /// H1X..H2Y are the two cubic control points read by GetCurvePosition.
        /// </summary>
        public float H1X;
        public float H1Y;
        public float H2X;
        public float H2Y;

        ///两个控制点坐标 C70.8 90.1 18.7-92.9
        public float[] Handles;

        public SVGcNode()
        {
            Handles = new float[0];
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"c {string.Join(" ", Handles.Select(h => h.ToString(CultureInfo.InvariantCulture)))} {this.X} {this.Y}");
        }
    }


    public class SVGLNode : SVGBaseNode
    {
        public override string ToString()
        {
            return FormattableString.Invariant($"L {this.X} {this.Y}");
        }
    }


    public class SVGlNode : SVGBaseNode
    {
        public override string ToString()
        {
            return FormattableString.Invariant($"l {this.X} {this.Y}");
        }
    }

    public class SVGZNode : SVGBaseNode
    {
        public override string ToString()
        {
            // Z still carries X and Y but prints neither, because the close command takes no
            // arguments.
            return "Z";
        }
    }

    public class SVGENode : SVGBaseNode
    {
        public override string ToString()
        {
            return "E";
        }
    }
}
