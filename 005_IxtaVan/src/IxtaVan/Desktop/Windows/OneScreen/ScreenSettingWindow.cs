/*
 * Keeps a mask window lined up with the document canvas on the screen the user picked, while this
 * settings dialog is open. A 30 ms timer reloads the canvas through the view model and builds a
 * SessionMaskConnector from it, the selected screen's index and that screen's offsets. It then
 * pushes the screen bounds and the canvas bounds to the mask window on the UI thread. Save runs
 * the view model's save and closes with true, and Close closes with false. Closing the owner
 * window calls LoadCachedDpi, closes the mask and disposes the timer.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Interfaces;
using IxtaVan.Desktop.OneScreen;
using TorriTro.OneScreen;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.Windows.OneScreen;

/// <summary>
/// Interaction logic for ScreenSettingWindow.xaml
/// </summary>
[DialogID("ScreenSettingWindow", IsMode = false, IsTopmost = true, IsUnique = true)]
[Desktop.Attributes.PageFixSize(300d, double.NaN)]
[DialogTitle("屏幕适配")]
public partial class ScreenSettingWindow : UserControl ,IOnClosed
{
    /// <summary>
    /// The mask window is created and shown on the first read of Value, normally the first tick
    /// that reaches the dispatcher block; Window_Closed also reads Value, so it creates the mask
    /// then if no tick did.
    /// </summary>
    private Lazy<MaskCanvasWindow> MaskCanvasWindow;
    private System.Timers.Timer Timer;
    private ScreenSettingDataContext ViewModel;
    
    public ScreenSettingWindow()
    {
        this.MaskCanvasWindow = new Lazy<MaskCanvasWindow>(() =>
        {
            var v = new MaskCanvasWindow();
            v.Show();
            return v;
        });
        
        // The owner window is looked up on Loaded, not in the constructor, and its Closed event
        // drives all cleanup.
        this.Loaded += ScreenSettingWindow_Loaded;
        InitializeComponent();
        
        this.ViewModel = new ScreenSettingDataContext();
        this.DataContext = this.ViewModel;
        
        // Elapsed fires on a thread-pool thread, so UI properties are only set inside
        // Dispatcher.Invoke; the timer starts before the control is loaded.
        this.Timer = new System.Timers.Timer();
        this.Timer.Interval = 30;
        this.Timer.Elapsed += Timer_Elapsed;
        this.Timer.Start();
    }

    private void ScreenSettingWindow_Loaded(object sender, RoutedEventArgs e)
    {
        var window = WindowService.GetOwnerWindow(this);
        window.Closed += Window_Closed;
    }

    private void Window_Closed(object sender, EventArgs e)
    {
        MonitorLayout.MonitorLocator.LoadCachedDpi(0d);
        this.MaskCanvasWindow.Value.Close();
        // Stop halts further ticks and Close releases the timer; both run only from the owner's
        // Closed event.
        this.Timer.Stop();
        this.Timer.Close();
    }
    
    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        // The canvas is reloaded on every tick, so a canvas that appears or changes after the
        // dialog opens is picked up; each early return skips the tick and leaves the mask where it
        // last was.
        this.ViewModel.LoadDocumentCanvas();
        
        if (this.ViewModel.documentCanvas == null) return;
        if (this.ViewModel.SelectedScreen == null) return;

        var screenIndex = this.ViewModel.SelectedScreen.screen;
        if (screenIndex is null) return;
        
        // A fresh connector is built each tick, so edited offsets take effect within about 30 ms.
        var connector = new SessionMaskConnector(documentCanvas: this.ViewModel.documentCanvas
                                               , screenIndex: screenIndex);
										 
		connector.OffsetX = this.ViewModel.SelectedScreen.OffsetX;
		connector.OffsetY = this.ViewModel.SelectedScreen.OffsetY;

        // Invoke blocks the timer thread until the UI update is done, so ticks that arrive during
        // it queue behind it.
        Application.Current.Dispatcher.Invoke(() =>
        {
            // The window covers the whole screen in its DPI bounds, and the canvas inside it takes
            // RLeft/RTop with the AHeight/AWidth size.
            this.MaskCanvasWindow.Value.Left = screenIndex.DPILeft;
            this.MaskCanvasWindow.Value.Top = screenIndex.DPITop;
            this.MaskCanvasWindow.Value.Height = screenIndex.DPIHeight;
            this.MaskCanvasWindow.Value.Width = screenIndex.DPIWidth;

            this.MaskCanvasWindow.Value.CanvasLeft = connector.RLeft;
            this.MaskCanvasWindow.Value.CanvasTop = connector.RTop;
            this.MaskCanvasWindow.Value.CanvasHeight = connector.AHeight;
            this.MaskCanvasWindow.Value.CanvasWidth = connector.AWidth;
        });
    }

    /// <summary>
    /// Left empty; cleanup is done in Window_Closed instead.
    /// </summary>
    public void OnClose()
    {
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        // The view model saves before the dialog closes with a true result.
        this.ViewModel.SaveMethod();
        WindowService.CloseDialog(this, true);
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        WindowService.CloseDialog(this, false);
    }
}
