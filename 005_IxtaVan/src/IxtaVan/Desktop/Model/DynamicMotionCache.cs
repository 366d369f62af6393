/*
 * Keeps a static list of records, each linking a motion-path effect to an anchor on two shapes,
 * and rewrites the effect's path whenever those shapes may have moved. Shape selections and size
 * changes reach UpdateMotions. It updates the valid records that involve those shapes and removes
 * records whose shapes or effect can no longer be read. UpdateMotionRecord measures the offset
 * between the two anchors, scales it by the slide width and height, and writes a straight-line
 * path. AddMotionRelationship registers a record and draws its path at once, and both event
 * handlers do nothing while IsEnable is false.
 */
using IxtaVan.Core;
using IxtaVan.Core.PPTNative;

using Microsoft.Office.Interop.PowerPoint;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using static IxtaVan.Core.Visitor;
using Application = Microsoft.Office.Interop.PowerPoint.Application;

namespace IxtaVan.Desktop.Model
{
    public static partial class DynamicMotionCache
    {
        /// <summary>
        /// Runs once before the class is first used: updates are switched on and the record list is
        /// created before the presentation callback runs, so the list already exists when that
        /// callback executes.
        /// </summary>
        static DynamicMotionCache()
        {
            IsEnable = true;
            motionRecords = new List<DynamicMotionRecord>();
            RunMacroForPresentation(args =>
            {
                InitializeForPresentation(args);
            });
        }

        /// <summary>
        /// Turning this back on does not catch up on shapes changed while it was off; their paths
        /// wait for the next selection or resize.
        /// </summary>
        public static bool IsEnable { get; set; }

        private static void Application_WindowSelectionChange(Selection selection)
        {
            if (!IsEnable) return;
            // Only shape selections are handled; any other selection type returns at once.
            if (selection.Type != PpSelectionType.ppSelectionShapes) return;
            RunMacroForShape(args =>
            {
                UpdateMotions(args.ShapeRange);
            });
        }

        private static void Application_AfterShapeSizeChange(Shape shape)
        {
            if (!IsEnable) return;
            UpdateMotions(new[] { shape });
        }

        /// <summary>
        /// A copy is iterated, and invalid records are collected in vaildRecords and removed after
        /// the loop, because a List can't be changed while it is being enumerated. A record linked
        /// to two of the given shapes is updated twice.
        /// </summary>
        private static void UpdateMotions(IEnumerable<Shape> shapes)
        {
            List<DynamicMotionRecord> tempRecords = new List<DynamicMotionRecord>(motionRecords);
            List<DynamicMotionRecord> vaildRecords = new List<DynamicMotionRecord>();
            foreach (DynamicMotionRecord record in tempRecords)
            {
                if (record.IsValid)
                {
                    foreach (Shape shape in shapes)
                    {
                        if (record.HasShape(shape))
                        {
                            UpdateMotionRecord(record);
                        }
                    }

                }
                else
                {
                    vaildRecords.Add(record);
                }
            }
            foreach (DynamicMotionRecord vaildRecord in vaildRecords)
            {
                motionRecords.Remove(vaildRecord);
            }
        }

        private static IEnumerable<DynamicMotionRecord> GetRelationshipByShape(Shape shape)
        {
            DeleteInvaildMotions();
            // The query is lazy: it runs when enumerated, so it sees the list as it is at that
            // time, and the list must not be modified during that enumeration.
            return motionRecords.Where((record) => record.FromShape == shape || record.ToShape == shape);
        }

