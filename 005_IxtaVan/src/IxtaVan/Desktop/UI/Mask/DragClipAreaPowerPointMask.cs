/*
 * Overlay for moving a picture shape on a slide. It draws a translucent box that can be dragged
 * over the shape, an orange box over the picture area taken from the crop data, and a red dot at
 * the picture's centre, all turned by the shape's rotation. Slide points become screen pixels
 * through the document window, and are then divided by the value from GetMonitorDpiById (ration)
 * to get overlay units. Dragging the box updates _offset, the shape's top-left in screen pixels.
 * SetLocation then maps _offset back to slide points, moves the shape there and shifts the picture
 * offset so the picture keeps its place on the slide.
 */
namespace IxtaVan.Desktop.UI.Mask;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using IxtaVan.Core;
using IxtaVan.Desktop.Helper;
using Microsoft.Office.Interop.PowerPoint;
using MonitorLayout;
using MouseEventArgs=System.Windows.Input.MouseEventArgs;
using Point=System.Windows.Point;
using Shape=Microsoft.Office.Interop.PowerPoint.Shape;
using Size=System.Windows.Size;
using Vector=System.Windows.Vector;

public class DragClipAreaPowerPointMask : BasePowerPointMask
{
    /// <summary>
    /// The draggable box; only this element carries the mouse handlers.
    /// </summary>
    private Border _background;

    private Border        _crop;
    private Ellipse       _ellipse;
    private Shape         _shape;
    /// <summary>
    /// Mouse position in screen pixels minus _offset at the moment of the press, so later moves keep the grab point
    /// under the cursor.
    /// </summary>
    private Vector        _startPoint;
    /// <summary>
    /// _point0 and _point1 are the slide's corners in points, and _point2 and _point3 are their
    /// screen pixels; ScreenToCanvasPoint interpolates between these pairs.
    /// </summary>
    private Point         _point0;
    private Point         _point1;
    private Point         _point2;
    private Point         _point3;
    /// <summary>
    /// Bounds of the monitor for sid in screen pixels; subtracting them makes positions relative to
    /// that monitor.
    /// </summary>
    private Rect          _pptBound;
    /// <summary>
    /// Divisor from screen pixels to overlay units, set once in the constructor.
    /// </summary>
    private double        ration;
    /// <summary>
    /// Top-left of the dragged box in screen pixels: set in FillData, moved by dragging, read by
    /// SetLocation.
    /// </summary>
    private Point         _offset;
    /// <summary>
    /// Kept as a field so mouse moves can change the box position without rebuilding its transform
    /// group.
    /// </summary>
    private TranslateTransform _translateTransform;
    private RotateTransform    _rotateTransform;

    /// <summary>
    ///     Type == msoPicture
    /// </summary>
    public DragClipAreaPowerPointMask( DocumentWindow docwin , Shape shape , int sid )
    {
        var rect = ScreenHelper.GetScreenByID( sid );
        _pptBound = new Rect( rect.Bounds.Left , rect.Bounds.Top , rect.Bounds.Width , rect.Bounds.Height );
        var multi = MonitorLocator.GetMonitorDpiById( sid + 1 );
        _point0 = new Point( 0 , 0 );
        _point1 = new Point( docwin.Presentation.PageSetup.SlideWidth , docwin.Presentation.PageSetup.SlideHeight );

        _point2 = MapPointsToScreenPoint( docwin , _point0 );
        _point3 = MapPointsToScreenPoint( docwin , _point1 );
        ration  = multi;

        // Must be assigned before the Fill calls, because they read the crop data through this
        // field rather than through the parameter.
        _shape = shape;

        // Children are added in call order, so the dot lies below the box and the orange crop area
        // is drawn on top of both.
        FillTransparent( docwin , shape );

        FillData( docwin , shape );

        FillCrop( docwin , shape );
    }

