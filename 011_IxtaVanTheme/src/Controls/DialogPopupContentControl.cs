/*
 * Draws a speech-bubble shape with a downward arrow and shows Content inside its rectangular part.
 * The control builds its own two visual children in code: a Path whose geometry group holds a
 * rounded rectangle plus a triangle, and a ContentPresenter placed over it. Fill, stroke and
 * content follow Background, BorderBrush and Content through one-way bindings to the control
 * itself. On every arrange the geometry is reshaped for the new size before the presenter is
 * placed, so the arrow always sits centred on the bottom edge.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxtaVan.Theme.Controls
{
    /// <summary>
    /// 带箭头的dialog
    /// </summary>
    [System.ComponentModel.DefaultProperty(nameof(Content))]
    [System.Windows.Markup.ContentProperty(nameof(Content))]
    class DialogPopupContentControl : Control
    {
        /// <summary>
        /// Plain object content shown by the inner ContentPresenter; the ContentProperty attribute
        /// lets XAML child content land here even though this is not a ContentControl.
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(nameof(Content), typeof(object), typeof(DialogPopupContentControl), new PropertyMetadata());
        public object Content
        {
            get { return (object)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        static DialogPopupContentControl()
        {
            // Keeps the bubble at least 60 by 30, so the rectangle still has room once HandleDepth
            // is taken off the height.
            MinWidthProperty.OverrideMetadata(typeof(DialogPopupContentControl), new FrameworkPropertyMetadata(60.0)); //设置最小长度
            MinHeightProperty.OverrideMetadata(typeof(DialogPopupContentControl), new FrameworkPropertyMetadata(30.0));
        }

        /// <summary>
        /// Order matters: the path at index 0 is drawn first, so the content presenter at index 1
        /// renders over it.
        /// </summary>
        List<Visual> _visuals; // Visual集合
        ContentPresenter _contentPresenter;
        Path _dialogPath;
        RectangleGeometry _rectangleGeometry;
        PathGeometry _triangleGeometry;
        /// <summary>
        /// Only TopRight is read, and it is used as both radii for every corner.
        /// </summary>
        public CornerRadius DialogCornerRadius = new CornerRadius(6);
        public double HandleWidth = 7; //小三角的宽
        public double HandleDepth = 5; //小三角的高
        public ExpandDirection HandleDirection;
        public DialogPopupContentControl()
        {
            // Children are created once here; later arranges only reshape the existing geometries.
            LoadVisual();
        }

        private void LoadVisual()
        {
            _visuals = new List<Visual>();
            //加载dialog路径
            LoadPopupDialogPath(); //包含矩形和小三角
            _contentPresenter = new ContentPresenter();
            //设置dialogPath的填充颜色和边框颜色
            _dialogPath.SetBinding(Shape.FillProperty, new Binding(BackgroundProperty.Name) { Mode = BindingMode.OneWay, Source = this });
            _dialogPath.SetBinding(Shape.StrokeProperty, new Binding(BorderBrushProperty.Name) { Mode = BindingMode.OneWay, Source = this });
            _contentPresenter.SetBinding(ContentPresenter.ContentProperty, new Binding(ContentProperty.Name) { Mode = BindingMode.OneWay, Source = this });

            _visuals.Add(_dialogPath);
            _visuals.Add(_contentPresenter);

            //将可视元素增加到可视树
            AddVisualChild(_dialogPath);
            AddVisualChild(_contentPresenter);
        }

        private void LoadPopupDialogPath()
        {
            _dialogPath = new Path();
            _rectangleGeometry = new RectangleGeometry();
            _triangleGeometry = new PathGeometry();

            GeometryCollection geometries = new GeometryCollection();
            geometries.Add(_rectangleGeometry);
            geometries.Add(_triangleGeometry);
            GeometryGroup geometryGroup = new GeometryGroup()
            {
                Children = geometries
            };

            _dialogPath.Data = geometryGroup;
        }

        //重写VisualChildrenCount，GetVisualChild，ArrangeOverride方法
        protected override int VisualChildrenCount
        {
            get { return _visuals.Count; }
        }
        protected override Visual GetVisualChild(int index)
        {
            // Index must be 0 or 1; anything else makes the list throw.
            return _visuals[index];
        }

        protected override Size ArrangeOverride(Size arrangeBounds) //确定Content的size
        {
            // Geometry first, then presenter; both split the height the same way, with HandleDepth
            // taken from the bottom for the arrow.
            ArrangeDialogGeometry(arrangeBounds);
            ArrangeContentPresenter(arrangeBounds);

            return base.ArrangeOverride(arrangeBounds);
        }

        private void ArrangeDialogGeometry(Size arrangeBounds)
        {
            // Example: bounds 100 by 40 with HandleDepth 5 and HandleWidth 7 give a 100 by 35
            // rectangle and an arrow base from (46.5, 35) to (53.5, 35) with its tip at (50, 40).
            // The arranged height must exceed HandleDepth, since a negative rectangle height makes
            // Rect throw.
            double triangleBottomY = arrangeBounds.Height - HandleDepth; //小三角的底y坐标
            double triangleY = arrangeBounds.Height; //小三角的顶点y坐标
            double triangleMidX = arrangeBounds.Width / 2; //小三角中点的x坐标
            double bottomLeft = triangleMidX - HandleWidth / 2; //小三角底部左端
            double bottomRight = triangleMidX + HandleWidth / 2; //小三角底部右端
            //小三角的坐标路径
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = new Point(bottomLeft, triangleBottomY);
            pathFigure.Segments.Add(new LineSegment(new Point(triangleMidX, triangleY), true));
            pathFigure.Segments.Add(new LineSegment(new Point(bottomRight, triangleBottomY), true));
            pathFigure.IsClosed = true;

            // A fresh figure replaces the old one so repeated arranges don't stack triangles.
            _triangleGeometry.Figures.Clear();
            _triangleGeometry.Figures.Add(pathFigure);

            _rectangleGeometry.Rect = new Rect(0, 0, arrangeBounds.Width, triangleBottomY);
            //设置矩形的边框圆角
            _rectangleGeometry.RadiusX = DialogCornerRadius.TopRight;
            _rectangleGeometry.RadiusY = DialogCornerRadius.TopRight;

            _dialogPath.Width = arrangeBounds.Width;
            _dialogPath.Height = arrangeBounds.Height;
            _dialogPath.Arrange(new Rect(0, 0, arrangeBounds.Width, arrangeBounds.Height));
        }

        private void ArrangeContentPresenter(Size arrangeBounds)
        {
            double triangleBottomY = arrangeBounds.Height - HandleDepth; //小三角底部y坐标
            //设置contentPresenter的边框位置
            _contentPresenter.Arrange(new Rect(0, 0, arrangeBounds.Width, triangleBottomY));
            _contentPresenter.Width = arrangeBounds.Width;
            _contentPresenter.Height = triangleBottomY;
        }
    }
}
