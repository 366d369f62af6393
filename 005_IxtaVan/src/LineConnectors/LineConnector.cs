/*
 * Defines the plain line connector: a start point, then a single line segment ending exactly at
 * the end point, the same for both axes. The static constructor builds three shared instances:
 * horizontal, vertical and unoriented. ConnectorBase.GetConnector returns the unoriented one for
 * every Ignore request, whatever type was asked for.
 */
using IxtaVan.Desktop.Model;
using System.Collections.Generic;

namespace LineConnectors
{
    class LineConnector : Connectors.ConnectorBase
    {
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static LineConnector horizontalLine;
        public static LineConnector GetHorizontalLine() {
            return horizontalLine;
        }
        private static void SetHorizontalLine(LineConnector value) {
            horizontalLine = value;
        }

        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static LineConnector verticalLine;
        public static LineConnector GetVerticalLine() {
            return verticalLine;
        }
        private static void SetVerticalLine(LineConnector value) {
            verticalLine = value;
        }

        /// <summary>
        /// Serves Orientation Ignore; because GetNodes gives Ignore the horizontal list, this
        /// instance draws a line from one shape's centre to the other's.
        /// </summary>
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static LineConnector unorientedLine;
        public static LineConnector GetUnorientedLine() {
            return unorientedLine;
        }
        private static void SetUnorientedLine(LineConnector value) {
            unorientedLine = value;
        }
        static LineConnector()
        {
            SetHorizontalLine(new LineConnectors.LineConnector()
            {
                Orientation = ConnectorOrientation.Horizontal,
                Type = ConnectorType.Line,
            });
            SetVerticalLine(new LineConnectors.LineConnector()
            {
                Type = ConnectorType.Line,
                Orientation = ConnectorOrientation.Vertical,
            });
            SetUnorientedLine(new LineConnectors.LineConnector()
            {
                Type = ConnectorType.Line,
                Orientation = ConnectorOrientation.Ignore,
            });
        }

        /// <summary>
        /// Both lists are identical because DynamicLineSVGNode carries no fractions: the segment
        /// always ends at the end point, whatever the span or axis.
        /// </summary>
        public LineConnector() {
            SetHorizontalNodes(new List<BaseSVGNode>() {
                new LineSVGNode() {X = 0, Y = 0 },
                new DynamicLineSVGNode() { },
            });
            SetVerticalNodes(new List<BaseSVGNode>() {
                new LineSVGNode() {X = 0, Y = 0 },
                new DynamicLineSVGNode() { },
            });
        }
    }
}
