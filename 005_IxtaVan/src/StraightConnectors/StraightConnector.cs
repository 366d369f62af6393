/*
 * Defines the elbow connector: three line segments that leave the start along the axis, cross over
 * at half the span, and enter the end. The static constructor builds one shared horizontal and one
 * shared vertical instance for GetConnector.
 */
using IxtaVan.Desktop.Model;
using System.Collections.Generic;

namespace StraightConnectors
{
    class StraightConnector : Connectors.ConnectorBase
    {
        /// <summary>
        /// Filled once by the static constructor; the getters return these shared instances.
        /// </summary>
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static StraightConnector horizontalStraight;
        public static StraightConnector GetHorizontalStraight() {
            return horizontalStraight;
        }
        private static void SetHorizontalStraight(StraightConnector value) {
            horizontalStraight = value;
        }

        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static StraightConnector verticalStraight;
        public static StraightConnector GetVerticalStraight() {
            return verticalStraight;
        }
        private static void SetVerticalStraight(StraightConnector value) {
            verticalStraight = value;
        }
        static StraightConnector()
        {
            SetHorizontalStraight(new StraightConnectors.StraightConnector()
            {
                Orientation = ConnectorOrientation.Horizontal,
                Type = ConnectorType.Straight,
            });
            SetVerticalStraight(new StraightConnectors.StraightConnector()
            {
                Type = ConnectorType.Straight,
                Orientation = ConnectorOrientation.Vertical,
            });
        }

        /// <summary>
        /// The vertical list uses CY fractions instead. With start Y 100, end Y 180 and spanY 80,
        /// both bends sit at Y 140, so the path runs down, across at that height, then down into
        /// the end.
        /// </summary>
        public StraightConnector() {
            SetHorizontalNodes(new List<BaseSVGNode>() {
                new LineSVGNode() {X = 0, Y = 0 },
                new DynamicStraightSVGNode() { CY1 = 0, CX1 = 0.5f, CY2 = 0, CX2 = -0.5f },
            });
            SetVerticalNodes(new List<BaseSVGNode>() {
                new LineSVGNode() {X = 0, Y = 0 },
                new DynamicStraightSVGNode() { CY1 = 0.5f, CX1 = 0, CY2 = -0.5f, CX2 = 0 },
            });
        }
    }
}