    private void FillData( DocumentWindow t , Shape shape )
    {
        // Rectangle in screen pixels; dividing its size by ration gives the box size, e.g. 300 by
        // 150 pixels with ration 1.5 gives 200 by 100.
        var rect  = ShapeToScreenHelper.GetShapeRectInScreen( t , shape );
        var size1 = new Size( rect.Size.Width / ration , rect.Size.Height / ration );
        _offset     = rect.Location;
        _startPoint = new Vector();
        _background = new Border
        {
            BorderBrush     = Brushes.DarkBlue,
            BorderThickness = new Thickness( 1 ),
            Background      = Brushes.Gray,
            Opacity         = 0.75
        };
        var rotation = shape.Rotation;
        _background.RenderTransform = new RotateTransform( rotation , size1.Width / 2 , size1.Height / 2 );

        // Handlers are attached to the box only, so a press elsewhere on the mask does not start a
        // move.
        _background.MouseLeftButtonDown += Border_MouseLeftButtonDown;
        _background.MouseLeftButtonUp   += Border_MouseLeftButtonUp;
        _background.MouseMove           += Border_MouseMove;

        // Position relative to the monitor's top-left in overlay units: a shape at screen x 2120
        // on a monitor starting at 1920, with ration 1.25, sits at 160.
        _translateTransform = new TranslateTransform( ( _offset.X - _pptBound.Left ) / ration , ( _offset.Y - _pptBound.Top ) / ration );
        _rotateTransform    = new RotateTransform( rotation );

        _background.Width           = size1.Width;
        _background.Height          = size1.Height;
        // The centre origin makes the group turn the box about its own centre before the
        // translation moves it.
        _background.RenderTransformOrigin = new Point( 0.5 , 0.5 );

        var t1 = new TransformGroup();
        t1.Children = new TransformCollection
        {
            _rotateTransform, _translateTransform
        };
        _background.RenderTransform = t1;
        Children.Add( _background );
    }

    private void FillCrop( DocumentWindow t , Shape shape )
    {
        // Crop values are in slide points. The picture's centre is the shape's centre plus
        // PictureOffset, and left and top step back half the picture size. For example, a shape at
        // (100,50) sized 200 by 100, with offset (20,-10) and a 300 by 150 picture, gives centre
        // (220,90) and top-left (70,15).
        var shapeLeft   = _shape.PictureFormat.Crop.ShapeLeft;
        var shapeTop    = _shape.PictureFormat.Crop.ShapeTop;
        var shapeWidth  = _shape.PictureFormat.Crop.ShapeWidth;
        var shapeHeight = _shape.PictureFormat.Crop.ShapeHeight;
        var shapeRight  = _shape.PictureFormat.Crop.ShapeWidth;
        var shapeBottom = _shape.PictureFormat.Crop.ShapeHeight;
        var offsetX     = _shape.PictureFormat.Crop.PictureOffsetX;
        var offsetY     = _shape.PictureFormat.Crop.PictureOffsetY;
        var width       = _shape.PictureFormat.Crop.PictureWidth;
        var height      = _shape.PictureFormat.Crop.PictureHeight;
        var actualLeft  = shapeLeft + offsetX;
        var actualTop   = shapeTop + offsetY;

        var originX = shapeLeft + shapeWidth  / 2;
        var originY = shapeTop  + shapeHeight / 2;
        var originCropX = originX + offsetX;
        var originCropY = originY + offsetY;
        var left = originCropX - width / 2;
        var top  = originCropY - height / 2;

        var angle = shape.Rotation;

        var map1    = MapPointsToScreenPoint( t , new Point( left , top ) );
        var map2    = MapPointsToScreenPoint( t , new Point( left + width , top + height ) );
        // The size comes from the difference of the mapped corners, so it follows the window zoom;
        // corners 400 pixels apart with ration 2 give a width of 200.
        var size2 = new Size( ( map2.X - map1.X ) / ration , ( map2.Y - map1.Y ) / ration );

        _crop = new Border
        {
            BorderBrush     = Brushes.Yellow,
            BorderThickness = new Thickness( 1 ),
            Background      = Brushes.Orange
        };
        _crop.RenderTransformOrigin = new Point( 0.5 , 0.5 );
        _crop.Width                 = size2.Width;
        _crop.Height                = size2.Height;

        var origin = new Point( originX , originY );
        var offset = new Point( originCropX , originCropY );

        // Screen-pixel vector from the shape's centre to the picture's centre, before any
        // rotation.
        var mapOffset = MapPointsToCanvasPoint( t , origin , offset ); // 图片偏移

        var origincenter = new Point( originX , originY );
        var localOffset  = MapPointsToScreenPoint( t , origincenter );


        // With the centre render origin, this group puts the box's centre at the shape's on-screen
        // centre, relative to the monitor, plus the centre-to-picture vector turned by the shape's
        // angle. The last translate and the centre origin offset each other.
        var t1 = new TransformGroup();
        t1.Children = new TransformCollection
        {
            new TranslateTransform( mapOffset.X / ration , mapOffset.Y / ration ), // 平移出来左上角

            new RotateTransform( angle: angle ), // 进行旋转变化

            new TranslateTransform( ( -_pptBound.Left + localOffset.X ) / ration , ( -_pptBound.Top + localOffset.Y ) / ration ), // 平移出来左上角

            new TranslateTransform( -size2.Width / 2 , -size2.Height / 2 ),
        };
        _crop.RenderTransform = t1;
        Children.Add( _crop );
    }

