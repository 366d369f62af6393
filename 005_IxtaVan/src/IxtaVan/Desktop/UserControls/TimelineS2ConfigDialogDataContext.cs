/*
 * Loads the settings of a TimelineInfo into one Change wrapper per setting, lets the dialog bind
 * to them, and writes them back with Update. Opacities are kept as fractions. The OB properties
 * show them to sliders as percent, and the P properties show the raw fraction. Each OB setter
 * converts the value, stores it through SetValue and raises notifications for both names, so both
 * bindings refresh.
 */
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace IxtaVan.Desktop.UserControls;

public class TimelineS2ConfigDialogDataContext : ObservableObject
{
    public Change<string> WallpaperPath;

    /// <summary>
    /// Example: a slider at 40 stores 0.4, and the getter returns 0.4 * 100 = 40. The notification
    /// names are plain strings, so renaming a property means editing them too.
    /// </summary>
    public double OBWallpaperOpacity { 
        get => WallpaperOpacity.Value * 100d; 
        set
        {
            WallpaperOpacity.SetValue(value / 100d);
            // The P property reads the same Change value, so it must be notified here or its
            // bindings stay stale.
            OnPropertyChanged("PWallpaperOpacity");
            OnPropertyChanged("OBWallpaperOpacity");
        }
    }
    public Change<double> WallpaperOpacity;

    public Change<string> PreviewPath;

    /// <summary>
    /// Unlike the other opacities, this one has no percent wrapper and is kept as stored.
    /// </summary>
    public Change<int> PreviewButtonOpacity;

    public double OBTimeBarOpacity
    {
        get => TimeBarOpacity.Value * 100d;
        set
        {
            TimeBarOpacity.SetValue(value / 100d);
            OnPropertyChanged("PTimeBarOpacity");
            OnPropertyChanged("OBTimeBarOpacity");
        }
    }

    public Change<Stretch> PreviewStretch;

    public double PWallpaperOpacity => WallpaperOpacity.Value;

    public double PTimeBarOpacity => TimeBarOpacity.Value;

    public Change<Core.Color> TimeBarColor;

    public double PInformationPanelOpacity => InformationPanelOpacity.Value;

    public Change<double> TimeBarOpacity;

    public Change<bool> InformationPanelWidthLocked;

    public double OBInformationPanelOpacity
    {
        get => InformationPanelOpacity.Value * 100d;
        set
        {
            InformationPanelOpacity.SetValue(value / 100d);
            OnPropertyChanged("PInformationPanelOpacity");
            OnPropertyChanged("OBInformationPanelOpacity");
        }
    }

    /// <summary>
    /// The getter builds a new brush from TimeBarColor on every read. The setter converts the brush
    /// back into a Core.Color.
    /// </summary>
    public SolidColorBrush OBTimeBarColor
    {
        get => SolidColorBrushHelper.FromCoreColor(TimeBarColor.Value);
        set
        {
            TimeBarColor.SetValue(SolidColorBrushHelper.ToCoreColor(value));
            OnPropertyChanged("OBTimeBarColor");
        }
    }

    public Change<double> InformationPanelOpacity;

    public Change<double> InformationPanelWidth;

    /// <summary>
    /// This constructor leaves every Change field null. The properties and Update need the
    /// constructor that takes a TimelineInfo.
    /// </summary>
    public TimelineS2ConfigDialogDataContext()
    {
    }

    public TimelineS2ConfigDialogDataContext(TimelineInfo info)
    {
        WallpaperPath = new Change<string>(info.WallpaperPath);
        WallpaperOpacity = new Change<double>(info.WallpaperOpacity);
        PreviewPath = new Change<string>(info.PreviewPath);
        PreviewButtonOpacity = new Change<int>(info.PreviewButtonOpacity);
        // The stored colour is parsed into a Core.Color here. Update turns it back with ToLong.
        TimeBarColor = new Change<Core.Color>(Core.Color.Parse(info.TimeBarColor));
        TimeBarOpacity = new Change<double>(info.TimeBarOpacity);
        InformationPanelOpacity = new Change<double>(info.InformationPanelOpacity);
        InformationPanelWidthLocked = new Change<bool>(info.InformationPanelWidthLocked);
        InformationPanelWidth = new Change<double>(info.InformationPanelWidth);
        PreviewStretch = new Change<Stretch>(info.PreviewStretch);
    }

    /// <summary>
    /// Copies every current Value onto info, so all ten settings are overwritten whether or not
    /// they were edited.
    /// </summary>
    public void Update(TimelineInfo info)
    {
        info.WallpaperPath = WallpaperPath.Value;
        info.WallpaperOpacity = WallpaperOpacity.Value;
        info.PreviewPath = PreviewPath.Value;
        info.PreviewButtonOpacity = PreviewButtonOpacity.Value;
        info.TimeBarColor = TimeBarColor.Value.ToLong();
        info.TimeBarOpacity = TimeBarOpacity.Value;
        info.InformationPanelOpacity = InformationPanelOpacity.Value;
        info.InformationPanelWidthLocked = InformationPanelWidthLocked.Value;
        info.InformationPanelWidth = InformationPanelWidth.Value;
        info.PreviewStretch = PreviewStretch.Value;
    }
}
