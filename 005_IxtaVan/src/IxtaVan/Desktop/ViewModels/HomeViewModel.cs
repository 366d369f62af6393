/*
 * Debug-screen commands, exposed as bindable command properties by CommunityToolkit's RelayCommand
 * source generator. Page commands take the clicked element as their parameter, find the
 * NavigationService that hosts it and navigate to a XAML page packed in the desktop assembly. The
 * other commands clear or open the log, show the mask window, or ask the injected command bar to
 * run a ribbon command named by three ID strings.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Navigation;
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Desktop.Service;
using CommunityToolkit.Mvvm.Input;

namespace IxtaVan.Desktop.ViewModels;

[Obsolete("桌面端已废弃")]
public partial class HomeViewModel : BaseViewModel, IHome
{
    ISetting setting;
    ICommandBar bar;
    /// <summary>
    /// Both dependencies are supplied by the caller, and bar is used by the ribbon-command methods.
    /// </summary>
    public HomeViewModel(ISetting setting, ICommandBar bar)
    {
        this.setting = setting;
        this.bar = bar;
    }
    
    
    [RelayCommand]
    public void GotoEffectLibraryPage(object? args)
    {
        // The parameter must be an element inside a Frame or NavigationWindow. Any other argument
        // leaves d null, and GetNavigationService rejects null with an ArgumentNullException.
        DependencyObject? d = args as DependencyObject;
        NavigationService nav = NavigationService.GetNavigationService(d);
        nav.Navigate(new Uri("pack://application:,,,/IxtaVan.Desktop;component/Pages/EffectLibraryPage.xaml"));
    }
    [RelayCommand]
    public void GotoRibbonPage(object? args)
    {
        DependencyObject? d = args as DependencyObject;
        NavigationService nav = NavigationService.GetNavigationService(d);
        nav.Navigate(new Uri("pack://application:,,,/IxtaVan.Desktop;component/Pages/RibbonLikePage.xaml"));
    }

    
    [RelayCommand]
    public void ClearLog()
    {
        Logger.Clear();
    }
    [RelayCommand]
    public void OpenLog()
    {
        Logger.OpenFile();
    }
    [RelayCommand]
    public void OpenWallpaperGallery(object? args)
    {
        DependencyObject? d = args as DependencyObject;
        NavigationService nav = NavigationService.GetNavigationService(d);
        nav.Navigate(new Uri("pack://application:,,,/IxtaVan.Desktop;component/Pages/TodayWallpaperGalleryPage.xaml"));
    }
    [RelayCommand]
    public void DebugMonitor(object? args)
    {
        DependencyObject? d = args as DependencyObject;
        NavigationService nav = NavigationService.GetNavigationService(d);
        nav.Navigate(new Uri("pack://application:,,,/IxtaVan.Desktop;component/Pages/MonitorDisplayPage.xaml"));
    }
    [RelayCommand]
    public void OpenMask()
    {
        WindowService.ShowMaskWindow();
    }

    [RelayCommand]
    public async void GetMessageOrderByFrom()
    {
        
    }
    [RelayCommand]
    public async void GetMessageOrderByTo()
    {
        
    }
    [RelayCommand]
    public void UploadFile()
    {
    }
    [RelayCommand]
    public void OpenWebRequestWindow()
    {
    }
    [RelayCommand]
    public void DownloadFile()
    {
    }
    [RelayCommand]
    public void Timeline()
    {
        // Delegates to the injected command bar, which looks up the ribbon command by these three
        // IDs.
        bar.ExecuteCommand("EASTARTAB","EffectGroup","OpenTimeline");
    }
    [RelayCommand]
    public void ClearDatabase()
    {
        bar.ExecuteCommand("EASTARTAB","DebugGroup","ClearAddInDatabase");
    }
    [RelayCommand]
    public async void Test()
    {
        
    }
    
    [RelayCommand]
    public void CloseWindow(object? param)
    {
        DependencyObject? d = param as DependencyObject;
        // Returns quietly when the parameter is missing or is not an element, since
        // Window.GetWindow rejects null.
        if (d == null) return;
        Window window = Window.GetWindow(d);
        window.Close();
    }
}
