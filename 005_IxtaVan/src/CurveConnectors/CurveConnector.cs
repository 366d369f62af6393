/*
 * Defines the S-curve connector: a start point, then one Bezier segment to the end point whose
 * control points sit halfway across the span along the connector's axis. The static constructor
 * builds one shared horizontal and one shared vertical instance for GetConnector.
 */
using IxtaVan.Desktop.Model;
using System.Collections.Generic;

namespace CurveConnectors
{
    class CurveConnector : Connectors.ConnectorBase
    {
        /// <summary>
        /// Filled once by the static constructor, so each getter always returns the same shared
        /// instance.
        /// </summary>
        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static CurveConnector horizontalCurve;
        public static CurveConnector GetHorizontalCurve() {
            return horizontalCurve;
        }
        private static void SetHorizontalCurve(CurveConnector value) {
            horizontalCurve = value;
        }

        [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static CurveConnector verticalCurve;
        public static CurveConnector GetVerticalCurve() {
            return verticalCurve;
        }
        private static void SetVerticalCurve(CurveConnector value) {
            verticalCurve = value;
        }
        static CurveConnector()
        {
            SetHorizontalCurve(new CurveConnectors.CurveConnector()
            {
                Orientation = ConnectorOrientation.Horizontal,
                Type = ConnectorType.Curve,
            });
            SetVerticalCurve(new CurveConnectors.CurveConnector()
            {
                Type = ConnectorType.Curve,
                Orientation = ConnectorOrientation.Vertical,
            });
        }

        /// <summary>
        /// Every instance carries both lists. With a span of 150 by 90, the horizontal control
        /// points land at start X + 75 and end X - 75.
        /// </summary>
        public CurveConnector() {
            SetHorizontalNodes(new List<BaseSVGNode>() {
                new LineSVGNode() {X = 0, Y = 0 },
                new DynamicCurveSVGNode() { CY1 = 0, CX1 = 0.5f, CY2 = 0, CX2 = -0.5f },
            });
            SetVerticalNodes(new List<BaseSVGNode>() {
                new LineSVGNode() {X = 0, Y = 0 },
                new DynamicCurveSVGNode() { CY1 = 0.5f, CX1 = 0, CY2 = -0.5f, CX2 = 0 },
            });
        }
    }
}