    private void FillTransparent( DocumentWindow t , Shape shape )
    {
        var shapeLeft   = _shape.PictureFormat.Crop.ShapeLeft;
        var shapeTop    = _shape.PictureFormat.Crop.ShapeTop;
        var shapeWidth  = _shape.PictureFormat.Crop.ShapeWidth;
        var shapeHeight = _shape.PictureFormat.Crop.ShapeHeight;
        var shapeRight  = _shape.PictureFormat.Crop.ShapeWidth;
        var shapeBottom = _shape.PictureFormat.Crop.ShapeHeight;
        var offsetX     = _shape.PictureFormat.Crop.PictureOffsetX;
        var offsetY     = _shape.PictureFormat.Crop.PictureOffsetY;
        var width       = _shape.PictureFormat.Crop.PictureWidth;
        var height      = _shape.PictureFormat.Crop.PictureHeight;

        var originX = shapeLeft + shapeWidth  / 2;
        var originY = shapeTop  + shapeHeight / 2;
        var x1      = originX + offsetX;
        var y1      = originY + offsetY;

        var rotation = shape.Rotation;

        var origincenter = new Point( originX , originY );
        var localCenter  = MapPointsToScreenPoint( t , origincenter );

        // Vector from the shape's centre to the picture's centre in screen pixels; the dot is
        // moved by it and then turned with the shape.
        var point = MapPointsToCanvasPoint( t , new Point( originX , originY ) , new Point( x1 , y1 ) ); // 中心到图片中心的距离

        _ellipse = new Ellipse
        {
            Fill = Brushes.Red,
            Width = 20,
            Height = 20,
            RenderTransformOrigin = new Point( 0.5 , 0.5 )
        };
        // Same order as the crop box: offset, rotate, then move to the shape's centre. The -10
        // shifts are half of the dot's 20-unit size.
        _ellipse.RenderTransform = new TransformGroup
        {
            Children = new TransformCollection
            {
                new TranslateTransform( point.X / ration , point.Y / ration ),
                new RotateTransform( rotation ),
                new TranslateTransform( ( localCenter.X - _pptBound.Left ) / ration , ( localCenter.Y - _pptBound.Top ) / ration ),
                new TranslateTransform( -10 , -10 )
            }
        };
        Children.Add( _ellipse );
    }

    /// <summary>
    /// Converts slide points to absolute screen pixels with the window's PointsToScreenPixelsX and
    /// PointsToScreenPixelsY, which take floats, so the coordinates are narrowed.
    /// </summary>
    private Point MapPointsToScreenPoint( DocumentWindow window , Point point )
    {
        var x = point.X;
        var y = point.Y;

        var x1 = window.PointsToScreenPixelsX( (float)x );
        var y1 = window.PointsToScreenPixelsY( (float)y );
        return new Point( x1 , y1 );
    }

    /// <summary>
    /// Screen-pixel vector from p1 to p2, so the window position drops out; slide points that map
    /// to (400,300) and (480,300) give (80,0).
    /// </summary>
    private Point MapPointsToCanvasPoint( DocumentWindow window , Point p1 , Point p2 )
    {
        var exp1 = MapPointsToScreenPoint( window , p1 );
        var exp2 = MapPointsToScreenPoint( window , p2 );

        return new Point( exp2.X - exp1.X , exp2.Y - exp1.Y );
    }

    private void Border_MouseMove( object sender , MouseEventArgs e )
    {
        // Moves only while the left button is held; mouse capture keeps events arriving if the
        // pointer leaves the box.
        if( e.LeftButton == MouseButtonState.Pressed )
        {
            var p1 = e.GetPosition( this );

            // Shifts _offset by as much as the mouse has moved since the press. With ration 1, pressed at
            // (500,300) with _offset (2120,400), _startPoint is (-1620,-100), so a move to
            // (510,300) gives (2130,400).
            _offset                 = (Point)( (Vector)p1 * ration - _startPoint );
            // Same conversion as in FillData, so the box follows the mouse while its rotation
            // stays untouched.
            _translateTransform.X =  ( _offset.X - _pptBound.Left ) / ration;
            _translateTransform.Y =  ( _offset.Y - _pptBound.Top ) / ration;

            InvalidateArrange();
        }
    }

    private void Border_MouseLeftButtonUp( object sender , MouseButtonEventArgs e )
    {
        // Ends the drag; _offset keeps the last position for SetLocation.
        _background.ReleaseMouseCapture();
        _startPoint = new Vector();
    }

    private void Border_MouseLeftButtonDown( object sender , MouseButtonEventArgs e )
    {
        // Remembers where the box was grabbed, so the box does not jump to the cursor.
        _startPoint = (Vector)Mouse.GetPosition( this ) * ration - (Vector)_offset;
        _background.CaptureMouse();
    }
    public void Dispose() { }

