/*
 * Builds a UniScreen model of every monitor that Windows Forms reports, and measures where the
 * slide editing area sits on screen. CreateUniScreen copies the raw bounds of each screen and
 * stores the cached primary DPI. CreateUniScreenFromDB then replaces each screen's per-screen DPI
 * with the value saved in the hardware database. CreateDocumentCanvas runs through a presentation
 * macro so that it can read the slide size and turn it into screen pixels.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Models;
using IxtaVan.Core;
using LiteDB;
using TorriTro.OneScreen;
using MonitorLayout;

namespace IxtaVan.Desktop.OneScreen
{
    public static class UniScreenExtension
    {
        public static UniScreen CreateUniScreen()
        {
            UniScreen uniScreen = new UniScreen();
            System.Windows.Forms.Screen[] windowsScreens = System.Windows.Forms.Screen.AllScreens;
            List<SingleScreen> screens = new List<SingleScreen>();
            // Every SingleScreen gets this same PrimaryDPI, while RawDPI starts at 1 until
            // CreateUniScreenFromDB overwrites it.
            uniScreen.PrimaryDPI = MonitorLocator.GetCachedDpi();
            foreach (var ws in windowsScreens)
            {
                var bounds = ws.Bounds;
                screens.Add(new SingleScreen
                {
                    RawLeft = bounds.Left,
                    RawTop = bounds.Top,
                    RawHeight = bounds.Height,
                    RawWidth = bounds.Width,
                    RawDPI = 1f,
                    DeviceID = ws.DeviceName,
                    PrimaryDPI = (float)uniScreen.PrimaryDPI
                });
            }
            // Each screen takes its IsPrimary flag from the primary flag that Windows Forms reports
            // for it. With no screens, nothing is marked.
            for (int i = 0; i < screens.Count; i++) { screens[i].IsPrimary = windowsScreens[i].Primary; }
            uniScreen.Screens = screens.ToArray();
            return uniScreen;
        }

        /// <summary>
        /// 读取屏幕参数，创建UniScreen
        /// </summary>
        /// <returns></returns>
        public static UniScreen CreateUniScreenFromDB()
        {
            var uniScreen = CreateUniScreen();

            // 获取已存储的屏幕信息并替换DPI
            Access.Hardware(db =>
            {
                var monitorCollection = db.GetCollection<MonitorInfo>();
                for (int i = 0; i < uniScreen.Screens.Length; i++)
                {
                    // Stored monitor ids are 1-based, so screen index 0 reads record 1. A screen
                    // with no record keeps RawDPI at 1.
                    var monitor = monitorCollection.FindById(i + 1);
                    if (monitor == null) { continue; }
                    uniScreen.Screens[i].RawDPI = (float)monitor.DPI;
                }
            });
            return uniScreen;
        }

        public static DocumentCanvas CreateDocumentCanvas(Microsoft.Office.Interop.PowerPoint.Application app)
        {
            var canvas = new DocumentCanvas();
            var win = app.ActiveWindow;
            win.Panes[2].Activate();//使用幻灯片窗格去获取屏幕坐标（降低了计算难度）
            var setting = app.ActivePresentation.PageSetup;
            var width = setting.SlideWidth;
            var height = setting.SlideHeight;//获取幻灯片设置的宽高度
            canvas.CanvasWidth = width;
            canvas.CanvasHeight = height;
            setting = null;
            // Width and Height are the screen-pixel distance between slide point 0 and the slide's
            // far edge. For example, X(0)=300 and X(960)=1580 give Width=1280.
            canvas.Left = win.PointsToScreenPixelsX(0);
            canvas.Top = win.PointsToScreenPixelsY(0);
            var offsetX = win.PointsToScreenPixelsX(width);
            var offsetY = win.PointsToScreenPixelsY(height);
            canvas.Width = offsetX - canvas.Left;
            canvas.Height = offsetY - canvas.Top;
            return canvas;
        }

        public static DocumentCanvas CreateDocumentCanvas()
        {
            DocumentCanvas documentCanvas = new DocumentCanvas();
            //通过宏让WPS/MSOffice执行代码段，获取PPT编辑视图的大小
            Visitor.RunMacroForPresentation(args =>
            {
                // The caller gets whatever documentCanvas holds when RunMacroForPresentation
                // returns, which is the empty canvas unless this callback has already run.
                documentCanvas = CreateDocumentCanvas(args.Application);
            });
            return documentCanvas;
        }
    }
}