        /// <summary>
        /// Builds a path from the origin to the difference of the points, e.g. (10, 20) to (40, 60)
        /// gives "M 0 0 L 30 40".
        /// </summary>
        private static string t_GetMotionPathBuilder(float x1, float y1, float x2, float y2)
        {
            return t_GetMotionPathBuilder(x2 - x1, y2 - y1);
        }
        private static string t_GetMotionPathBuilder(float x, float y)
        {
            return $"M 0 0 L {x} {y}";
        }
        /// <summary>
        /// Returns the anchor's position relative to the shape's top-left corner; for a 100 × 50
        /// shape, Right gives (100, 25). Any other anchor value throws.
        /// </summary>
        private static Point t_GetAnchorChoosedLocal(Shape shape, ReferenceSystem.AnchorType anchor)
        {
            switch (anchor)
            {
                case ReferenceSystem.AnchorType.Center:
                    return new Point(shape.Width / 2, shape.Height / 2);
                case ReferenceSystem.AnchorType.LeftTop:
                    return new Point(0, 0);
                case ReferenceSystem.AnchorType.Top:
                    return new Point(shape.Width / 2, 0);
                case ReferenceSystem.AnchorType.RightTop:
                    return new Point(shape.Width, 0);
                case ReferenceSystem.AnchorType.Right:
                    return new Point(shape.Width, shape.Height / 2);
                case ReferenceSystem.AnchorType.RightBottom:
                    return new Point(shape.Width, shape.Height);
                case ReferenceSystem.AnchorType.Bottom:
                    return new Point(shape.Width / 2, shape.Height);
                case ReferenceSystem.AnchorType.LeftBottom:
                    return new Point(0, shape.Height);
                case ReferenceSystem.AnchorType.Left:
                    return new Point(0, shape.Height / 2);
                default:
                    throw new System.Exception("无法找到相对应锚点信息。");
            }
        }
        private static Point t_GetAnchorChoosedGlobal(Shape shape, ReferenceSystem.AnchorType anchor)
        {
            Point anchorLocalPoint = t_GetAnchorChoosedLocal(shape, anchor);
            // Moves the local anchor into slide coordinates: the same shape at Left 200, Top 100
            // puts Right at (300, 125).
            return anchorLocalPoint + new Vector(shape.Left, shape.Top);
        }

        public static void UpdateMotionRecord(DynamicMotionRecord record)
        {
            if (record.IsValid)
            {
                RunMacroForPresentation(args =>
                {
                    Effect motionEffect = record.MotionEffect;
                    // Behaviors is a 1-based COM collection, so index 1 is the first behavior. The
                    // count check guards that index, and nothing is written unless that first
                    // behavior is a motion.
                    if (motionEffect.Behaviors.Count == 0) return;
                    AnimationBehavior behavior = motionEffect.Behaviors[1];
                    if (behavior.Type != MsoAnimType.msoAnimTypeMotion) return;
                    Shape fromShape = record.FromShape;
                    Shape toShape = record.ToShape;
                    ReferenceSystem.AnchorType fromAnchor = record.FromAnchor;
                    ReferenceSystem.AnchorType toAnchor = record.ToAnchor;
                    ReferenceSystem.GetTransfrom(fromShape, fromAnchor, out Point fromPos);
                    ReferenceSystem.GetTransfrom(toShape, toAnchor, out Point toPos);
                    Vector motionVector = toPos - fromPos;
                    PageSetup pageSetup = args.ActivePresentation.PageSetup;
                    float slideWidth = pageSetup.SlideWidth;
                    float slideHeight = pageSetup.SlideHeight;
                    MotionEffect motion = behavior.MotionEffect;
                    // Path coordinates are written as fractions of the slide size, rounded to five
                    // places: an offset of (240, 135) on a 960 × 540 slide becomes 0.25, 0.25.
                    double x = System.Math.Round(motionVector.X / slideWidth, 5);
                    double y = System.Math.Round(motionVector.Y / slideHeight, 5);
                    switch (record.MotionDirection)
                    {
                        case MotionDirection.AsStart:
                            // The path starts at the shape's current position (0 0) and ends at
                            // the anchor offset.
                            motion.Path = System.FormattableString.Invariant($"M 0 0 L {x} {y}");
                            break;
                        case MotionDirection.AsEnd:
                            motion.Path = System.FormattableString.Invariant($"M {-x} {-y} L 0 0");
                            break;
                    }
                });
            }
        }

