/*
 * Selectable point item for a mask. ComplexPoint pairs a screen vector with a canvas vector. The
 * item keeps one such point, copies its screen coordinates into X and Y, has a StateEnum
 * dependency property that defaults to IsNormal, and lets subclasses raise OnSelected.
 */
namespace IxtaVan.Desktop.UI.Mask;

using System;
using System.Windows;

public class ComplexPoint
{
    public Vector ScreenPoint;
    public Vector CanvasPoint;
}

public class BaseSelectShapePointPowerMaskItem : BasePowerPointMaskItem
{
    public ComplexPoint OriginPoint;
    public double X { get; set; }
    public double Y { get; set; }

    public static readonly DependencyProperty StateEnumProperty = DependencyProperty.Register( nameof( StateEnum ) ,
                                                                                               typeof( BaseSelectShapePointPowerMaskItemEnum ) ,
                                                                                               typeof( BaseSelectShapePointPowerMaskItem ) ,
                                                                                               new PropertyMetadata( BaseSelectShapePointPowerMaskItemEnum.IsNormal ) );

    public BaseSelectShapePointPowerMaskItemEnum StateEnum
    {
        get { return (BaseSelectShapePointPowerMaskItemEnum)GetValue( StateEnumProperty ); }
        set { SetValue( StateEnumProperty , value ); }
    }

    /// <summary>
    /// Keeps p by reference and copies only its screen coordinates; later changes to p do not
    /// update X and Y.
    /// </summary>
    public void SetPos( ComplexPoint p )
    {
        OriginPoint = p;

        X = p.ScreenPoint.X;
        Y = p.ScreenPoint.Y;
    }

    public event EventHandler OnSelected;

    /// <summary>
    /// Invokes with EventArgs.Empty; with no subscribers nothing happens.
    /// </summary>
    protected void RaiseOnSelected()
    {
        OnSelected?.Invoke( this , EventArgs.Empty );
    }
}