    /// <summary>
    /// Applies the drag to the slide. It moves the shape so that its top-left is the slide point
    /// for _offset, then changes PictureOffset so the picture stays where it was. The old centre
    /// and the old offset come from values read before the move.
    /// </summary>
    public void SetLocation()
    {
        var shapeLeft   = _shape.PictureFormat.Crop.ShapeLeft;
        var shapeTop    = _shape.PictureFormat.Crop.ShapeTop;
        var shapeWidth  = _shape.PictureFormat.Crop.ShapeWidth;
        var shapeHeight = _shape.PictureFormat.Crop.ShapeHeight;
        var offsetX     = _shape.PictureFormat.Crop.PictureOffsetX;
        var offsetY     = _shape.PictureFormat.Crop.PictureOffsetY;
        var originX = shapeLeft + shapeWidth  / 2;
        var originY = shapeTop  + shapeHeight / 2;

        var originCropX = originX + offsetX;
        var originCropY = originY + offsetY;

        var width  = _shape.PictureFormat.Crop.PictureWidth;
        var height = _shape.PictureFormat.Crop.PictureHeight;
        var left   = originCropX - width  / 2;
        var top    = originCropY - height / 2;

        var angle  = _shape.Rotation;
        var des    = $"px:{left} py:{top} ox:{offsetX} oy:{offsetY}";
        // The shape is moved here; the centre computed above is still the one from before the
        // move.
        SetPictureLoaction( _shape , _offset );

        var newLocation = ScreenToCanvasPoint( _offset );
        var background = new Point( originX , originY );
        // New shape centre in slide points: the new top-left plus half of the size read before the
        // move.
        var c           = new Point( newLocation.X + shapeWidth / 2 , newLocation.Y + shapeHeight / 2 );
        // The offset is treated as lying in the shape's unrotated frame. It is turned to slide
        // axes, combined with the centre shift, then turned back.
        var v = new Vector( -offsetX , -offsetY  );
        v = RotateVectorByAngle( v , angle );
        var tv = v + c - background;
        // The net result is the old offset minus the centre shift expressed in the shape's frame.
        // With no rotation, an offset of (10,0) and a move of 30 points to the right give tv
        // (20,0) and a new offset of (-20,0), keeping the picture centre 10 points right of the
        // old centre.
        tv = RotateVectorByAngle( tv , -angle );

        _shape.PictureFormat.Crop.PictureOffsetX = (float)( -tv.X );
        _shape.PictureFormat.Crop.PictureOffsetY = (float)( -tv.Y );

        Logger.Info( $"当前拖拽到屏幕的画布位置:{_offset}, 转换为画布的点:{newLocation}, 图形角度:{angle},图片偏移量:{v}， 新的图片偏移量:{tv}" );
    }

    /// <summary>
    /// Writes Left and Top in slide points, converted from a point given in screen pixels.
    /// </summary>
    private void SetPictureLoaction( Shape shape , Point screenPoint )
    {
        var newlocation = ScreenToCanvasPoint( screenPoint );
        shape.Left = (float)( newlocation ).X;
        shape.Top  = (float)( newlocation ).Y;
    }

    /// <summary>
    /// Rotates by an angle in degrees using the standard formula. (1,0) turned by 90 gives (0,1),
    /// which with y pointing down is a clockwise turn, like RotateTransform. The zero vector is
    /// returned as is, because Normalize would divide by a length of zero.
    /// </summary>
    private Vector RotateVectorByAngle( Vector v , double angle )
    {
        if( v.X == 0 && v.Y == 0 ) return v;
        var v1 = v;
        v1.Normalize();
        var x = v1.X;
        var y = v1.Y;
        var sin = Math.Sin( angle * Math.PI / 180 );
        var cos = Math.Cos( angle * Math.PI / 180 );

        var ny = y * cos + x * sin;
        var nx = x * cos - y * sin;
        return new Vector( v.Length * nx , v.Length * ny );
    }

    /// <summary>
    /// Linear map from screen pixels to slide points using the corner pairs stored at construction.
    /// With _point2.X 400, _point3.X 1360 and a 960-point slide, screen x 880 gives a fraction of
    /// 0.5 and 480 points. It assumes the window's view has not changed since construction.
    /// </summary>
    private Point ScreenToCanvasPoint( Point v )
    {
        var i = ( v.X - _point2.X ) / ( _point3.X - _point2.X );
        var j = ( v.Y - _point2.Y ) / ( _point3.Y - _point2.Y );

        var u = _point1.X - _point0.X;
        var q = _point1.Y - _point0.Y;
        var h = i * u + _point0.X;
        var w = j * q + _point0.Y;

        return new Point( h , w );
    }
}
