/*
 * Turns a connector's list of relative path nodes into a PowerPoint freeform between two shapes,
 * and later moves that freeform's points when the shapes change. CreateConnectorShape and
 * LayoutConnectorShape both order the two shapes along the connector's axis. Both then derive a
 * start point, an end point and a span from the shapes' bounds, and scale each node's fractions by
 * that span. CreateConnectorShape records the linked shape ids, type and orientation through
 * ConnectorHelper; LayoutConnectorShape reads the host ids back, so a connector must be created
 * before it is laid out. Subclasses supply the node lists, and GetConnector hands out their shared
 * instances.
 */
using IxtaVan.Desktop.Model;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using ConnectorTools;
using CurveConnectors;
using LineConnectors;
using StraightConnectors;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

namespace Connectors {
    /// <summary>
    /// Base for the connector kinds: a subclass fills the horizontal and vertical node lists in its
    /// constructor and sets Type and Orientation, and the drawing code here only reads them.
    /// </summary>
    abstract class ConnectorBase
    {
        /// <summary>
        /// Protected setters; the subclasses set both properties in the object initialisers of
        /// their static instances.
        /// </summary>
        public ConnectorType Type { get; protected set; }
        public ConnectorOrientation Orientation { get; protected set; }

        /// <summary>
        /// Node lists for the two axes, written only through the protected setters; GetNodes picks
        /// one of them by Orientation.
        /// </summary>
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<BaseSVGNode> horizontalNodes;
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<BaseSVGNode> verticalNodes;
        /// <summary>
        /// Vertical uses the vertical list; every other orientation, Ignore included, gets the
        /// horizontal list, which is null if a subclass never set it.
        /// </summary>
        public List<BaseSVGNode> GetNodes()
        {
            if (Orientation == ConnectorOrientation.Vertical)
                return GetVerticalNodes();
            else if (Orientation == ConnectorOrientation.Horizontal)
                return GetHorizontalNodes();
            else
                return GetHorizontalNodes();
        }

        protected List<BaseSVGNode> GetHorizontalNodes() {
            return horizontalNodes;
        }
        protected void SetHorizontalNodes(List<BaseSVGNode> c) {
            horizontalNodes = c;
        }
        protected List<BaseSVGNode> GetVerticalNodes() {
            return verticalNodes;
        }
        protected void SetVerticalNodes(List<BaseSVGNode> c) {
            verticalNodes = c;
        }

