/*
 * Joins monitor records stored in the local LiteDB hardware database with the screens reported by
 * the OneScreen library, whose list is zero-based while record ids start at 1. Lookups by id, or
 * by the monitor under the cursor, read a MonitorInfo record. ApplyDpiToScreen then copies the
 * primary and per-monitor DPI onto the matching SingleScreen, and CreateMaskConnector adds the
 * record's offsets. The primary DPI is cached in a static field, filled lazily from the record
 * marked IsPrimary or, failing that, from DPIHelper.
 */
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.OneScreen;
using TorriTro.OneScreen;
using System.Linq;

namespace MonitorDpi
{
    internal static class MonitorScreenHelper
    {
        /// <summary>
        /// Zero means not yet loaded; GetPrimaryDpi refreshes it on first use.
        /// </summary>
        private static double _primaryDPI;
        public static SingleScreen ApplyDpiToScreen(MonitorInfo monitorInfo)
        {
            // Record id 2 maps to list index 1; an id past the end yields null, which callers must
            // handle.
            var single = IxtaVan.Desktop.OneScreen.UniScreenExtension.CreateUniScreen().Screens.ElementAtOrDefault(monitorInfo.Id - 1);
            if (single is not null)
            {
                single.PrimaryDPI = (float)GetPrimaryDpi();
                // A stored DPI of 0 is replaced by 1.
                single.RawDPI = (float)(monitorInfo.DPI == 0 ? 1 : monitorInfo.DPI);
            }
            return single;
        }

        public static SessionMaskConnector CreateMaskConnector(MonitorInfo monitorInfo, SingleScreen single, DocumentCanvas documentCanvas)
        {
            // Returns null when either the screen or the canvas is missing, so the result of
            // ApplyDpiToScreen can be passed straight in.
            if (single is null)
                return null;
            if (documentCanvas is null)
                return null;
            SessionMaskConnector result = new(documentCanvas, single)
            {
                OffsetX = (float)monitorInfo.OffsetX,
                OffsetY = (float)monitorInfo.OffsetY
            };
            return result;
        }



        /// <summary>
        /// 根据下面的ID，获取显示器清单中对应上真实的DPI
        /// </summary>
        /// <param name="monitorInfoId">纯显示器ID</param>
        /// <returns>DPI</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public static double QueryMonitorDpi(int monitorInfoId)
        {
            if (monitorInfoId <= 0)
            {
                throw new System.ArgumentOutOfRangeException($"输入下标为{monitorInfoId}，不合法，下标请从1开始。");
            }

            // Stays 1 when no record has this id.
            double dPI = 1;
            IxtaVan.Desktop.Database.Access.Hardware(db =>
            {
                var collection = db.GetCollection<MonitorInfo>();
                var monitorInfo = collection.FindById(monitorInfoId);
                if (monitorInfo is not null)
                {
                    dPI = monitorInfo.DPI;
                }
            });

            return dPI;
        }

        /// <summary>
        /// 依据显示器清单生成下标排序
        /// </summary>
        /// <param name="monitorInfoId">纯显示器ID</param>
        /// <returns>MonitorInfo</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public static MonitorInfo GetMonitorInfo(int monitorInfoId)
        {
            if (monitorInfoId <= 0)
            {
                throw new System.ArgumentOutOfRangeException($"输入下标为{monitorInfoId}，不合法，下标请从1开始。");
            }
            MonitorInfo result = null;
            IxtaVan.Desktop.Database.Access.Hardware(db =>
            {
                var collection = db.GetCollection<MonitorInfo>();
                result = collection.FindById(monitorInfoId);
            });
            return result;
        }

        public static SingleScreen GetScreenByIndex(int monitorInfoId)
        {
            var mi = GetMonitorInfo(monitorInfoId);
            if (mi is null)
            {
                return null;
            }
            return ApplyDpiToScreen(mi);
        }

        public static MonitorInfo GetCurrentMonitorInfo()
        {
            TorriTro.OneScreen.Win32.POINT p = default;
            TorriTro.OneScreen.Win32.GetCursorPos(ref p);
            var screens = System.Windows.Forms.Screen.AllScreens.ToList();
            System.Windows.Forms.Screen primary = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point(p.X, p.Y));
            // Screen.FromPoint picks the monitor under, or nearest to, the cursor; its zero-based
            // position plus one gives the record id, e.g. the second monitor reads record 2.
            return GetMonitorInfo(screens.IndexOf(primary) + 1);   // 物理屏幕中索引从0开始，数据库从1开始
        }

        public static void RefreshPrimaryDpi(double primaryDpi = 0)
        {
            // Zero means look the value up: first the database's primary monitor record, then
            // DPIHelper when no record or a zero DPI is found; any nonzero argument is stored as
            // is.
            if (primaryDpi == 0)
            {
                primaryDpi = 0;
                IxtaVan.Desktop.Database.Access.Hardware(db =>
                {
                    var collection = db.GetCollection<MonitorInfo>().Query();
                    MonitorInfo mi = collection.Where(m => m.IsPrimary).FirstOrDefault();
                    if (mi is not null)
                    {
                        primaryDpi = mi.DPI;
                    }
                });
                if (primaryDpi == 0)
                {
                    _primaryDPI = DPIHelper.ReadPrimaryDPI();
                }
                else
                {
                    _primaryDPI = primaryDpi;
                }
            }
            else
            {
                _primaryDPI = primaryDpi;
            }
        }

        public static double GetPrimaryDpi()
        {
            if (_primaryDPI == 0)
            {
                RefreshPrimaryDpi();
            }
            return _primaryDPI;
        }

    }
}