        public static void AddMotionRelationship(DynamicMotionRecord record)
        {
            // No duplicate check is made: adding the same record twice stores it twice, and the
            // path is written immediately.
            motionRecords.Add(record);

            UpdateMotionRecord(record);
        }

        private static void DeleteMotionRelationship(DynamicMotionRecord record)
        {
            motionRecords.Remove(record);
        }

        private static void DeleteInvaildMotions()
        {
            motionRecords.RemoveAll((record) => !record.IsValid);
        }

        private static readonly List<DynamicMotionRecord> motionRecords;

        /// <summary>
        /// Chooses which of FromShape and ToShape the start and end getters return.
        /// </summary>
        public enum MotionDirection
        {
            AsStart,

            AsEnd
        }

        public class DynamicMotionRecord
        {
            public DynamicMotionRecord(Shape fromShape, Shape toShape, Effect motionEffect, ReferenceSystem.AnchorType fromAnchor, ReferenceSystem.AnchorType toAnchor, MotionDirection motionDirection)
            {
                MotionEffect = null;
                MotionDirection = MotionDirection.AsStart;

                this.FromShape = fromShape;
                this.ToShape = toShape;
                this.MotionEffect = motionEffect;
                this.FromAnchor = fromAnchor;
                this.ToAnchor = toAnchor;
                this.MotionDirection = motionDirection;
            }

            /// <summary>
            /// Casts the integers without checking that they name a defined anchor.
            /// </summary>
            public DynamicMotionRecord(Shape fromShape, Shape toShape, Effect motionEffect, int fromAnchor, int toAnchor, MotionDirection motionDirection)
                : this(fromShape, toShape, motionEffect, (ReferenceSystem.AnchorType)fromAnchor, (ReferenceSystem.AnchorType)toAnchor, motionDirection)
            { }

            public Shape FromShape;
            public Shape ToShape;
            public Effect MotionEffect;

            public ReferenceSystem.AnchorType FromAnchor;
            public ReferenceSystem.AnchorType ToAnchor;
            public MotionDirection MotionDirection;

            public Shape GetStartShape()
            {
                // AsStart makes FromShape the start and ToShape the end, and AsEnd swaps them. The
                // anchor getters below follow the same rule.
                return MotionDirection == MotionDirection.AsStart ? FromShape : ToShape;
            }
            public Shape GetEndShape()
            {
                return MotionDirection == MotionDirection.AsEnd ? FromShape : ToShape;
            }
            public bool HasShape(Shape shape)
            {
                return FromShape == shape || ToShape == shape;
            }
            public ReferenceSystem.AnchorType GetStartAnchorType()
            {
                return MotionDirection == MotionDirection.AsStart ? FromAnchor : ToAnchor;
            }
            public ReferenceSystem.AnchorType GetEndAnchorType()
            {
                return MotionDirection == MotionDirection.AsEnd ? FromAnchor : ToAnchor;
            }

            public MotionEffect GetCoreMotionEffect()
            {
                // Returns null when there is no effect or when its first behavior isn't a motion.
                if (MotionEffect == null) return null;
                if (MotionEffect.Behaviors[1].Type != MsoAnimType.msoAnimTypeMotion) return null;
                return MotionEffect.Behaviors[1].MotionEffect;
            }
            /// <summary>
            ///     验证方法是否有效，例如，连接的图形已被删除。
            /// </summary>
            /// <returns>验证。</returns>
            public bool IsValid
            {
                get
                {
                    // Any exception counts as invalid, including a NullReferenceException when a
                    // shape or the effect is null, so a record built with a null effect is always
                    // invalid.
                    try
                    {
                        int a = FromShape.Id;
                        int b = ToShape.Id;
                        int i = MotionEffect.Index;
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }
            }
        }
    }
}
