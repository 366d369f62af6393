/*
 * Adds motion-path animations that move shapes on a PowerPoint slide between each other's centres.
 * Each method adds an effect to the slide's main sequence, triggered with the previous effect. It
 * then overwrites the first behavior's motion with a path built from shape centres divided by the
 * slide width and height. Path coordinates are therefore fractions of the slide, measured from the
 * shape's starting point. GetPoint, GetVectorList and PointsToPath together build the closed loop
 * used by MakeMotionPathEx.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Arranging
{
    static class PowerPointAnimator
    {
        /// <summary>
        /// Makes two shapes swap places at the same time. Each gets a straight path to the other's
        /// centre, and the second path is the negation of the first.
        /// </summary>
        public static void Line(Presentation ppt, Slide ppSlide, Shape shape1, Shape shape2)
        {
            if (ppSlide == null || shape1 == null || shape2 == null)
                return;
            var mainSeq = ppSlide.TimeLine.MainSequence;
            var shape1MEffect = mainSeq.AddEffect(shape1, PowerPoint.MsoAnimEffect.msoAnimEffectPathRight, PowerPoint.MsoAnimateByLevel.msoAnimateLevelNone, PowerPoint.MsoAnimTriggerType.msoAnimTriggerWithPrevious);
            var shape2MEffect = mainSeq.AddEffect(shape2, PowerPoint.MsoAnimEffect.msoAnimEffectPathRight, PowerPoint.MsoAnimateByLevel.msoAnimateLevelNone, PowerPoint.MsoAnimTriggerType.msoAnimTriggerWithPrevious);
            float x0 = shape1.Left + shape1.Width / 2;
            float x1 = shape2.Left + shape2.Width / 2;
            float y0 = shape1.Top + shape1.Height / 2;
            float y1 = shape2.Top + shape2.Height / 2;
            var slideW = ppt.PageSetup.SlideWidth;
            var slideH = ppt.PageSetup.SlideHeight;
            // Dividing by the slide size turns points into slide fractions. Example: on a 960 by
            // 540 slide, centres (240,135) and (720,405) become (0.25,0.25) and (0.75,0.75).
            // Shape1 then gets M 0 0 L 0.5 0.5 and shape2 gets M 0 0 L -0.5 -0.5.
            x0 /= slideW;
            y0 /= slideH;
            x1 /= slideW;
            y1 /= slideH;
            // Behaviors is a 1-based COM collection, so index 1 is the effect's first behavior.
            shape1MEffect.Behaviors[1].MotionEffect.Path = String.Format(CultureInfo.InvariantCulture, "M 0 0 L {0} {1}", x1 - x0, y1 - y0);
            shape2MEffect.Behaviors[1].MotionEffect.Path = String.Format(CultureInfo.InvariantCulture, "M 0 0 L {0} {1}", x0 - x1, y0 - y1);
        }

        /// <summary>
        /// Moves only shape1 in a straight line to shape2's centre; shape2 gets no effect.
        /// </summary>
        public static void MakeMotionPath2(Presentation ppt, Slide ppSlide, Shape shape1, Shape shape2)
        {
            if (ppSlide == null || shape1 == null || shape2 == null)
                return;
            var mainSeq = ppSlide.TimeLine.MainSequence;
            var shape1MEffect = mainSeq.AddEffect(shape1, PowerPoint.MsoAnimEffect.msoAnimEffectPathRight, PowerPoint.MsoAnimateByLevel.msoAnimateLevelNone, PowerPoint.MsoAnimTriggerType.msoAnimTriggerWithPrevious);

            float x0 = shape1.Left + shape1.Width / 2;
            float x1 = shape2.Left + shape2.Width / 2;
            float y0 = shape1.Top + shape1.Height / 2;
            float y1 = shape2.Top + shape2.Height / 2;
            var slideW = ppt.PageSetup.SlideWidth;
            var slideH = ppt.PageSetup.SlideHeight;
            x0 /= slideW;
            y0 /= slideH;
            x1 /= slideW;
            y1 /= slideH;
            shape1MEffect.Behaviors[1].MotionEffect.Path = String.Format(CultureInfo.InvariantCulture, "M 0 0 L {0} {1}", x1 - x0, y1 - y0);
        }
        public static void TriangleLine1(Presentation ppt, Slide ppSlide, Shape shape1, Shape shape2)
        {
            if (ppSlide == null || shape1 == null || shape2 == null)
                return;
            var mainSeq = ppSlide.TimeLine.MainSequence;
            var shape1MEffect = mainSeq.AddEffect(shape1, PowerPoint.MsoAnimEffect.msoAnimEffectPathRight, PowerPoint.MsoAnimateByLevel.msoAnimateLevelNone, PowerPoint.MsoAnimTriggerType.msoAnimTriggerWithPrevious);

            float x0 = shape1.Left + shape1.Width / 2;
            float x1 = shape2.Left + shape2.Width / 2;
            float y0 = shape1.Top + shape1.Height / 2;
            float y1 = shape2.Top + shape2.Height / 2;
            var slideW = ppt.PageSetup.SlideWidth;
            var slideH = ppt.PageSetup.SlideHeight;
            x0 /= slideW;
            y0 /= slideH;
            x1 /= slideW;
            y1 /= slideH;
            // Ends at the same point as MakeMotionPath2, but in two segments that meet at the
            // midpoint. For example, an offset of (0.5, 0.5) gives L 0.25 0.25 L 0.5 0.5.
            shape1MEffect.Behaviors[1].MotionEffect.Path = String.Format(CultureInfo.InvariantCulture, "M 0 0 L {0} {1} L {2} {3}", (x1-x0)/2,(y1-y0)/2, x1 - x0, y1 - y0);
        }

        /// <summary>
        /// Gives every shape a closed path through all shape centres in list order, starting from
        /// its own centre. All shapes therefore move around the same loop together, each shifted by
        /// one position.
        /// </summary>
        public static void MakeMotionPathEx(Presentation ppt, Slide ppSlide, IList<Shape> shapes)
        {
            var mainSeq = ppSlide.TimeLine.MainSequence;

            var slideW = ppt.PageSetup.SlideWidth;
            var slideH = ppt.PageSetup.SlideHeight;
            var points = GetPoint(shapes, slideW, slideH);
            for (int l = shapes.Count, beginIndex = 0; beginIndex < l; beginIndex++)
            {
                var shape = shapes[beginIndex];
                var vectors = GetVectorList(points, beginIndex);
                var shapeMEffect = mainSeq.AddEffect(shape, PowerPoint.MsoAnimEffect.msoAnimEffectPathSquare, PowerPoint.MsoAnimateByLevel.msoAnimateLevelNone, PowerPoint.MsoAnimTriggerType.msoAnimTriggerWithPrevious);
                shapeMEffect.Behaviors[1].MotionEffect.Path = PointsToPath(vectors);
            }
        }

        /// <summary>
        /// Returns shape centres as fractions of the slide width and height, in the same order as
        /// shapes.
        /// </summary>
        static IList<Vector> GetPoint(IList<Shape> shapes, float slideW, float slideH)
        {
            var pointsAtPercent = new List<Vector>();
            foreach (var shape in shapes)
            {
                float x0 = (shape.Left + shape.Width / 2);
                float y0 = (shape.Top + shape.Height / 2);
                x0 /= slideW;
                y0 /= slideH;
                pointsAtPercent.Add(new Vector(x0, y0));
            }
            return pointsAtPercent;
        }
        /// <summary>
        /// Rotates the list so it begins at start and wraps around. Example: A, B, C with start 1
        /// gives B, C, A. An empty list gives an empty result.
        /// </summary>
        public static IList<Vector> GetVectorList(IList<Vector> shapes, int start)
        {
            var L = shapes.Count;
            List<Vector> vectors = new List<Vector>();
            for (int i = 0; i < L; i++)
            {
                vectors.Add(shapes[(start + i) % L]);
            }
            return vectors;
        }
        /// <summary>
        /// Uses relative lowercase l segments between consecutive points, so motion begins at the
        /// shape's current position, and Z closes the loop back to it. Example: B, C, A gives M 0 0
        /// l (C-B) l (A-C) Z. Fewer than two points give M 0 0 Z.
        /// </summary>
        public static string PointsToPath(IList<Vector> points)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("M 0 0 ");
            for (int i = 0; i < points.Count - 1; i++)
            {
                var point1 = points[i];
                var point2 = points[i + 1];
                sb.Append(string.Format(CultureInfo.InvariantCulture, "l {0} {1} ", point2.X - point1.X, point2.Y - point1.Y));
            }
            sb.Append("Z");
            return sb.ToString();
        }

        /// <summary>
        /// Moves shape1 to shape2's centre through the motion's ByX and ByY offsets instead of a
        /// path string. The fractions are multiplied by 100, so half the slide width becomes 50.
        /// </summary>
        public static void Drag(Presentation ppt, Slide ppSlide, Shape shape1, Shape shape2)
        {
            if (ppSlide == null || shape1 == null || shape2 == null)
                return;
            var mainSeq = ppSlide.TimeLine.MainSequence;
            var slideW = ppt.PageSetup.SlideWidth;
            var slideH = ppt.PageSetup.SlideHeight;

            var shape1MEffect = mainSeq.AddEffect(shape1, PowerPoint.MsoAnimEffect.msoAnimEffectPathRight, PowerPoint.MsoAnimateByLevel.msoAnimateLevelNone, PowerPoint.MsoAnimTriggerType.msoAnimTriggerWithPrevious);
            float x0 = shape1.Left + shape1.Width / 2;
            float x1 = shape2.Left + shape2.Width / 2;
            float y0 = shape1.Top + shape1.Height / 2;
            float y1 = shape2.Top + shape2.Height / 2;
            x0 /= slideW;
            y0 /= slideH;
            x1 /= slideW;
            y1 /= slideH;
            shape1MEffect.Behaviors[1].MotionEffect.ByX = (x1 - x0) * 100;
            shape1MEffect.Behaviors[1].MotionEffect.ByY = (y1 - y0) * 100;
            shape1MEffect.Behaviors[1].MotionEffect.Path = null;
        }


    }
}
