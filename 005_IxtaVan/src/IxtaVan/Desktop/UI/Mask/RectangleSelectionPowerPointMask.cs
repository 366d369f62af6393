/*
 * Mask for dragging a selection rectangle. Pressing the left button captures the mouse and records
 * the start and end points, and moves update the end point. Each arrange pass shows the box
 * between the two points only while the button is held. Left Shift, left Ctrl and Alt switch
 * SelectionMode, and SetBorderStyle recolours the box to match when AllowOtherCommand is true.
 * Releasing the button closes the dialog through WindowService, and GetMouseDragSelection then
 * gives the dragged rectangle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxtaVan.Desktop.Service;
using Point=System.Windows.Point;
using Rect=System.Windows.Rect;
using Size=System.Windows.Size;

namespace IxtaVan.Desktop.UI.Mask;

public class RectangleSelectionPowerPointMask : BasePowerPointMask
{
    /// <summary>
    /// When false, every mode keeps the regular colours.
    /// </summary>
    private bool _allowOtherCommand;

    protected Border _selectionBorder;

    private RectangleSelectionEnum _selectionEnum;

    /// <summary>
    /// Positions in this mask's coordinates; Rect accepts the two corners in any order.
    /// </summary>
    protected Point _startPoint, _endPoint;
    /// <summary>
    /// Reads the live button state rather than a stored flag, so an arrange pass after release
    /// hides the box.
    /// </summary>
    protected bool IsPressed => Mouse.LeftButton == MouseButtonState.Pressed;

    public bool AllowOtherCommand
    {
        get => _allowOtherCommand;
        set => _allowOtherCommand = value;
    }

    public RectangleSelectionEnum SelectionMode
    {
        get => _selectionEnum;
        protected set => _selectionEnum = value;
    }

    public RectangleSelectionPowerPointMask()
    {
        // The first style is therefore the regular one; switching this on later changes colours
        // only from the next mode key.
        AllowOtherCommand = false;
        // 选择框
        _selectionBorder = new Border
        {
            BorderThickness = new Thickness( 1 ),
            Opacity         = 0.75
        };
        SetBorderStyle( RectangleSelectionEnum.RegularMode );
        Children.Add( _selectionBorder );
    }

    protected override Size ArrangeOverride( Size finalSize )
    {
        var ret = base.ArrangeOverride( finalSize );
        if( IsPressed )
        {
            _selectionBorder.Visibility = Visibility.Visible;
            // Rect puts the corners in order, so dragging up and to the left works: start
            // (200,150) and end (100,50) give a 100 by 100 box at (100,50).
            _selectionBorder.Arrange( new Rect( _startPoint , _endPoint ) );
        }
        else
        {
            _selectionBorder.Visibility = Visibility.Hidden;
        }

        return ret;
    }

    protected void SetBorderStyle( RectangleSelectionEnum selectionEnum )
    {
        // Mode colours apply only when AllowOtherCommand is true; the key handlers still change
        // SelectionMode either way.
        if( !AllowOtherCommand )
        {
            _selectionBorder.BorderBrush = Brushes.DarkBlue;
            _selectionBorder.Background  = Brushes.Gray;
        }
        else
        {
            switch( selectionEnum )
            {
                case RectangleSelectionEnum.RegularMode:
                    _selectionBorder.BorderBrush = Brushes.DarkBlue;
                    _selectionBorder.Background  = Brushes.Gray;
                    break;
                case RectangleSelectionEnum.DeleteMode:
                    _selectionBorder.BorderBrush = Brushes.DarkRed;
                    _selectionBorder.Background  = Brushes.Pink;
                    break;
                case RectangleSelectionEnum.AdditionMode:
                    _selectionBorder.BorderBrush = Brushes.Green;
                    _selectionBorder.Background  = Brushes.LightGreen;
                    break;
                case RectangleSelectionEnum.ReverseMode:
                    _selectionBorder.BorderBrush = Brushes.Orange;
                    _selectionBorder.Background  = new SolidColorBrush( Color.FromRgb( 255 , 209 , 63 ) );
                    break;
                case RectangleSelectionEnum.IntersectMode:
                    _selectionBorder.BorderBrush = Brushes.Magenta;
                    _selectionBorder.Background  = Brushes.Purple;
                    break;
            }
        }
    }

    /// <summary>
    /// Only the left Shift and left Ctrl keys switch modes; Key.System is how WPF reports a key
    /// pressed with Alt.
    /// </summary>
    public override void OnKeyDownFromWindow( Key key )
    {
        if( key == Key.LeftShift )
        {
            SelectionMode = RectangleSelectionEnum.AdditionMode;
            SetBorderStyle( SelectionMode );
        }

        if( key == Key.LeftCtrl )
        {
            SelectionMode = RectangleSelectionEnum.ReverseMode;
            SetBorderStyle( SelectionMode );
        }

        if( key == Key.System )
        {
            SelectionMode = RectangleSelectionEnum.DeleteMode;
            SetBorderStyle( SelectionMode );
        }
    }

    /// <summary>
    /// Releasing any of these keys returns to RegularMode, even if another mode key is still down.
    /// </summary>
    public override void OnKeyUpFromWindow( Key key )
    {
        if( key == Key.LeftShift )
        {
            SelectionMode = RectangleSelectionEnum.RegularMode;
            SetBorderStyle( SelectionMode );
        }
        else if( key == Key.LeftCtrl )
        {
            SelectionMode = RectangleSelectionEnum.RegularMode;
            SetBorderStyle( SelectionMode );
        }
        else if( key == Key.System )
        {
            SelectionMode = RectangleSelectionEnum.RegularMode;
            SetBorderStyle( SelectionMode );
        }
    }

    protected override void OnMouseLeftButtonUp( MouseButtonEventArgs e )
    {
        // The arrange pass after release hides the box, because IsPressed is now false.
        ReleaseMouseCapture();
        InvalidateArrange();
        WindowService.CloseDialog( this , true );
    }

    protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e )
    {
        _startPoint = e.GetPosition( this );
        _endPoint   = e.GetPosition( this );
        // Capture keeps move events arriving while the pointer is outside the mask.
        CaptureMouse();

        InvalidateArrange();
    }

    protected override void OnMouseMove( MouseEventArgs e )
    {
        // The end point follows every move, pressed or not; the box is shown only while the button
        // is pressed.
        _endPoint = e.GetPosition( this );

        base.OnMouseMove( e );
        InvalidateArrange();
    }

    /// <summary>
    /// Built from the last recorded points, so after release it returns the final drag; before any
    /// press both points are (0,0).
    /// </summary>
    public Rect GetMouseDragSelection()
    {
        return new Rect( _startPoint , _endPoint );
    }
}
