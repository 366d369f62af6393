/*
 * Builds a UniScreen description of the current monitors from Windows Forms screen bounds, and can
 * overlay per-monitor DPI values saved in the hardware database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IxtaVan.Desktop.Models;
using TorriTro.OneScreen;

namespace IxtaVan.Desktop.OneScreen
{
    /// <summary>
    /// 用于获取UniScreen的扩展对象
    /// </summary>
    public static class UniScreenExtension
    {
        /// <summary>
        /// 读取当前屏幕配置信息
        /// </summary>
        public static UniScreen CreateUniScreen()
        {
            var screens = Screen.AllScreens;//.NET提供的屏幕信息
            var uni = new UniScreen();
            var Screens = new List<SingleScreen>();
            uni.PrimaryDPI = MonitorDpi.MonitorScreenHelper.GetPrimaryDpi();//获取主副屏
            foreach (var item in screens)
            {
                var k = item.Bounds;
                // Bounds are copied as reported, and RawDPI starts at 1 for every screen. Only
                // CreateUniScreenFromDB replaces it.
                Screens.Add(new SingleScreen()
                {
                    RawLeft = k.Left,
                    RawTop = k.Top,
                    RawHeight = k.Height,
                    RawWidth = k.Width,
                    RawDPI = 1,
                    DeviceID = item.DeviceName,
                    PrimaryDPI = (float)uni.PrimaryDPI,//获取主副屏
                });
            }
            // The predicate flags the entry whose DeviceID matches Screen.PrimaryScreen, so
            // FirstOrDefault stops at that entry. No screen is flagged when the list is empty
            // or no entry matches.
            var primary = Screens.FirstOrDefault(sc =>
            {
                sc.IsPrimary = sc.DeviceID == Screen.PrimaryScreen?.DeviceName;
                return sc.IsPrimary;
            });
            uni.Screens = Screens.ToArray();
            return uni;
        }


        /// <summary>
        /// 读取当前屏幕配置信息,DPI从数据库获取
        /// </summary>
        public static UniScreen CreateUniScreenFromDB()
        {
            var Dbm = CreateUniScreen();
            Database.Access.Hardware(db =>
            {
                var Monitors = db.GetCollection<MonitorInfo>();
                for (int i = 0; i < Dbm.Screens.Length; i++)
                {
                    // Records are matched by position with ids starting at 1, e.g. Screens[0]
                    // reads id 1 and Screens[2] reads id 3. A missing record leaves RawDPI at 1.
                    var Monitor = Monitors.FindById(i + 1);
                    if (Monitor is not null)
                    {
                        Dbm.Screens[i].RawDPI = (float)Monitor.DPI;
                    }
                }
            });

            return Dbm;
        }
    }
}
