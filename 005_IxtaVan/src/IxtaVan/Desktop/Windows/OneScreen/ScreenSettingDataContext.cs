/*
 * Wraps each SingleScreen in a view model that edits DPI, offsets and the primary flag. The data
 * context builds one view model per screen stored in the database and overlays live monitor values
 * where a monitor is found. It keeps a single primary screen by reacting to IsPrimaryScreen
 * changes. Saving replaces every stored MonitorInfo with the current list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

using IxtaVan.Desktop.OneScreen;
using IxtaVan.Desktop.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorriTro.OneScreen;
using LiteDB;
using MonitorLayout;

namespace IxtaVan.Desktop.Windows.OneScreen;

/// <summary>
/// 单屏设置显示的绑定数据源
/// </summary>
public partial class SingleScreenViewModel : ObservableObject
{
    internal SingleScreen screen;
    public int Index { get; set; }
    public string DeviceID => screen.DeviceID;

    internal bool isPrimary;

    public bool IsPrimaryScreen
    {
        get => isPrimary;
        set
        {
            // Both the bound flag and the underlying screen's IsPrimary are updated.
            SetProperty(ref isPrimary, value);
            screen.IsPrimary = value;
        }
    }

    /// <summary>
    /// 获取或设置当前DPI，扩大了100倍。
    /// </summary>
    public float DPI
    {
        // The UI works in percent, so a scale of 1.25 shows as 125.
        get => screen.RawDPI * 100;
        set
        {
            // Entering 150 stores 1.5 in RawDPI and raises DPI so that bindings refresh.
            SetDPI(value / 100);
        }
    }

    [ObservableProperty]
    private float _offsetX;
    [ObservableProperty]
    private float _offsetY;

    public SingleScreenViewModel(SingleScreen singleScreen)
    {
        this.screen = singleScreen;
    }
    public SingleScreenViewModel()
    {
        this.screen = new();
    }

    private void SetDPI(float value)
    {
        this.screen.RawDPI = value;
        this.OnPropertyChanged(nameof(DPI));
    }

    public override string ToString()
    {
        return Index.ToString();
    }
}

/// <summary>
/// 操作的视图模型
/// </summary>
public partial class ScreenSettingDataContext : ObservableObject
{
    public ObservableCollection<SingleScreenViewModel> SingleScreens { get; }
    [ObservableProperty]
    private  SingleScreenViewModel _selectedScreen;
    internal DocumentCanvas? documentCanvas;
    internal UniScreen? uniScreen;
    public ICommand SaveCommand { get; private set; }
    public ICommand HelpCommand { get; private set; }


    /// <summary>
    /// 读取时需要从数据库中获取扩展显示器的相对位置信息。
    /// </summary>
    public ScreenSettingDataContext()
    {
        SingleScreens = new ObservableCollection<SingleScreenViewModel>();
        SaveCommand = new RelayCommand(SaveMethod);
        HelpCommand = new RelayCommand(HelpMethod);

        var screen = UniScreenExtension.CreateUniScreenFromDB();
        foreach (var singleScreen in screen.Screens)
        {
            // IndexOf gives the position, and the + 1 turns it into the 1-based monitor index, so
            // the first screen queries monitor 1.
            var index = Array.IndexOf(screen.Screens, singleScreen)+1;
            var monitorInfo = MonitorLocator.GetMonitor(index);
            var singleScreenViewModel = new SingleScreenViewModel(singleScreen);
            singleScreenViewModel.Index = index;
            SingleScreens.Add(singleScreenViewModel);
            // Without live info, the screen keeps its stored values and gets no handler, so making
            // it primary does not clear the others.
            if (monitorInfo != null)
            {
                singleScreenViewModel.DPI = (float)monitorInfo.DPI * 100;
                singleScreenViewModel.OffsetX = (float)monitorInfo.OffsetX;
                singleScreenViewModel.OffsetY = (float)monitorInfo.OffsetY;
                singleScreenViewModel.IsPrimaryScreen = monitorInfo.IsPrimary;
                // The handler is attached after the initial values are set, so loading does not
                // run the primary-exclusivity logic.
                singleScreenViewModel.PropertyChanged += SingleScreenViewModel_PropertyChanged;
            }
        }
        SelectedScreen = SingleScreens.FirstOrDefault();
    }

    private void SingleScreenViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (sender is not SingleScreenViewModel model) return;
        if (e.PropertyName != nameof(SingleScreenViewModel.IsPrimaryScreen)) return;
        // A screen cleared because another one became primary keeps that one's DPI.
        if (!model.IsPrimaryScreen && SingleScreens.Any(s => s.IsPrimaryScreen)) return;

        // Dividing by 100 turns the percent value back into a raw scale, for example 125 becomes
        // 1.25.
        var dpi = model.DPI / 100;
        if (!model.IsPrimaryScreen)
        {
            // When a screen stops being primary, the cached DPI is reset to 0 and then read back
            // for the shared PrimaryDPI.
            MonitorLocator.LoadCachedDpi(0);
            dpi = (float)MonitorLocator.GetCachedDpi();
        }
        else
        {
            MonitorLocator.LoadCachedDpi(dpi);
        }


        // Every screen gets the same PrimaryDPI. Each other screen is then cleared, and a screen
        // that was primary raises the handler again, which returns at the check above.
        foreach (var item in SingleScreens)
        {
            item.screen.PrimaryDPI = dpi;
            if (item == model) continue;

            item.IsPrimaryScreen = false;

        }
    }

    public void LoadDocumentCanvas()
    {
        try
        {
            // A failure is ignored, and documentCanvas keeps its earlier value, which starts as
            // null.
            documentCanvas = UniScreenExtension.CreateDocumentCanvas();
        }
        catch { }
    }

    public void HelpMethod()
    {
        // Process.Start with a web address lets the shell open it in the default browser.
        Process.Start(new ProcessStartInfo("https://help.example/docx/169754.html") { UseShellExecute = true });
    }

    public void SaveMethod()
    {
        // SaveData is passed as the callback that receives the database.
        Database.Access.Hardware(SaveData);
    }

    private void SaveData(LiteDatabase database)
    {
        var monitorInfos = database.GetCollection<MonitorInfo>();
        var newInfos = new List<MonitorInfo>();
        for (int i = 0; i < SingleScreens.Count; i++)
        {
            var screen = SingleScreens[i];
            // Ids are the position + 1, which matches the indices used when loading, and DPI is
            // turned back from percent, so 150 is stored as 1.5.
            var info = new MonitorInfo()
            {
                Id = i + 1,
                DeviceID = screen.DeviceID,
                OffsetX = screen.OffsetX,
                OffsetY = screen.OffsetY,
                DPI = screen.DPI / 100d,
                IsPrimary = screen.IsPrimaryScreen,
            };
            newInfos.Add(info);
        }
        // Deleting everything before the bulk insert leaves exactly the current screens, with no
        // records left from monitors that are gone.
        monitorInfos.DeleteAll();
        monitorInfos.InsertBulk(newInfos);
    }
}
