/*
 * Maps positions on a slide, measured in points, to screen pixels through
 * DocumentWindow.PointsToScreenPixelsX/Y, and from there into a coordinate space tied to a chosen
 * monitor. The shape methods convert a shape's edges and take width and height as differences of
 * converted positions. The canvas methods place a point relative to where the slide's origin and
 * far corner appear on that monitor, then rescale it to slide size. IsShapeRectValid lets callers
 * check beforehand whether the window can perform these conversions at all, since they throw when
 * it cannot.
 */
using IxtaVan.Core;
using IxtaVan.Core.Model;

using TorriTro.TimeAxis;

using Microsoft.Office.Interop.PowerPoint;

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;

using DockPanel = System.Windows.Controls.DockPanel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Desktop.Helper
{
    /// <summary>
    /// 将 PowerPoint.Shape 转换为显示器坐标系下的物件在显示器当前缩放比例下的 Rect
    /// </summary>
    public static class ShapeToScreenHelper
    {
        /// <summary>
        /// 验证当前文档窗口的度量转换是否能用
        /// </summary>
        [DebuggerHidden]
        public static bool IsShapeRectValid(DocumentWindow docwin)
        {
            try
            {
                // Converting 0 is only a probe: the result is discarded, and what matters is
                // whether the call throws.
                int pixelsX = docwin.PointsToScreenPixelsX(0);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn($"{nameof(ShapeToScreenHelper)}.{nameof(IsShapeRectValid)}: {ex}");
                return false;
            }
        }

        [Obsolete("使用了更为先进的SessionMask会话连接器，完全可以避免遇到今后的此类问题")]
        /// <summary>
        /// 获取Shape在屏幕中的对应位置。
        /// 使用 docwin.PointsToScreenPixel 进行精确转换
        /// </summary>
        /// <param name="docwin">放映幻灯片组件 DocumentWindow，要求焦点在当前页来调用这个方法</param>
        /// <param name="shape">幻灯片页面上的物件</param>
        public static Rect GetShapeRectInScreen(DocumentWindow docwin, PowerPoint.Shape shape)
        {
            // PointsToScreenPixels converts positions, window offset included, so a size cannot be
            // converted directly. Both edges are converted and subtracted instead: a shape at left
            // 100 pt with width 50 pt yields X(150) minus X(100).
            Single sleft = shape.Left;
            Single stop = shape.Top;
            Single swidth = shape.Width;
            Single sheight = shape.Height;

            int pleft = docwin.PointsToScreenPixelsX(sleft);
            int ptop = docwin.PointsToScreenPixelsY(stop);

            int pWidth = docwin.PointsToScreenPixelsX(swidth + sleft) - pleft;
            int pHeight = docwin.PointsToScreenPixelsY(sheight + stop) - ptop;
            Rect rect = new Rect(pleft, ptop, pWidth, pHeight);
            return rect;
        }

        /// <summary>
        /// 获取Shape在屏幕中的对应位置。
        /// 使用 docwin.PointsToScreenPixel 进行精确转换
        /// </summary>
        /// <param name="docwin">放映幻灯片组件 DocumentWindow，要求焦点在当前页来调用这个方法</param>
        /// <param name="shape">幻灯片页面上的物件</param>
        public static RectInfo GetShapeRectInfoInScreen(DocumentWindow docwin, PowerPoint.Shape shape)
        {
            Single sleft = shape.Left;
            Single stop = shape.Top;
            Single swidth = shape.Width;
            Single sheight = shape.Height;

            int pleft = docwin.PointsToScreenPixelsX(sleft);
            int ptop = docwin.PointsToScreenPixelsY(stop);

            int pWidth = docwin.PointsToScreenPixelsX(swidth + sleft) - pleft;
            int pHeight = docwin.PointsToScreenPixelsY(sheight + stop) - ptop;
            // Rotation is copied as is; the four edges come from the shape's Left, Top, Width and
            // Height without applying it.
            var shapeRect = new RectInfo()
            {
                Left = pleft,
                Top = ptop,
                Width = pWidth,
                Height = pHeight,
                Rotation = shape.Rotation,
            };
            return shapeRect;
        }

        /// <summary>
        /// Casts to float because the interop methods take Single, and the result holds whole
        /// pixels.
        /// </summary>
        private static Point ConvertDocWinPoint(DocumentWindow docwin, Point pointInSlide)
        {
            var x = pointInSlide.X;
            var y = pointInSlide.Y;
            var sleft = (float)x;
            var stop = (float)y;
            var pleft = docwin.PointsToScreenPixelsX(sleft);
            var ptop = docwin.PointsToScreenPixelsY(stop);
            return new Point(pleft, ptop);
        }

        /// <summary>
        /// [精准]将幻灯片的一点转换为涂抹层（Canvas）FrameworkElement 窗口坐标，不受WPF窗口DPI影响。
        /// </summary>
        /// <param name="docwin">放映幻灯片组件 DocumentWindow，要求焦点在当前页来调用这个方法</param>
        /// <param name="location">需要映射的坐标点</param>
        /// <param name="screenId">需要映射到哪个屏幕。从0开始索引。</param>
        /// <returns>映射到窗口坐标下的一点</returns>
        public static Point TranslateToCanvasPoint(DocumentWindow docwin, Point location, int screenId)
        {
            var specificScreenObject = ScreenHelper.GetScreenByID(screenId);

            // The DPI lookup receives screenId + 1, one more than the zero-based index given to
            // GetScreenByID.
            var specificDPIScale = MonitorLayout.MonitorLocator.GetMonitorDpiById(screenId + 1);

            var point0 = new Point(0, 0);
            var pointWH = new Point(docwin.Presentation.PageSetup.SlideWidth, docwin.Presentation.PageSetup.SlideHeight);

            var convertoredPoint0 = ConvertDocWinPoint(docwin, point0);
            // Moves the slide origin's pixel position into monitor-relative units. For example,
            // pixel 2100 on a monitor at X = 1920 with scale 1.5 becomes (2100 - 1920) / 1.5 =
            // 120.
            convertoredPoint0 = new Point((convertoredPoint0.X - specificScreenObject.Bounds.X) / specificDPIScale, (convertoredPoint0.Y - specificScreenObject.Bounds.Top) / specificDPIScale);
            var convertoredPointWH = ConvertDocWinPoint(docwin, pointWH);
            convertoredPointWH = new Point((convertoredPointWH.X - specificScreenObject.Bounds.X) / specificDPIScale, (convertoredPointWH.Y - specificScreenObject.Bounds.Top) / specificDPIScale);

            //Normals是在坐标点 location 在实际画布上的比例和尺寸，这个比例与画布的坐标系无关，仅仅与尺寸有关
            double dx = (location.X - convertoredPoint0.X) / (convertoredPointWH.X - convertoredPoint0.X);
            // location is taken as a fraction of the slide's displayed span. If both corners map
            // to the same position, the division gives infinity or NaN.
            double dy = (location.Y - convertoredPoint0.Y) / (convertoredPointWH.Y - convertoredPoint0.Y);

            // The target space spans SlideWidth by SlideHeight. For a 960 by 540 slide shown from
            // 0 to 1920 by 1080 at scale 1, a location of (960, 540) gives fractions 0.5 and maps
            // to (480, 270).
            double canvasWidth = pointWH.X - point0.X;
            double canvasHeight = pointWH.Y - point0.Y;

            double destLeft = dx * canvasWidth + point0.X;
            double destTop = dy * canvasHeight + point0.Y;

            return new Point(destLeft, destTop);
        }

        /// <summary>
        /// 将幻灯片中的一个区域矩形坐标转换为画布中的矩形。该方法不受DPI影响。
        /// </summary>
        /// <param name="dowwin">放映幻灯片组件 DocumentWindow，要求焦点在当前页来调用这个方法</param>
        /// <param name="rect">需要的转换的矩形</param>
        /// <param name="screenId">需要映射到哪个屏幕。从0开始索引。</param>
        /// <returns>映射到窗口坐标下的一个矩形</returns>
        public static Rect TranslateToCanvasRect(DocumentWindow dowwin, Rect rect, int screenId)
        {
            // Each corner goes through the full point mapping, with the screen and DPI looked up
            // again for each, so the rect's size is the difference of the two mapped corners.
            var topLeft = TranslateToCanvasPoint(dowwin, rect.TopLeft, screenId);
            var bottomRight = TranslateToCanvasPoint(dowwin, rect.BottomRight, screenId);

            var left = topLeft.X;
            var top = topLeft.Y;
            var width = bottomRight.X - left;
            var height = bottomRight.Y - top;
            return new Rect(left, top, width, height);

        }

    }
}
