/*
 * Lists each connected screen as a MonitorViewModel numbered from 1 and lets the user set a
 * scaling percent for the chosen one. A monitor's Select sets Index, which loads that monitor's
 * saved factor from the hardware database into DPI100. Writing DPI100 saves the value back as a
 * factor under the same number and copies it to that monitor's DPI.
 */
using IxtaVan.Core;
using IxtaVan.Desktop.Models;
using System.Collections.Generic;
using System.Diagnostics;

namespace IxtaVan.Desktop.ViewModels.Hardware;

public class MonitorConfigViewModel: BaseViewModel
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    private List<MonitorViewModel> _monitors;

    /// <summary>
    /// 1-based number of the selected monitor, also used as the database Id; -1 until a monitor is
    /// selected.
    /// </summary>
    private int _index;

    private bool _isSelected;

    private double _dPI100;

    public List<MonitorViewModel> Monitors
    {
        get { return _monitors; }
        set { _monitors = value; }
    }

    public int Index
    {
        get { return _index; }
        set 
        { 
            _index = value;
            RaiseEventOnlyUI(nameof(Index));
            // Writing the field instead of DPI100 skips its setter, so loading a value does not
            // write it straight back to the database.
            _dPI100 = GetMonitorDpi(value);
            RaiseEventOnlyUI(nameof(DPI100));
        }
    }

    public bool IsSelected
    {
        get { return _isSelected; }
        set { 
            _isSelected = value; 
            RaiseEventOnlyUI(nameof(IsSelected));
        }
    }
    public double DPI100
    {
        get { return _dPI100; }
        set
        {
            // Needs a selection first, because UpdateMonitors indexes Monitors by Index minus one.
            UpdateMonitors(_index, value);
        }
    }

    public MonitorConfigViewModel()
    {
        _index = -1;
        _isSelected = false;
        Monitors = new List<MonitorViewModel>();
        var screens = Helper.ScreenHelper.GetScreens();
        for (int i = 0; i < screens.Length; i++)
        {
            var screen = screens[i];
            var bounds = screen.Bounds;
            var monitor = new MonitorViewModel(i + 1, this);
            monitor.Left = bounds.Left;
            monitor.Top = bounds.Top;
            monitor.Width = bounds.Width;
            monitor.Height = bounds.Height;
            Monitors.Add(monitor);
        }
    }

    private void UpdateMonitors(int targetIndex, double dPI100)
    {
        int index = targetIndex;
        double dPI = dPI100;
        // Zero or negative percents fall back to 100, which is stored as 1.0.
        if (dPI <= 0)
        {
            dPI = 100.0;
        }
        Database.Access.Hardware((db) =>
        {
            var monitorInfos = db.GetCollection<MonitorInfo>();
            var monitor = new MonitorInfo()
            {
                Id = index,
                DPI = dPI / 100.0
            };
            monitorInfos.Upsert(monitor);
        });
        // Example: 150 for monitor 2 saves factor 1.5 under Id 2 and sets Monitors[1].DPI to 1.5.
        Monitors[index - 1].DPI = dPI / 100.0;
        _dPI100 = dPI;
        RaiseEventOnlyUI(nameof(DPI100));
    }

    private double GetMonitorDpi(int index)
    {
        double dpi = 100.0;
        Database.Access.Hardware((db) =>
        { 
            var monitorInfos = db.GetCollection<MonitorInfo>();
            var monitor = monitorInfos.FindById(index);
            if (monitor != null)
            {
                // A stored 1.25 reads back as 125; without a record the default of 100 is kept.
                dpi = System.Math.Round(monitor.DPI * 100.0, 0);
            }
        });
        return dpi;
    }
}
