/*
 * The stand-alone timeline window ("动画时间轴", the timeline button of the effect group and the
 * editor's old-timeline toggle): a window that hosts the timeline editor of the current slide.
 */
using System.Windows;
using IxtaVan.Core.Attributes;
using IxtaVan.Desktop.UserControls;

namespace IxtaVan.Desktop.Windows;

[DialogTitle("动画时间轴")]
public class HPTimelineWindow : Window
{
    public HPTimelineWindow()
    {
        Title = "动画时间轴";
        Width = 900;
        Height = 360;
        Content = new TimelineS2();
    }
}
