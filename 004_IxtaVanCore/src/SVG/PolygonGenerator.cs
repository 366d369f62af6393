/*
 * Draws a freeform PowerPoint shape from an SVG path string or from nodes that are already parsed.
 * The first node starts the freeform through Shapes.BuildFreeform. Each later node appends one
 * segment through AddNodes, and ConvertToShape finally adds the finished shape to the collection.
 * Curve nodes pass their two control handles followed by the end point; every other node becomes a
 * straight line to its X and Y.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System.Numerics;
using Point = IxtaVan.Core.SVG.Point;

namespace IxtaVan.Core.SVG
{
    public static class PolygonGenerator
    {
        public static void CreatePolygon(Shapes shapes, string path)
        {
            // SVGPathAnalyzer.PrasePath turns the path text into nodes, which go straight to the
            // overload below.
            var nodes = SVGPathAnalyzer.PrasePath(path);
            PolygonGenerator.CreatePolygon(shapes, nodes);
        }

        public static void CreatePolygon(Shapes shapes, SVGBaseNode[] nodes)
        {
            var length = nodes.Length;
            // The first node only sets the start point, whatever its kind, so nodes needs at least
            // one element.
            var shape = shapes.BuildFreeform(MsoEditingType.msoEditingAuto, nodes[0].X, nodes[0].Y);

            for (int i = 1; i < length; i++)
            {
                var node = nodes[i];
                if(node is SVGCNode || node is SVGcNode)
                {
                    if (node is SVGCNode cNode)
                    {
                        // Handles holds four numbers: the first control point's x and y, then the
                        // second control point's x and y. The node's own X and Y give the curve's
                        // end point.
                        var h1x = cNode.Handles[0];
                        var h1y = cNode.Handles[1];
                        var h2x = cNode.Handles[2];
                        var h2y = cNode.Handles[3];
                        var x = cNode.X;
                        var y = cNode.Y;
                        shape.AddNodes(MsoSegmentType.msoSegmentCurve, MsoEditingType.msoEditingCorner, h1x, h1y, h2x, h2y, x, y);
                    }
                    else
                    {
                        var curveNode = (SVGcNode)node;
                        var h1x = curveNode.Handles[0];
                        var h1y = curveNode.Handles[1];
                        var h2x = curveNode.Handles[2];
                        var h2y = curveNode.Handles[3];
                        var x = curveNode.X;
                        var y = curveNode.Y;
                        shape.AddNodes(MsoSegmentType.msoSegmentCurve, MsoEditingType.msoEditingCorner, h1x, h1y, h2x, h2y, x, y);
                    }
                }
                else
                {
                    // A line segment needs only its end point, passed as the first coordinate
                    // pair.
                    shape.AddNodes(MsoSegmentType.msoSegmentLine, MsoEditingType.msoEditingAuto, node.X, node.Y, 0, 0, 0, 0);
                }
               
            }
            // Nothing appears on the slide until this call creates the shape in the collection the
            // builder came from. The created Shape is not returned to the caller.
            shape.ConvertToShape();
        }
    }
}