        /// <summary>
        /// Builds a new freeform in the given shapes collection, running from one shape to the
        /// other. It tags the freeform and both shapes through ConnectorHelper and returns it, or
        /// returns null with nothing built when there are no nodes.
        /// </summary>
        public virtual Shape CreateConnectorShape(Microsoft.Office.Interop.PowerPoint.Shapes shapes, Shape shp1, Shape shp2) {
            if (GetNodes() == null)
                return null;
            else {
                if (GetNodes().Count == 0)
                    return null;
            }

            Shape first = null;
            Shape second = null;
            // first is the shape whose centre lies further left (Horizontal, Ignore) or higher
            // (Vertical), so the path is always built in increasing axis order; equal centres make
            // shp2 the first.
            if (Orientation == ConnectorOrientation.Horizontal || Orientation == ConnectorOrientation.Ignore) {
                if (shp1.Left + shp1.Width / 2 < shp2.Left + shp2.Width / 2) {
                    first = shp1;
                    second = shp2;
                }
                else {
                    first = shp2;
                    second = shp1;
                }
            }
            else if (Orientation == ConnectorOrientation.Vertical) {
                if (shp1.Top + shp1.Height / 2 < shp2.Top + shp2.Height / 2) {
                    first = shp1;
                    second = shp2;
                }
                else {
                    first = shp2;
                    second = shp1;
                }
            }

            float firstLeft = first.Left;
            float firstRight = first.Left + first.Width;
            float firstTop = first.Top;
            float firstBottom = first.Top + first.Height;
            float firstCenterX = first.Left + first.Width / 2;
            float firstCenterY = first.Top + first.Height / 2;

            float secondLeft = second.Left;
            float secondRight = second.Left + second.Width;
            float secondTop = second.Top;
            float secondBottom = second.Top + second.Height;
            float secondCenterX = second.Left + second.Width / 2;
            float secondCenterY = second.Top + second.Height / 2;

            float spanX = 0;
            float spanY = 0;
            float startX = 0;
            float startY = 0;
            float endX = 0;
            float endY = 0;
            // Horizontal runs from first's right edge to second's left edge at their vertical
            // centres. For example, first at Left 100, Width 50 with centre Y 20, and second at
            // Left 300 with centre Y 110, give start (150, 20), end (300, 110), spanX 150 and
            // spanY 90.
            if (Orientation == ConnectorOrientation.Horizontal) {
                spanX = System.Math.Abs(secondLeft - firstRight);
                spanY = System.Math.Abs(secondCenterY - firstCenterY);
                startX = firstRight;
                startY = firstCenterY;
                endX = secondLeft;
                endY = secondCenterY;
            }
            else if (Orientation == ConnectorOrientation.Vertical) {
                // Vertical runs from first's bottom edge to second's top edge at their horizontal
                // centres; Ignore, below, joins the two centres directly.
                spanX = System.Math.Abs(secondCenterX - firstCenterX);
                spanY = System.Math.Abs(secondTop - firstBottom);
                startX = firstCenterX;
                startY = firstBottom;
                endX = secondCenterX;
                endY = secondTop;
            }
            else if (Orientation == ConnectorOrientation.Ignore) {
                spanX = System.Math.Abs(secondCenterX - firstCenterX);
                spanY = System.Math.Abs(secondCenterY - firstCenterY);
                startX = firstCenterX;
                startY = firstCenterY;
                endX = secondCenterX;
                endY = secondCenterY;
            }

            // The freeform's first vertex is the start point, which stands for the first node of
            // the list.
            FreeformBuilder builder = shapes.BuildFreeform(MsoEditingType.msoEditingCorner, startX, startY);

            // The first node is skipped because BuildFreeform has already placed it as the start
            // point; in every shown connector it is a LineSVGNode at (0, 0), which maps to that
            // start.
            foreach (var node in GetNodes().Skip(1))
            {
                if (node is CurveSVGNode)
                {
                    var nodeObj = node as CurveSVGNode;
                    builder.AddNodes(MsoSegmentType.msoSegmentCurve, MsoEditingType.msoEditingCorner,
                            startX + spanX * nodeObj.CX1,
                            startY + spanY * nodeObj.CY1,
                            startX + spanX * nodeObj.EX + spanX * nodeObj.CX2,
                            startY + spanY * nodeObj.EY + spanY * nodeObj.CY2,
                            startX + spanX * nodeObj.EX,
                            startY + spanY * nodeObj.EY);
                }
                else if (node is DynamicCurveSVGNode)
                {
                    var nodeObj = node as DynamicCurveSVGNode;
                    // A curve ending exactly at the end point, with the first control point offset
                    // from the start and the second offset from the end by fractions of the span.
                    // With CX1 0.5, CX2 -0.5 and the spans above, both control points sit at X
                    // 225, one at Y 20 and one at Y 110, giving an S-shaped bend.
                    builder.AddNodes(MsoSegmentType.msoSegmentCurve, MsoEditingType.msoEditingCorner,
                            startX + spanX * nodeObj.CX1,
                            startY + spanY * nodeObj.CY1,
                            endX + spanX * nodeObj.CX2,
                            endY + spanY * nodeObj.CY2,
                            endX,
                            endY);
                }
                else if (node is LineSVGNode)
                {
                    var nodeObj = node as LineSVGNode;
                    // A line to a point placed by fractions of the span from the start; the four
                    // trailing zeros are ignored for line segments.
                    builder.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto,
                            startX + spanX * nodeObj.X,
                            startY + spanY * nodeObj.Y,
                            0, 0, 0, 0);
                }
                else if (node is DynamicLineSVGNode)
                {
                    var nodeObj = node as DynamicLineSVGNode;
                    // A line straight to the end point; this node carries no coordinates of its
                    // own.
                    builder.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto,
                            endX,
                            endY,
                            0, 0, 0, 0);
                }
                else if (node is DynamicStraightSVGNode)
                {
                    var nodeObj = node as DynamicStraightSVGNode;
                    // Three line segments: out from the start by CX1, CY1 of the span, across to a
                    // point offset from the end by CX2, CY2, then into the end. With the
                    // horizontal values 0.5 and -0.5 and the spans above, the bends fall at (225,
                    // 20) and (225, 110).
                    builder.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto,
                            startX + spanX * nodeObj.CX1,
                            startY + spanY * nodeObj.CY1,
                            0, 0, 0, 0);
                    builder.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto,
                            endX + spanX * nodeObj.CX2,
                            endY + spanY * nodeObj.CY2,
                            0, 0, 0, 0);
                    builder.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto,
                            endX,
                            endY,
                            0, 0, 0, 0);
                }
            }
            Shape connector = builder.ConvertToShape();
            // Stores both linked ids on the connector with shp1 first; LayoutConnectorShape relies
            // on that order to tell which shape was shp1.
            ConnectorHelper.SetConnectorHostIds(connector, new int[] { shp1.Id, shp2.Id });
            // Each shape also records the other: shp1 receives shp2's id, and shp2 receives shp1's
            // id negated, so the two entries differ in sign.
            ConnectorHelper.AddHostedShapeIds(shp1, new int[] { shp2.Id });
            ConnectorHelper.AddHostedShapeIds(shp2, new int[] { -shp1.Id });
            ConnectorHelper.SetConnectorType(connector, Type);
            ConnectorHelper.SetConnectorOrientation(connector, Orientation);

            // Rotation is set to 180 when shp1 was not the first, that is when the path was built
            // from shp2's side. The else branch serves both Vertical and Ignore, so for Ignore
            // this choice follows the vertical centres even though first was picked by the
            // horizontal ones.
            if (Orientation == ConnectorOrientation.Horizontal)
            {
                if (shp1.Left + shp1.Width / 2 > shp2.Left + shp2.Width / 2)
                    connector.Rotation = 180;
            }
            else
            {
                if (shp1.Top + shp1.Height / 2 > shp2.Top + shp2.Height / 2)
                    connector.Rotation = 180;
            }
            return connector;
        }

        /// <summary>
        /// Moves the nodes of a connector made by CreateConnectorShape to fit the shapes' current
        /// bounds, using the same anchors and spans, and returns that same connector, or null when
        /// there are no nodes.
        /// </summary>
        public virtual Shape LayoutConnectorShape(Microsoft.Office.Interop.PowerPoint.Shape shp1, Microsoft.Office.Interop.PowerPoint.Shape shp2, Microsoft.Office.Interop.PowerPoint.Shape connector)
        {
            if (GetNodes() == null)
                return null;
            else {
                if (GetNodes().Count == 0)
                    return null;
            }

            // Host ids were stored with shp1 first, so the arguments are swapped when they arrive
            // in the other order, which keeps the final rotation test as it was at creation; the
            // stored list must hold at least one id.
            int[] hostIds = ConnectorHelper.GetConnectorHostIds(connector).ToArray();
            if (shp1.Id != hostIds[0])
            {
                var temp = shp1;
                shp1 = shp2;
                shp2 = temp;
                temp = null;
            }

            Shape first = null;
            Shape second = null;
            // Rotation is cleared before any node moves so the new positions go onto an unturned
            // shape; it is set again at the end only if still needed.
            connector.Rotation = 0;
            if (Orientation == ConnectorOrientation.Horizontal || Orientation == ConnectorOrientation.Ignore)
            {
                if (shp1.Left + shp1.Width / 2 < shp2.Left + shp2.Width / 2)
                {
                    first = shp1;
                    second = shp2;
                }
                else
                {
                    first = shp2;
                    second = shp1;
                }
            }
            else if (Orientation == ConnectorOrientation.Vertical)
            {
                if (shp1.Top + shp1.Height / 2 < shp2.Top + shp2.Height / 2)
                {
                    first = shp1;
                    second = shp2;
                }
                else
                {
                    first = shp2;
                    second = shp1;
                }
            }

            float firstLeft = first.Left;
            float firstRight = first.Left + first.Width;
            float firstTop = first.Top;
            float firstBottom = first.Top + first.Height;
            float firstCenterX = first.Left + first.Width / 2;
            float firstCenterY = first.Top + first.Height / 2;

            float secondLeft = second.Left;
            float secondRight = second.Left + second.Width;
            float secondTop = second.Top;
            float secondBottom = second.Top + second.Height;
            float secondCenterX = second.Left + second.Width / 2;
            float secondCenterY = second.Top + second.Height / 2;

            float spanX = 0;
            float spanY = 0;
            float startX = 0;
            float startY = 0;
            float endX = 0;
            float endY = 0;
            if (Orientation == ConnectorOrientation.Horizontal)
            {
                spanX = System.Math.Abs(secondLeft - firstRight);
                spanY = System.Math.Abs(secondCenterY - firstCenterY);
                startX = firstRight;
                startY = firstCenterY;
                endX = secondLeft;
                endY = secondCenterY;
            }
            else if (Orientation == ConnectorOrientation.Vertical)
            {
                spanX = System.Math.Abs(secondCenterX - firstCenterX);
                spanY = System.Math.Abs(secondTop - firstBottom);
                startX = firstCenterX;
                startY = firstBottom;
                endX = secondCenterX;
                endY = secondTop;
            }
            else if (Orientation == ConnectorOrientation.Ignore)
            {
                spanX = System.Math.Abs(secondCenterX - firstCenterX);
                spanY = System.Math.Abs(secondCenterY - firstCenterY);
                startX = firstCenterX;
                startY = firstCenterY;
                endX = secondCenterX;
                endY = secondCenterY;
            }

            // Index into connector.Nodes, which starts at 1; a curve segment takes three entries
            // (two control points and its end) and a line takes one, so id advances by 3 or 1 to
            // stay in step with the vertices added at creation.
            int id = 1;
            // Unlike creation, the first node is not skipped: the leading LineSVGNode at (0, 0)
            // moves node 1, the freeform's starting vertex, to the new start point.
            foreach (var node in GetNodes())
            {
                if (node is DynamicCurveSVGNode)
                {
                    var nodeObj = node as DynamicCurveSVGNode;
                    // Same control and end points as in CreateConnectorShape, written to the curve
                    // segment's three entries.
                    connector.Nodes.SetPosition(id, startX + nodeObj.CX1 * spanX,
                        startY + nodeObj.CY1 * spanY);
                    connector.Nodes.SetPosition(id + 1, endX + nodeObj.CX2 * spanX,
                        endY + nodeObj.CY2 * spanY);
                    connector.Nodes.SetPosition(id + 2, endX, endY);
                    id += 3;
                }
                else if (node is CurveSVGNode)
                {
                    var nodeObj = node as CurveSVGNode;
                    connector.Nodes.SetPosition(id, startX + nodeObj.CX1 * spanX,
                        startY + nodeObj.CY1 * spanY);
                    connector.Nodes.SetPosition(id + 1, startX + nodeObj.EX * spanX + nodeObj.CX2 * spanX,
                        startY + nodeObj.EY * spanY + nodeObj.CY2 * spanY);
                    connector.Nodes.SetPosition(id + 2, startX + nodeObj.EX * spanX,
                        startY + nodeObj.EY * spanY);
                    id += 3;
                }
                else if (node is LineSVGNode)
                {
                    var nodeObj = node as LineSVGNode;
                    connector.Nodes.SetPosition(id, startX + nodeObj.X * spanX,
                        startY + nodeObj.Y * spanY);
                    id += 1;
                }
                else if (node is DynamicLineSVGNode)
                {
                    var nodeObj = node as DynamicLineSVGNode;
                    connector.Nodes.SetPosition(id, endX,
                        endY);
                    id += 1;
                }
                else if (node is DynamicStraightSVGNode)
                {
                    var nodeObj = node as DynamicStraightSVGNode;
                    connector.Nodes.SetPosition(id, startX + nodeObj.CX1 * spanX,
                        startY + nodeObj.CY1 * spanY);
                    connector.Nodes.SetPosition(id + 1, endX + nodeObj.CX2 * spanX,
                        endY + nodeObj.CY2 * spanY);
                    connector.Nodes.SetPosition(id + 2, endX, endY);
                }
            }
            // Same rotation rule as at creation, applied after the reset above.
            if (Orientation == ConnectorOrientation.Horizontal)
            {
                if (shp1.Left + shp1.Width / 2 > shp2.Left + shp2.Width / 2)
                    connector.Rotation = 180;
            }
            else
            {
                if (shp1.Top + shp1.Height / 2 > shp2.Top + shp2.Height / 2)
                    connector.Rotation = 180;
            }
            return connector;
        }

        /// <summary>
        /// Maps a type and orientation to a shared instance built once by a static constructor.
        /// Ignore always yields the unoriented line whatever the type; any other unmatched pair, or
        /// an unknown type, yields null.
        /// </summary>
        public static ConnectorBase GetConnector(ConnectorType c, ConnectorOrientation d)
        {
            if (d == ConnectorOrientation.Ignore)
                return LineConnector.GetUnorientedLine();
            if (c == ConnectorType.Curve)
            {
                if (d == ConnectorOrientation.Horizontal)
                    return CurveConnector.GetHorizontalCurve();
                else if (d == ConnectorOrientation.Vertical)
                    return CurveConnector.GetVerticalCurve();
            }
            else if (c == ConnectorType.Line)
            {
                if (d == ConnectorOrientation.Horizontal)
                    return LineConnector.GetHorizontalLine();
                else if (d == ConnectorOrientation.Vertical)
                    return LineConnector.GetVerticalLine();
            }
            else if (c == ConnectorType.Straight)
            {
                if (d == ConnectorOrientation.Horizontal)
                    return StraightConnector.GetHorizontalStraight();
                else if (d == ConnectorOrientation.Vertical)
                    return StraightConnector.GetVerticalStraight();
            }
            return null;
        }
    }
}
