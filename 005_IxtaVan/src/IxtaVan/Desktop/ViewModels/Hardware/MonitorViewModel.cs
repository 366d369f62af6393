/*
 * Holds one screen's bounds and its scaling factor, starting from the factor MonitorLocator
 * reports for its 1-based number. Select hands this monitor to its owning config, whose Index
 * setter loads the saved percent and whose DPI100 setter later updates DPI here.
 */
using CommunityToolkit.Mvvm.Input;
using System.Diagnostics;

namespace IxtaVan.Desktop.ViewModels.Hardware;

public partial class MonitorViewModel : BaseViewModel
{
    private MonitorConfigViewModel _monitorConfigViewModel;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _index;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double _left;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double _top;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double _width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double _height;

    private double _dPI;

    public int Index
    {
        get { return _index; }
        set { _index = value;  }
    }

    public double Left
    {
        get { return _left; }
        set { _left = value; }
    }

    public double Top
    {
        get { return _top; }
        set { _top = value; }
    }

    public double Width
    {
        get { return _width; }
        set { _width = value; }
    }

    public double Height
    {
        get { return _height; }
        set { _height = value; }
    }

    public double DPI
    {
        get { return _dPI; }
        set { _dPI = value; RaiseEventOnlyUI(nameof(DPI)); }
    }

    public MonitorViewModel(int index, MonitorConfigViewModel monitorConfig)
    {
        _dPI = 1.0;
        Index = index;
        DPI = MonitorLayout.MonitorLocator.GetMonitorDpiById(index);
        _monitorConfigViewModel = monitorConfig;
    }

    [RelayCommand]
    public void Select()
    {
        // Position in the list plus one matches the number the config gave at construction, so the
        // third screen selects Index 3; Index is set before IsSelected, so the percent is already
        // loaded when selection is raised.
        _monitorConfigViewModel.Index = _monitorConfigViewModel.Monitors.IndexOf(this) + 1;
        _monitorConfigViewModel.IsSelected = true;
    }
}
