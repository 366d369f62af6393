/*
 * The timeline editor's display settings, one LiteDB record: wallpaper and preview image (path,
 * opacity 0..1, preview button opacity 0..100, stretch), time-bar colour (Core.Color as long) and
 * opacity, information panel opacity/width/lock, and the last visible time range (NaN: none yet).
 */
using System.Windows.Media;

namespace IxtaVan.Desktop.Models;

public class TimelineInfo
{
    public int Id { get; set; }

    public string WallpaperPath { get; set; } = "";

    public double WallpaperOpacity { get; set; } = 1;

    public string PreviewPath { get; set; } = "";

    public int PreviewButtonOpacity { get; set; } = 100;

    public Stretch PreviewStretch { get; set; } = Stretch.Uniform;

    public long TimeBarColor { get; set; } = new IxtaVan.Core.Color(255, 255, 255).ToLong();

    public double TimeBarOpacity { get; set; } = 1;

    public double InformationPanelOpacity { get; set; } = 1;

    public bool InformationPanelWidthLocked { get; set; }

    public double InformationPanelWidth { get; set; } = 200;

    public double ViewTimeRangeDataStart { get; set; } = double.NaN;

    public double ViewTimeRangeDataEnd { get; set; } = double.NaN;
}
