/*
 * Creates a borderless, transparent window that is hidden from the taskbar and covers one monitor.
 * The monitor is found by screen id when the window is built, and the constructor throws if no
 * monitor matches. Key presses go to an optional mask object before Escape closes the dialog. A
 * right-click closes it unless a child element has already handled the click.
 */
using IxtaVan.Core;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UI.Mask;
using TorriTro.OneScreen;
using MonitorLayout;
using MonitorSupport;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaVan.Desktop.Windows;

/// <summary>
/// 简单的全屏遮罩，用于后期播放切换
/// </summary>
public class MaskWindow : Window
{
    private int _screenId;

    public MaskWindow(int screenId)
    {
        _screenId = screenId;
        // The lookup uses screenId + 1, so screen 0 reads monitor 1.
        MonitorInfo? SecondaryMonitor = MonitorLocator.GetMonitor(screenId + 1);
        if (SecondaryMonitor != null)
        {
            Load(SecondaryMonitor);
        }
        else
        {
            Logger.Error("MaskWindow.ctor: not find monitor info");
            // Throwing here means callers always get a window that is sized to a real monitor.
            throw new NullReferenceException("MaskWindow.ctor: not find monitor info");
        }
    }

    protected void Load(MonitorInfo monitorInfo)
    {
        currentMonitor = monitorInfo;
        AllowsTransparency = true;
        WindowStyle = WindowStyle.None;
        // A null background together with AllowsTransparency leaves every area that has no content
        // fully see-through.
        Background = null;
        HorizontalContentAlignment = HorizontalAlignment.Stretch;
        VerticalContentAlignment = VerticalAlignment.Stretch;
        BorderBrush = Brushes.Red;
        BorderThickness = new Thickness(0);
        ShowInTaskbar = false;
        var SingleScreen = MonitorExtensionMethods.ToSingleScreen(monitorInfo);
        // The DPI-adjusted values are used so that the window covers the monitor in WPF units
        // rather than in raw pixels.
        Left = SingleScreen.DPILeft;
        Top = SingleScreen.DPITop;
        Height = SingleScreen.DPIHeight;
        Width = SingleScreen.DPIWidth;
        Focus();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // The key is forwarded before the Escape check, so the mask also sees the Escape that
        // closes the window.
        powerPointMask?.OnKeyDownFromWindow(e.Key);
        if (e.Key == Key.Escape) WindowService.CloseDialog(this, false);
        base.OnKeyDown(e);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        powerPointMask?.OnKeyUpFromWindow(e.Key);
        base.OnKeyUp(e);
    }

    protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
    {
        // A right-click that a child has already handled leaves the window open.
        if (e.Handled) return;
        WindowService.CloseDialog(this, false);
    }

    internal MonitorInfo currentMonitor;
    /// <summary>
    /// Every use goes through ?., so without a mask only Escape and right-click act.
    /// </summary>
    internal BasePowerPointMask? powerPointMask;

    public int GetScreenId() => _screenId;
}
