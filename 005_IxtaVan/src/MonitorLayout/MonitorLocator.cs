/*
 * Finds monitor records in the hardware database, turns them into screen objects with DPI set, and
 * builds session-mask connectors that tie a PowerPoint slide canvas to one monitor. Monitor ids
 * are 1-based: record id n maps to entry n-1 of the screen list and to position n-1 of
 * Screen.AllScreens. The primary DPI is cached in a static field and loaded on first use, either
 * from the primary monitor record or from the system scaling factor. That cached value is then
 * copied onto every screen that is created.
 */
using TorriTro.OneScreen;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Linq;

namespace MonitorLayout
{
    using IxtaVan.Desktop.Database;
    using IxtaVan.Desktop.Helper;
    using IxtaVan.Desktop.Models;
    using IxtaVan.Desktop.OneScreen;
    using PPTApplication = Microsoft.Office.Interop.PowerPoint.Application;

    static class MonitorLocator
    {
        /// <summary>
        /// Cached primary DPI; 0 means not loaded yet, which GetCachedDpi treats as the signal to
        /// call LoadCachedDpi.
        /// </summary>
        static double PrimaryDPI;

        /// <summary>
        /// 根据显示器信息创建单个屏幕对象
        /// </summary>
        /// <param name="monitor">显示器信息</param>
        /// <returns>  单个屏幕对象</returns>
        public static SingleScreen GetScreenForMonitor(MonitorInfo monitor)
        {
            // Id 1 picks the first screen; an Id of 0, or one past the screen count, yields null,
            // and the DPI setup below is then skipped.
            var singleScreen = UniScreenExtension.CreateUniScreen().Screens.ElementAtOrDefault(monitor.Id - 1);
            if (singleScreen != null)
            {
                singleScreen.PrimaryDPI = (float)MonitorLocator.GetCachedDpi();
                // A stored DPI of 0 is replaced by 1, so RawDPI is never 0.
                singleScreen.RawDPI = ((float)(monitor.DPI == 0 ? 1 : monitor.DPI));
            }
            return singleScreen;
        }

        /// <summary>
        ///  根据显示器信息创建会话蒙版连接器
        /// </summary>
        /// <param name="monitor"> 显示器信息 </param>
        /// <param name="singleScreen"> 单个屏幕对象 </param>
        /// <param name="pptCanvas"> PPT画布 </param>
        /// <returns> 会话蒙版连接器对象，如果出错返回 null </returns>
        public static SessionMaskConnector? CreateSessionMask(MonitorInfo monitor, SingleScreen singleScreen, DocumentCanvas pptCanvas)
        {
            if (singleScreen == null) return null;
            if (pptCanvas == null) return null;
            var sessionMask = new SessionMaskConnector(pptCanvas, singleScreen)
            {
                OffsetX = (float)monitor.OffsetX,
                OffsetY = (float)monitor.OffsetY,
            };
            return sessionMask;
        }

        public static SessionMaskConnector? CreateSessionMaskForSlide(MonitorInfo monitor, PPTApplication pptApplication)
        {
            // The second pane of the active window is activated before the canvas is read from the
            // application.
            pptApplication.ActiveWindow.Panes[2].Activate();
            DocumentCanvas pptCanvas = UniScreenExtension.CreateDocumentCanvas(pptApplication);
            SingleScreen singleScreen = GetScreenForMonitor(monitor);
            return CreateSessionMask(monitor, singleScreen, pptCanvas);
        }

        public static double GetMonitorDpiById(int monitorIndex)
        {
            if (monitorIndex <= 0) throw new ArgumentOutOfRangeException($"输入下标为{monitorIndex}，不合法，下标请从1开始。");
            // Stays 1 when no record has this id, so a missing monitor reads as unscaled.
            double dPI = 1;
            Access.Hardware(db =>
            {
                var col = db.GetCollection<MonitorInfo>();
                var monitor = col.FindById(monitorIndex);
                if (monitor != null)
                {
                    dPI = monitor.DPI;
                }
            });
            return dPI;
        }

        public static MonitorInfo? GetMonitor(int monitorIndex)
        {
            if (monitorIndex <= 0) throw new ArgumentOutOfRangeException($"输入下标为{monitorIndex}，不合法，下标请从1开始。");
            MonitorInfo? monitor = null;
            Access.Hardware(db =>
            {
                var col = db.GetCollection<MonitorInfo>();
                monitor = col.FindById(monitorIndex);
            });
            return monitor;
        }

        public static SessionMaskConnector? CreateSessionMaskById(int monitorIndex, PPTApplication pptApplication)
        {
            if (pptApplication == null) return null;
            var monitor = MonitorLocator.GetMonitor(monitorIndex);
            if (monitor == null) return null;
            return MonitorLocator.CreateSessionMaskForSlide(monitor, pptApplication);
        }

        public static SingleScreen? GetScreenById(int screenIndex)
        {
            var monitor = GetMonitor(screenIndex);
            if (monitor == null) return null;
            return MonitorLocator.GetScreenForMonitor(monitor);
        }

        /// <summary>
        /// 获取当前鼠标所在屏幕的显示器信息
        /// </summary>
        /// <returns>显示器信息，如果找不到返回 null</returns>
        public static MonitorInfo? GetMonitorUnderCursor()
        {
            TorriTro.OneScreen.Win32.POINT pos = default;
            TorriTro.OneScreen.Win32.GetCursorPos(ref pos);
            var allScreens = System.Windows.Forms.Screen.AllScreens.ToList();
            var currentMonitor = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point(pos.X, pos.Y));

            // The 1-based position in Screen.AllScreens is used as the record id, so stored ids
            // are expected to follow that order.
            var monitorIndex = allScreens.IndexOf(currentMonitor) + 1;

            return GetMonitor(monitorIndex);
        }

        public static void LoadCachedDpi(double primaryDPI = 0)
        {
            // An argument of 0 asks for a lookup: the primary record's DPI is used, and if there
            // is no primary record or its DPI is 0, the scaling factor from DPIHelper is used
            // instead. Any other argument is cached as given.
            if (primaryDPI == 0)
            {
                primaryDPI = 0;
                Access.Hardware(db =>
                {
                    var col = db.GetCollection<MonitorInfo>();
                    var primary = col.Query().Where(static m => m.IsPrimary).FirstOrDefault();
                    if (primary != null) primaryDPI = primary.DPI;
                });
                if (primaryDPI == 0) PrimaryDPI = DPIHelper.ReadPrimaryDPI();
                else PrimaryDPI = primaryDPI;
            }
            else
            {
                PrimaryDPI = primaryDPI;
            }
        }

        public static double GetCachedDpi()
        {
            // Lazy load: the lookup runs whenever the cache still holds 0.
            if (PrimaryDPI == 0) LoadCachedDpi();
            return PrimaryDPI;
        }
    }
}
