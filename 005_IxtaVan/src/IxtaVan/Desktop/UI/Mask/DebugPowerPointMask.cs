/*
 * Debug mask that draws a gray box with a dark blue edge over a given rectangle. The rectangle
 * passed to the constructor is converted through a session connector when OnSIDLoaded runs with
 * monitor info present. Every arrange pass then lays the border out on that rectangle.
 */
namespace IxtaVan.Desktop.UI.Mask;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IxtaVan.Core;
using IxtaVan.Desktop.Extensions;
using TorriTro.OneScreen;
using Microsoft.Office.Interop.PowerPoint;
using MonitorSupport;
using Rect=System.Windows.Rect;
using Size=System.Windows.Size;

public class DebugPowerPointMask : BasePowerPointMask
{
    private Border _border;
    private Rect   _rect;
    private SessionMaskConnector _connector;

    public DebugPowerPointMask(Rect rect)
    {
        _rect   = rect;
        _border = new Border
        {
            BorderBrush     = Brushes.DarkBlue,
            BorderThickness = new Thickness(1),
            Background      = Brushes.Gray
        };
        Children.Add( _border );
    }

    /// <summary>
    /// Without _monitorInfo the rectangle keeps the coordinates it was constructed with.
    /// </summary>
    public override void OnSIDLoaded()
    {
        if( _monitorInfo is null ) return;
        Visitor.RunMacroForPresentation( c =>
                                         {
                                             var app = c.Application;
                                             _connector = MonitorExtensionMethods.ToSessionMask( _monitorInfo , app );

                                             // Overwrites _rect with the translated rectangle, so
                                             // every later arrange pass places the border there.
                                             _rect = _connector.TranslateToPhysicR( _rect.ToRECT() ).ToRect();

                                         } );
    }

    protected override Size ArrangeOverride( Size finalSize )
    {
        var ret = base.ArrangeOverride( finalSize );
        _border.Arrange( _rect );
        return ret;
    }
}
