/*
 * The base of every mask shown full-screen over PowerPoint by WindowService.ShowMaskWindow: a
 * transparent canvas (children placed by Canvas.Left/Top and their render transforms, at their own
 * size) that learns its monitor (OnSIDLoaded(MonitorInfo), then the virtual
 * OnSIDLoaded the masks override) and gets the mask window's key presses. BasePowerPointMaskItem is
 * the styled control of a mask's point items. The enums are the masks' selection modes.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxtaVan.Desktop.Models;

namespace IxtaVan.Desktop.UI.Mask;

public class BasePowerPointMask : Canvas
{
    protected MonitorInfo _monitorInfo;

    public BasePowerPointMask()
    {
        Background = Brushes.Transparent;
    }

    public void OnSIDLoaded(MonitorInfo monitorInfo)
    {
        _monitorInfo = monitorInfo;
        OnSIDLoaded();
    }

    public virtual void OnSIDLoaded()
    {
    }

    public virtual void OnKeyDownFromWindow(Key key)
    {
    }

    public virtual void OnKeyUpFromWindow(Key key)
    {
    }

    public MonitorInfo GetMonitorInfo() => _monitorInfo;
}

public class BasePowerPointMaskItem : Control
{
}

public enum RectangleSelectionEnum
{
    RegularMode,
    AdditionMode,
    ReverseMode,
    DeleteMode,
    IntersectMode,
}

public enum RectangleSelectionTriggerModeEnum
{
    Click,
    Rect,
}

public enum ClickSelectionEnum
{
    RegularMode,
    SingleAdditionMode,
    SingleReverseMode,
    RangeAdditionMode,
    RangeReverseMode,
}

public enum BaseSelectShapePointPowerMaskItemEnum
{
    IsNormal,
    IsStart,
    IsEnd,
}
