/*
 * TorriTro.OneScreen: maps between a slide canvas (points) and the screen it is shown on.
 * DocumentCanvas is where the slide sits on screen: CanvasWidth/Height in slide points,
 * Left/Top/Width/Height in device pixels (DocumentWindow.PointsToScreenPixelsX/Y).
 * SessionMaskConnector ties it to one SingleScreen: "R" values are in the units of a mask window
 * that covers that screen (device pixels relative to the screen / the screen's RawDPI, plus the
 * saved calibration offsets OffsetX/OffsetY); "A" values are absolute WPF window units (the mask
 * window's DPILeft/DPITop plus R). TranslateToCanvasA takes an absolute device-pixel point (the
 * cursor) back to slide points.
 */
using System.Windows;
using IxtaVan.Core.Model;

namespace TorriTro.OneScreen
{
    public class DocumentCanvas
    {
        public float CanvasWidth { get; set; }

        public float CanvasHeight { get; set; }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public override string ToString() =>
            $"canvas {CanvasWidth}x{CanvasHeight} pt at {Left},{Top} px size {Width}x{Height} px";
    }

    public class SessionMaskConnector
    {
        public DocumentCanvas DocumentCanvas { get; }

        public SingleScreen SingleScreen { get; }

        public float OffsetX { get; set; }

        public float OffsetY { get; set; }

        public SessionMaskConnector(DocumentCanvas documentCanvas, SingleScreen screenIndex)
        {
            DocumentCanvas = documentCanvas;
            SingleScreen = screenIndex;
        }

        private float Scale => SingleScreen.RawDPI > 0 ? SingleScreen.RawDPI : 1;

        public double RLeft => (DocumentCanvas.Left - SingleScreen.RawLeft) / Scale + OffsetX;

        public double RTop => (DocumentCanvas.Top - SingleScreen.RawTop) / Scale + OffsetY;

        public double AWidth => DocumentCanvas.Width / Scale;

        public double AHeight => DocumentCanvas.Height / Scale;

        public double ALeft => SingleScreen.DPILeft + RLeft;

        public double ATop => SingleScreen.DPITop + RTop;

        /// <summary>Mask units per slide point, horizontally and vertically.</summary>
        private double ScaleX => DocumentCanvas.CanvasWidth == 0 ? 0 : AWidth / DocumentCanvas.CanvasWidth;

        private double ScaleY => DocumentCanvas.CanvasHeight == 0 ? 0 : AHeight / DocumentCanvas.CanvasHeight;

        public Win32.POINTF TranslateToPhysicR(Win32.POINTF canvasPoint) =>
            new Win32.POINTF((float)(RLeft + canvasPoint.X * ScaleX), (float)(RTop + canvasPoint.Y * ScaleY));

        public RectInfo TranslateToPhysicR(RectInfo canvasRect) => Map(canvasRect, RLeft, RTop);

        public RectInfo TranslateToPhysicA(RectInfo canvasRect) => Map(canvasRect, ALeft, ATop);

        public Win32.RECTF TranslateToPhysicR(Win32.RECTF canvasRect)
        {
            var lt = TranslateToPhysicR(new Win32.POINTF(canvasRect.Left, canvasRect.Top));
            var rb = TranslateToPhysicR(new Win32.POINTF(canvasRect.Right, canvasRect.Bottom));
            return new Win32.RECTF { Left = lt.X, Top = lt.Y, Right = rb.X, Bottom = rb.Y };
        }

        /// <summary>A point in mask units (relative to the screen) back to slide points.</summary>
        public Win32.POINTF TranslateToCanvasR(Win32.POINTF maskPoint) =>
            new Win32.POINTF((float)((maskPoint.X - RLeft) / ScaleX), (float)((maskPoint.Y - RTop) / ScaleY));

        public Rect TranslateToCanvasR(Rect maskRect)
        {
            var lt = TranslateToCanvasR(new Win32.POINTF((float)maskRect.Left, (float)maskRect.Top));
            var rb = TranslateToCanvasR(new Win32.POINTF((float)maskRect.Right, (float)maskRect.Bottom));
            return new Rect(new Point(lt.X, lt.Y), new Point(rb.X, rb.Y));
        }

        /// <summary>An absolute device-pixel point (e.g. the cursor) to slide points.</summary>
        public Win32.POINTF TranslateToCanvasA(Win32.POINTF screenPixel) =>
            TranslateToCanvasR(new Win32.POINTF((screenPixel.X - SingleScreen.RawLeft) / Scale, (screenPixel.Y - SingleScreen.RawTop) / Scale));

        private RectInfo Map(RectInfo r, double left, double top) => new RectInfo
        {
            Left = (float)(left + r.Left * ScaleX),
            Top = (float)(top + r.Top * ScaleY),
            Width = (float)(r.Width * ScaleX),
            Height = (float)(r.Height * ScaleY),
            Rotation = r.Rotation,
        };
    }
}
