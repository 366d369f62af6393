/*
 * Draws one dashed blue horizontal line across its middle as a group divider, with the pen built
 * once and reused.
 */
using System.Windows;
using System.Windows.Media;

namespace TorriTro.TimeAxis {
    public class XGroupSpliter : FrameworkElement {
        private Pen _renderPen;
        private double _renderThickness = 1;
        public XGroupSpliter() {
            var pen = new Pen() {
                DashStyle = new DashStyle() {
                    Dashes = new DoubleCollection() { 6, 4 }
                },
                Thickness = _renderThickness,
                Brush = Brushes.Blue
            };
            _renderPen = pen;
        }

        protected override void OnRender(DrawingContext drawingContext) {
            var height = this.RenderSize.Height;
            // Moving the line up by half the thickness makes the stroke, which WPF centres on its
            // line, end at the midpoint.
            drawingContext.DrawLine(_renderPen,
                    new Point(0,        height / 2 - _renderThickness / 2),
                    new Point(this.RenderSize.Width, height / 2 - _renderThickness / 2));

            base.OnRender(drawingContext);
        }
    }
}
