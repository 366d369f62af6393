/*
 * Records the attached monitors in the hardware database at startup. Nothing is written when the
 * stored record count equals Screen.AllScreens.Length. Otherwise all records are deleted and one
 * is written per screen, with Ids starting at 1, the first screen flagged primary, and the single
 * DPI value read once stored on every record.
 */
using TorriTro.OneScreen;
using LiteDB;
using System;
using System.Windows;
using System.Windows.Forms;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.Windows;

namespace IxtaVan.Desktop.Service;

/// <summary>
/// 显示器服务，包含获取到显示器的个数，数据库存储等
/// </summary>
public static class MonitorService
{
    public static void Start()
    {
        Access.Hardware(db =>
        {
            var monitorInfoCol = db.GetCollection<MonitorInfo>();
            var screens = System.Windows.Forms.Screen.AllScreens;
            // Only the number of monitors is compared, so a changed layout with the same monitor
            // count keeps the old records.
            if (monitorInfoCol.Count() == screens.Length) return;
            monitorInfoCol.DeleteAll();
            var dpi = DPIHelper.ReadPrimaryDPI();
            for (var i = 0; i < screens.Length; i++)
            {
                monitorInfoCol.Upsert(new MonitorInfo()
                {
                    Id = 1 + i,
                    DPI = dpi,
                    Index = i,
                    IsPrimary = i == 0
                });
            }
        });
    }
}
