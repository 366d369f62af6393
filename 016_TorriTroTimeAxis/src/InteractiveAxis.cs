/*
 * Implements a WPF timeline control on top of DuoSlider, whose visible window runs from StartPoint
 * to EndPoint inside a total Duration. The constructor builds the child visuals once and wires
 * their drag and click handlers: a background strip, two current-time thumbs, a tick trace, and
 * the selection thumbs and buttons. Tag containers come from TagsSource or AddTag and are kept in
 * _tagItems. Each drag handler turns a pixel delta or a mouse position into time, clamps it,
 * writes a dependency property and raises the matching event. OnPropertyChanged then restyles
 * children, rebuilds tags or invalidates arrange, and ArrangeOverride maps every time back to
 * pixels. Visual children are indexed back visuals first, then tags, then the base visuals, and
 * that index order is also the drawing order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using TorriTro.TimeAxis.Common.Extensions;
using System.Windows.Controls;
using TorriTro.TimeAxis.RamDecoder.Model;

namespace TorriTro.TimeAxis
{
    /// <summary>
    /// 可交互的坐标轴，用于视频内部时间节点选择
    /// </summary>
    public class InteractiveAxis : DuoSlider
    {
        /// <summary>
        /// Seconds used as the step for one wheel event in OnMouseWheel. It is subtracted from or
        /// added to the window length when zooming, and added to both ends when panning. For
        /// example, a 10 s window zooms in to 9.5 s.
        /// </summary>
        private const double ScrollDelta = 0.5;
        /// <summary>
        /// Filled only through AddVisualBack, which here adds just _spacePanelBorder.
        /// GetVisualChild returns these first, so they are drawn underneath the tags and the base
        /// visuals.
        /// </summary>
        private IList<Visual> _backVisuals; // 背部的可视对象
        /// <summary>
        /// In horizontal layout it is arranged inside the top strip, SpacePanelThickness tall,
        /// centred on the current-time tick. Dragging it rewrites CurrentTime from the mouse
        /// position.
        /// </summary>
        private Thumb _currentPointThumb; //当前处于时间轴的什么位置 根据时间轴是水平或垂直，确定具体是平行与垂直。
        /// <summary>
        /// Arranged in the middle band below the strip. It shares all three drag handlers with
        /// _currentPointThumb, so dragging either one moves the same CurrentTime.
        /// </summary>
        private Thumb _currentPointThumbInSequence; //当前处于时间轴的什么位置 同上 不过是在坐标的另一侧，方便带子大 不然拿到滑块 只能背靠时间轴界定位置。
        /// <summary>
        /// Its StartPoint and EndPoint are copied from this control by OnRangeChanged whenever
        /// StartPoint or EndPoint changes.
        /// </summary>
        private TickTrace _trace; //实际上就是评论弹幕轨迹
        [Obsolete("标签功能现在会放在别的界面上",true)]
        private TagsPanel _tagsPanel; //用于标签的 未使用
        /// <summary>
        /// Dragging it changes only SelectedStartPoint. Going left it is floored at zero; going
        /// right it stays at least CommonData.MinInterval before both SelectedEndPoint and
        /// EndPoint.
        /// </summary>
        private Thumb _selectedStartPointThumb; //时间轴上分割走需要的 辅助当前 左边游标 
        /// <summary>
        /// Dragging it changes only SelectedEndPoint. Going right it is capped at EndPoint; going
        /// left it stays at least CommonData.MinInterval after SelectedStartPoint and StartPoint.
        /// </summary>
        private Thumb _selectedEndPointThumb; //同上 右边游标
        /// <summary>
        /// Shifts both ends by the same time delta, so the selected duration is kept except where
        /// an end is pinned at a bound.
        /// </summary>
        private Thumb _selectedMainThumb; //同上 滑块位置，通过改变滑块的位置 从而能改变 左右边游标的位置（左右边跟随滑块改变 同样目标位置）
        /// <summary>
        /// Clicking raises OnSelectTime with SelectedStartPoint; it is arranged centred on the
        /// range start.
        /// </summary>
        private Button _selectedStartPointButton; //滑块辅助 左边游标 调度器 当作左边按钮
        /// <summary>
        /// Clicking raises OnSelectTime with SelectedEndPoint; it is arranged centred on the range
        /// end.
        /// </summary>
        private Button _selectedEndPointButton; //同上 右边
        /// <summary>
        /// Every entry is also a visual child, because VisualChildrenCount and GetVisualChild read
        /// this list. Each Add must therefore be paired with AddVisualChild, and each Remove with
        /// RemoveVisualChild.
        /// </summary>
        private List<TagItem> _tagItems; // 时间轴上方的标签项，主要用于提供备选项
        /// <summary>
        /// Grey strip across the top in horizontal layout. A left press on it sets CurrentTime from
        /// the mouse X, and moving with the button held keeps updating it.
        /// </summary>
        private Border _spacePanelBorder;  //时间轴调度器 用于控制时间轴
        /// <summary>
        /// 指定的时间区段发生变化时的回调事件
        /// </summary>
        public event EventHandler<TimeBlockRangeChangeArgument> OnDragCompleted;
        /// <summary>
        /// 选中的列表项被选择时的回调事件
        /// </summary>
        public event EventHandler<TimeSpan> OnSelectTime;
        /// <summary>
        /// 选中范围的开始时间发生变化时的回调事件
        /// </summary>
        public event EventHandler<TimeSpan> OnDragBlockStartTimeChanged;
        /// <summary>
        /// 选中范围的结束时间发生变化时的回调事件
        /// </summary>
        public event EventHandler<TimeSpan> OnDragBlockEndTimeChanged;
        /// <summary>
        /// 选中范围整体发生变化时的回调
        /// </summary>
        public event EventHandler<TimeBlockRangeChangeArgument> OnDragBlockDurationChanged;

        /// <summary>
        /// Raised with the new CurrentTime after a press or move on the strip, and after every drag
        /// step of either current-time thumb, including in vertical layout where the time is not
        /// changed.
        /// </summary>
        public event EventHandler<TimeSpan> OnDragCurrentTimeChanged;

        /// <summary>
        /// 时间轴的当前值，该值所在的位置将会被特殊标记
        /// </summary>
        public TimeSpan CurrentTime
        {
            // Values are stored exactly as given. OnPropertyChanged only re-arranges, which moves
            // both current-time thumbs to the new tick.
            get { return (TimeSpan)GetValue(CurrentTimeProperty); }
            set { SetValue(CurrentTimeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CurrentTime.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CurrentTimeProperty =
            DependencyProperty.Register("CurrentTime", typeof(TimeSpan), typeof(InteractiveAxis), new PropertyMetadata(TimeSpan.Zero));

        /// <summary>
        /// 当前时间游标的样式
        /// </summary>
        public Style CurrentPointThumbStyle
        {
            get { return (Style)GetValue(CurrentPointThumbStyleProperty); }
            set { SetValue(CurrentPointThumbStyleProperty, value); }
        }

        /// <summary>
        /// OnPropertyChanged assigns a new value directly to _currentPointThumb.Style.
        /// </summary>
        public static readonly DependencyProperty CurrentPointThumbStyleProperty =
            DependencyProperty.Register("CurrentPointThumbStyle", typeof(Style), typeof(InteractiveAxis), new PropertyMetadata(null));
        /// <summary>
        /// 当前时间游标的样式
        /// </summary>
        public Style CurrentPointThumbInSequenceStyle
        {
            get { return (Style)GetValue(CurrentPointThumbInSequenceStyleProperty); }
            set { SetValue(CurrentPointThumbInSequenceStyleProperty, value); }
        }

        /// <summary>
        /// OnPropertyChanged assigns a new value directly to _currentPointThumbInSequence.Style.
        /// </summary>
        public static readonly DependencyProperty CurrentPointThumbInSequenceStyleProperty =
            DependencyProperty.Register("CurrentPointThumbInSequenceStyle", typeof(Style), typeof(InteractiveAxis), new PropertyMetadata(null));

        /// <summary>
        /// 选中时间范围滑块的样式
        /// </summary>
        public Style SelectionMainThumbStyle
        {
            get { return (Style)GetValue(SelectionMainThumbStyleProperty); }
            set { SetValue(SelectionMainThumbStyleProperty, value); }
        }

        /// <summary>
        /// OnPropertyChanged assigns a new value directly to _selectedMainThumb.Style.
        /// </summary>
        public static readonly DependencyProperty SelectionMainThumbStyleProperty =
            DependencyProperty.Register("SelectionMainThumbStyle", typeof(Style), typeof(InteractiveAxis), new PropertyMetadata(null));
        /// <summary>
        /// 选中时间范围左侧游标样式
        /// </summary>
        public Style SelectionStartHandleThumbStyle
        {
            get { return (Style)GetValue(SelectionStartHandleThumbStyleProperty); }
            set { SetValue(SelectionStartHandleThumbStyleProperty, value); }
        }

        /// <summary>
        /// OnPropertyChanged assigns a new value directly to _selectedStartPointThumb.Style.
        /// </summary>
        public static readonly DependencyProperty SelectionStartHandleThumbStyleProperty =
            DependencyProperty.Register("SelectionStartHandleThumbStyle", typeof(Style), typeof(InteractiveAxis), new PropertyMetadata(null));

        /// <summary>
        /// 选中时间范围右侧游标样式
        /// </summary>
        public Style SelectionEndHandleThumbStyle
        {
            get { return (Style)GetValue(SelectionEndHandleThumbStyleProperty); }
            set { SetValue(SelectionEndHandleThumbStyleProperty, value); }
        }

        /// <summary>
        /// OnPropertyChanged assigns a new value directly to _selectedEndPointThumb.Style.
        /// </summary>
        public static readonly DependencyProperty SelectionEndHandleThumbStyleProperty =
            DependencyProperty.Register("SelectionEndHandleThumbStyle", typeof(Style), typeof(InteractiveAxis), new PropertyMetadata(null));
        /// <summary>
        /// 选中时间范围的调节按钮样式
        /// </summary>
        public Style SelectionButtonStyle
        {
            get { return (Style)GetValue(SelectionButtonStyleProperty); }
            set { SetValue(SelectionButtonStyleProperty, value); }
        }

        /// <summary>
        /// One style shared by both selection buttons; OnPropertyChanged assigns it to each of
        /// them.
        /// </summary>
        public static readonly DependencyProperty SelectionButtonStyleProperty =
            DependencyProperty.Register("SelectionButtonStyle", typeof(Style), typeof(InteractiveAxis), new PropertyMetadata(null));

        /// <summary>
        /// 标签控件的样式
        /// </summary>
        public Style TagContainerStyle
        {
            get { return (Style)GetValue(TagContainerStyleProperty); }
            set { SetValue(TagContainerStyleProperty, value); }
        }

        /// <summary>
        /// A change is applied to every existing tag container, and TagItemTemplate is reapplied to
        /// each container at the same time.
        /// </summary>
        public static readonly DependencyProperty TagContainerStyleProperty =
            DependencyProperty.Register("TagContainerStyle", typeof(Style), typeof(InteractiveAxis), new PropertyMetadata(null));

        /// <summary>
        /// 标签数据源，需要提供<see cref="TimeSpan"/>的属性
        /// </summary>
        public IList TagsSource
        {
            // Assigning a new list rebuilds all tag containers. Only a list that also implements
            // INotifyCollectionChanged produces containers, and afterwards each Add notification
            // creates one more container.
            get { return (IList)GetValue(TagsSourceProperty); }
            set { SetValue(TagsSourceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TagsSource.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TagsSourceProperty =
            DependencyProperty.Register("TagsSource", typeof(IList), typeof(InteractiveAxis), new PropertyMetadata(null));

        /// <summary>
        /// 标签项的数据模板（在标签容器<see cref="TagItem"/>样式的属性中呈现时有效）
        /// </summary>
        public DataTemplate TagItemTemplate
        {
            get { return (DataTemplate)GetValue(TagItemTemplateProperty); }
            set { SetValue(TagItemTemplateProperty, value); }
        }

        /// <summary>
        /// A change is pushed into ContentTemplate of every existing tag container.
        /// </summary>
        public static readonly DependencyProperty TagItemTemplateProperty =
            DependencyProperty.Register("TagItemTemplate", typeof(DataTemplate), typeof(InteractiveAxis), new PropertyMetadata(null));

        /// <summary>
        /// 空间区域的厚度
        /// </summary>
        /// <remarks>默认：20</remarks>
        public double SpacePanelThickness
        {
            get { return (double)GetValue(SpacePanelThicknessProperty); }
            set { SetValue(SpacePanelThicknessProperty, value); }
        }

        /// <summary>
        /// Height of the top strip in horizontal layout. The trace, the selection block, the second
        /// current thumb and _border all start this far down, and changing the value re-arranges.
        /// </summary>
        public static readonly DependencyProperty SpacePanelThicknessProperty =
            DependencyProperty.Register("SpacePanelThickness", typeof(double), typeof(InteractiveAxis), new PropertyMetadata(20d));

        /// <summary>
        /// 滑块区域的厚度
        /// </summary>
        /// <remarks>默认：10<seealso cref="SpacePanelThickness"/></remarks>
        public double SliderThickness
        {
            get { return (double)GetValue(SliderThicknessProperty); }
            set { SetValue(SliderThicknessProperty, value); }
        }

        /// <summary>
        /// Height of the bottom band (horizontal) or width of the right band (vertical) given to
        /// the base slider. It is subtracted from the space available to the trace.
        /// </summary>
        public static readonly DependencyProperty SliderThicknessProperty =
            DependencyProperty.Register("SliderThickness", typeof(double), typeof(InteractiveAxis), new PropertyMetadata(10d));

        /// <summary>
        /// 时间轴当前时间点的厚度<seealso cref="InteractiveAxis.CurrentTime"/>
        /// </summary>
        public double CurrentTimeThickness
        {
            get { return (double)GetValue(CurrentTimeThicknessProperty); }
            set { SetValue(CurrentTimeThicknessProperty, value); }
        }

        /// <summary>
        /// Width of each current-time thumb along the axis. The thumb is placed from tick −
        /// CurrentTimeThickness/2, so it is centred on the tick.
        /// </summary>
        public static readonly DependencyProperty CurrentTimeThicknessProperty =
            DependencyProperty.Register("CurrentTimeThickness", typeof(double), typeof(InteractiveAxis), new PropertyMetadata(30d));

        /// <summary>
        /// 选中区域的滑块厚度<seealso cref="SelectionMainThumbStyle"/>
        /// </summary>
        public double SelectedHandleThickness
        {
            get { return (double)GetValue(SelectedHandleThicknessProperty); }
            set { SetValue(SelectedHandleThicknessProperty, value); }
        }

        /// <summary>
        /// Width of the start and end handles. ArrangeSelectedBlockHorizontal raises it to at least
        /// half of CommonData.MinButtonThickness.
        /// </summary>
        public static readonly DependencyProperty SelectedHandleThicknessProperty =
            DependencyProperty.Register("SelectedHandleThickness", typeof(double), typeof(InteractiveAxis), new PropertyMetadata(5d));

        /// <summary>
        /// 时间轴标签的宽度厚度
        /// </summary>
        public double TagThickness
        {
            get { return (double)GetValue(TagThicknessProperty); }
            set { SetValue(TagThicknessProperty, value); }
        }

        /// <summary>
        /// Width of each tag container, which is centred on its mapped TimePoint. Changing it
        /// re-arranges.
        /// </summary>
        public static readonly DependencyProperty TagThicknessProperty =
            DependencyProperty.Register("TagThickness", typeof(double), typeof(InteractiveAxis), new PropertyMetadata(30d));

        /// <summary>
        /// 选中区域的开始时间
        /// </summary>
        /// <remarks>默认：<seealso cref="TimeSpan.Zero"/></remarks>
        public TimeSpan SelectedStartPoint
        {
            get { return (TimeSpan)GetValue(SelectedStartPointProperty); }
            set { SetValue(SelectedStartPointProperty, value); }
        }

        /// <summary>
        /// Any write to this or SelectedEndPoint recomputes SelectedDuration and re-arranges. The
        /// range limits are enforced only by the drag methods, not here.
        /// </summary>
        public static readonly DependencyProperty SelectedStartPointProperty =
            DependencyProperty.Register("SelectedStartPoint", typeof(TimeSpan), typeof(InteractiveAxis), new PropertyMetadata((TimeSpan.Zero)));

        /// <summary>
        /// 选中区域的结束时间
        /// </summary>
        /// <remarks>默认：<seealso cref="CommonData.MinInterval"/></remarks>
        public TimeSpan SelectedEndPoint
        {
            get { return (TimeSpan)GetValue(SelectedEndPointProperty); }
            set { SetValue(SelectedEndPointProperty, value); }
        }

        /// <summary>
        /// The default is CommonData.MinInterval, so a fresh control has a selection from zero to
        /// MinInterval. This matches SelectedDuration's default.
        /// </summary>
        public static readonly DependencyProperty SelectedEndPointProperty =
            DependencyProperty.Register("SelectedEndPoint", typeof(TimeSpan), typeof(InteractiveAxis), new PropertyMetadata(CommonData.MinInterval));

        /// <summary>
        /// 选中区域的持续时间，只读属性
        /// </summary>
        public TimeSpan SelectedDuration
        {
            // Reads through the key's DependencyProperty. The value is written by
            // OnPropertyChanged as SelectedEndPoint − SelectedStartPoint, so a selection from 2 s
            // to 5 s gives 3 s.
            get { return (TimeSpan)GetValue(SelectedDurationProperty.DependencyProperty); }
            set { SetValue(SelectedDurationProperty, value); }
        }

        /// <summary>
        /// Registered read-only, so SetValue works only with this key, as the setter and
        /// OnPropertyChanged do.
        /// </summary>
        public static readonly DependencyPropertyKey SelectedDurationProperty =
            DependencyProperty.RegisterReadOnly("SelectedDuration", typeof(TimeSpan), typeof(InteractiveAxis), new PropertyMetadata(CommonData.MinInterval));

        /// <summary>
        /// 选中区域左右按钮的尺寸
        /// </summary>
        public double SelectedButtonSize
        {
            get { return (double)GetValue(SelectedButtonSizeProperty); }
            set { SetValue(SelectedButtonSizeProperty, value); }
        }

        /// <summary>
        /// Side length of the square selection buttons, which are centred on the range edges.
        /// Changing it re-arranges.
        /// </summary>
        public static readonly DependencyProperty SelectedButtonSizeProperty =
            DependencyProperty.Register("SelectedButtonSize", typeof(double), typeof(InteractiveAxis), new PropertyMetadata(20d));

        /// <summary>
        /// Each child is created once through the Create methods and kept for the control's
        /// lifetime. Handlers are attached to these exact instances, and the Style properties are
        /// later pushed onto them in OnPropertyChanged.
        /// </summary>
        public InteractiveAxis()
        {
            // Must exist before AddVisualBack is called for _spacePanelBorder further down.
            _backVisuals = new List<Visual>();
            // 添加选择区域的视觉控件
            _selectedStartPointThumb = CreateSelectedTimePointThumb();
            _selectedEndPointThumb = CreateSelectedTimePointThumb();
            _selectedMainThumb = CreateSelectedMainThumb();

            _selectedStartPointButton = CreateSelectedTimeButton();
            _selectedEndPointButton = CreateSelectedTimeButton();

            // Both buttons only report a time through OnSelectTime; they do not change any
            // property.
            _selectedStartPointButton.Click += _selectedStartPointButton_Click;
            _selectedEndPointButton.Click += _selectedEndPointButton_Click;

            // The selection block is registered through AddVisual, so GetVisualChild reaches it
            // after the back visuals and tags.
            AddVisual(_selectedMainThumb, _selectedStartPointThumb, _selectedEndPointThumb);

            // Only the main thumb shifts both ends. All three selection thumbs share one
            // DragCompleted handler, which releases capture and reports the final range.
            _selectedMainThumb.DragDelta += _selectedMainThumb_DragDelta;
            _selectedMainThumb.DragCompleted += _selectedThumb_DragCompleted;
            // The edge thumbs capture the mouse on DragStarted, so deltas keep arriving while the
            // pointer is off the narrow handle.
            _selectedStartPointThumb.DragStarted += _selectedStartPointThumb_DragStarted;
            _selectedStartPointThumb.DragDelta += _selectedStartPointThumb_DragDelta;
            _selectedStartPointThumb.DragCompleted += _selectedThumb_DragCompleted;
            _selectedEndPointThumb.DragStarted += _selectedEndPointThumb_DragStarted;
            _selectedEndPointThumb.DragDelta += _selectedEndPointThumb_DragDelta;
            _selectedEndPointThumb.DragCompleted += _selectedThumb_DragCompleted;

            // 背景容器 用于时间轴
            _spacePanelBorder = new Border()
            {
                Style = null,
                Background = new SolidColorBrush(Color.FromArgb(255, (byte)(0.95 * 255), (byte)(0.95 * 255), (byte)(0.95 * 255))),
            };

            // Added as a back visual, so it has the lowest child index and is drawn under
            // everything else.
            AddVisualBack(_spacePanelBorder);
            // Press and move work together: the press captures the mouse and sets the time, and
            // each move while the left button is held updates it again.
            _spacePanelBorder.MouseMove += _spacePanelBorder_MouseMove;
            _spacePanelBorder.MouseLeftButtonDown += _spacePanelBorder_MouseLeftButtonDown;
            // 当前时间显示
            _currentPointThumb = CreateCurrentPointThumb();
            AddVisual(_currentPointThumb);
            // Both current-time thumbs use the same three handlers, so their behaviour is
            // identical.
            _currentPointThumb.DragDelta += _currentPointThumb_DragDelta; //可以拖动当前时间
            _currentPointThumb.DragStarted += _currentPointThumb_DragStarted;
            _currentPointThumb.DragCompleted += _currentPointThumb_DragCompleted;
            // 时间轴部分
            _trace = CreateTickTrace();
            // The trace is registered after the first current thumb and before the second one.
            AddVisual(_trace);
            // 当前时间显示 这个是在另一侧的 便于拖动选择时间
            _currentPointThumbInSequence = CreateCurrentPointThumbInSequence();
            AddVisual(_currentPointThumbInSequence);
            _currentPointThumbInSequence.DragDelta += _currentPointThumb_DragDelta; //可以拖动当前时间
            _currentPointThumbInSequence.DragStarted += _currentPointThumb_DragStarted;
            _currentPointThumbInSequence.DragCompleted += _currentPointThumb_DragCompleted;
            AddVisual(_selectedStartPointButton, _selectedEndPointButton);
            // Must be non-null before layout, because VisualChildrenCount and ArrangeOverride read
            // it.
            _tagItems = new List<TagItem>();
        }

        /// <summary>
        /// Capture taken here is released in _selectedThumb_DragCompleted.
        /// </summary>
        private void _selectedEndPointThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            _selectedEndPointThumb.CaptureMouse();
        }
        /// <summary>
        /// Capture taken here is released in _selectedThumb_DragCompleted.
        /// </summary>
        private void _selectedStartPointThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            _selectedStartPointThumb.CaptureMouse();
        }

        /// <summary>
        /// Maps the click X to a time in the visible window: time = StartPoint + X /
        /// ActualWidth × (EndPoint − StartPoint). For a window of 10 s to 30 s, a width of
        /// 400 and X = 100, this gives 10 + 0.25 × 20 = 15 s.
        /// </summary>
        private void _spacePanelBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var border = sender as Border;
            if (border == null)
                return;
            // Capturing keeps MouseMove firing on the strip even after the pointer leaves it, so
            // scrubbing continues until the button is released.
            border.CaptureMouse();
            var point = e.GetPosition(sender as Border);
            // Width is the arranged width, the one ArrangeOverride lays the axis out over.
            var viewWidth = ActualWidth;
            var totalDuration = EndPoint - StartPoint;
            var percent = point.X / viewWidth;
            CurrentTime = StartPoint + TimeSpan.FromSeconds((percent) * totalDuration.TotalSeconds);

            OnDragCurrentTimeChanged?.Invoke(this,CurrentTime);
        }

        /// <summary>
        /// Uses the same mapping as the press handler, but the result is floored at zero; there is
        /// no upper clamp, so dragging past the right edge can exceed EndPoint.
        /// </summary>
        private void _spacePanelBorder_MouseMove(object sender, MouseEventArgs e)
        {
            var border = sender as Border;
            if (border == null)
                return;
            // The first move without the left button ends the capture taken on press, so hovering
            // after a release does not scrub.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                border.ReleaseMouseCapture();
                return;
            }
            var point = e.GetPosition(sender as Border);
            var viewWidth = ActualWidth;
            var totalDuration = EndPoint - StartPoint;
            var percent = point.X / viewWidth;
           // With StartPoint 0, a 20 s window, a width of 400 and X = −40 outside the strip, the
           // result is −2 s, which becomes 0.
           CurrentTime = MathEx.Max(TimeSpan.Zero, StartPoint + TimeSpan.FromSeconds((percent) * totalDuration.TotalSeconds));

            OnDragCurrentTimeChanged?.Invoke(this, CurrentTime);

        }

        private void _selectedEndPointButton_Click(object sender, RoutedEventArgs e)
        {
            // Reports the current end time; SelectedEndPoint is not changed.
            OnSelectTime?.Invoke(this, SelectedEndPoint);
        }

        private void _selectedStartPointButton_Click(object sender, RoutedEventArgs e)
        {

            // Reports the current start time; SelectedStartPoint is not changed.
            OnSelectTime?.Invoke(this, SelectedStartPoint);
        }

        /// <summary>
        /// Runs for all three selection thumbs. It releases any capture held by the sender, then
        /// reports the final SelectedStartPoint and SelectedEndPoint together.
        /// </summary>
        private void _selectedThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var control = sender as Control;
            control?.ReleaseMouseCapture();
            OnDragCompleted?.Invoke(this, new TimeBlockRangeChangeArgument(SelectedStartPoint, SelectedEndPoint));
        }

        /// <summary>
        /// Orientation is decided by the actual size: wider than tall is horizontal, and a square
        /// control takes the vertical path. The event is raised after clamping, so it carries the
        /// stored end time.
        /// </summary>
        private void _selectedEndPointThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // 右侧游标移动的主方向与滑块实际显示的大方向一致 垂直与水平
            if (ActualWidth > ActualHeight)
                SelectedRightPositionHorizontalMove(e.HorizontalChange);
            else
                SelectedRightPositionVerticalMove(e.VerticalChange);

            OnDragBlockEndTimeChanged?.Invoke(this, SelectedEndPoint);
        }
        /// <summary>
        /// 选中区域右侧滑块的水平移动（手动按水平移动的开始结束时间）
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedRightPositionHorizontalMove(double delta)
        {
            // The sign of the delta chooses the bound. Rightward moves are capped at EndPoint,
            // while a zero or negative delta uses the lower bound built from the start plus
            // CommonData.MinInterval.
            if (delta > 0)
                SelectedRightPositionRightMove(delta);//右移
            else
                SelectedRightPositionLeftMove(delta);//左移
        }
        /// <summary>
        /// 选中区域右侧滑块的垂直移动（手动按垂直移动的开始结束时间）
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedRightPositionVerticalMove(double delta)
        {
            // A positive VerticalChange, which points down on screen, goes to
            // SelectedRightPositionUpMove and its lower bound. A zero or negative one goes to
            // SelectedRightPositionDownMove.
            if (delta > 0)
                SelectedRightPositionUpMove(delta);//上移
            else
                SelectedRightPositionDownMove(delta);//下移
        }
        /// <summary>
        /// 选中区域右侧滑块的左移动：通过水平偏移值修改选中区域的开始和结束时间
        /// </summary>
        /// <param name="delta">偏移值</param>
        private void SelectedRightPositionLeftMove(double delta)
        {
            // The lower bound is the later of SelectedStartPoint + MinInterval and StartPoint +
            // MinInterval. Taking MinInterval as 1 s with a selected start of 4 s and a window
            // start of 2 s gives 5 s, so an end at 6 s moved by −3 s lands on 5 s.
            var deltaTime = SelectedGetFromHorizontalDelta(delta);
            var max = MathEx.Max(SelectedStartPoint + CommonData.MinInterval, StartPoint + CommonData.MinInterval);
            if (SelectedEndPoint + deltaTime < max)
                SelectedEndPoint = max;
            else
                SelectedEndPoint += deltaTime;
        }
        /// <summary>
        /// 选中区域右侧滑块的右移动：通过水平偏移值修改选中区域的开始和结束时间
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedRightPositionRightMove(double delta)
        {
            // Capped at the window's EndPoint, not at Duration. With EndPoint 30 s, an end at 28 s
            // moved by +5 s becomes 30 s.
            var deltaTime = SelectedGetFromHorizontalDelta(delta);
            var max = EndPoint;
            if (SelectedEndPoint + deltaTime > max)
                SelectedEndPoint = max;
            else
                SelectedEndPoint += deltaTime;
        }
        /// <summary>
        /// 选中区域右侧滑块的上移动：通过垂直偏移值修改选中区域的开始和结束时间
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedRightPositionUpMove(double delta)
        {
            // Uses the same lower bound as the leftward case, with the time step taken from the
            // vertical delta.
            var deltaTime = SelectedGetFromVerticalDelta(delta);
            var max = MathEx.Max(SelectedStartPoint + CommonData.MinInterval, StartPoint + CommonData.MinInterval);
            if (SelectedEndPoint + deltaTime < max)
                SelectedEndPoint = max;
            else
                SelectedEndPoint += deltaTime;
        }
        /// <summary>
        /// 选中区域右侧滑块的下移动：通过垂直偏移值修改选中区域的开始和结束时间
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedRightPositionDownMove(double delta)
        {
            // Reached only with zero or negative deltas. The cap is the current end itself, so
            // here the end can only stay or move earlier, and no lower bound is applied.
            var deltaTime = SelectedGetFromVerticalDelta(delta);
            var max = SelectedEndPoint;
            if (SelectedEndPoint + deltaTime > max)
                SelectedEndPoint = max;
            else
                SelectedEndPoint += deltaTime;
        }

        /// <summary>
        /// Mirrors the end-handle handler, choosing the branch by ActualWidth against ActualHeight.
        /// </summary>
        private void _selectedStartPointThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // 调整选中区域左侧时间
            // 左侧游标移动的主方向与滑块实际显示的大方向一致 垂直与水平
            if (ActualWidth > ActualHeight)
                SelectedLeftPositionHorizontalMove(e.HorizontalChange);
            else
                SelectedLeftPositionVerticalMove(e.VerticalChange);
            // Raised after clamping, with the stored start time.
            OnDragBlockStartTimeChanged?.Invoke(this, SelectedStartPoint);
        }
        /// <summary>
        /// 选中区域左侧滑块的水平移动（手动按水平移动的开始结束时间）
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedLeftPositionHorizontalMove(double delta)
        {
            // Rightward moves use the upper bound derived from the end and EndPoint; zero or
            // negative deltas use the zero floor.
            if (delta > 0)
                SelectedLeftPositionRightMove(delta);//右移
            else
                SelectedLeftPositionLeftMove(delta);//左移
        }
        /// <summary>
        /// 选中区域左侧滑块的垂直移动（手动按垂直移动的开始结束时间）
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedLeftPositionVerticalMove(double delta)
        {
            // A positive, downward VerticalChange goes to the zero-floor method; a zero or
            // negative one goes to the method with the upper bound.
            if (delta > 0)
                SelectedLeftPositionUpMove(delta);//上移
            else
                SelectedLeftPositionDownMove(delta);//下移
        }
        /// <summary>
        /// 选中区域左侧滑块的左移动：通过水平偏移值修改选中区域的开始和结束时间
        /// </summary>
        /// <param name="delta">偏移值</param>
        private void SelectedLeftPositionLeftMove(double delta)
        {
            // The floor is zero rather than StartPoint, so the start can move before the visible
            // window. A start at 1 s moved by −3 s becomes 0.
            var deltaTime = SelectedGetFromHorizontalDelta(delta);
            var min = TimeSpan.Zero;
            if (SelectedStartPoint + deltaTime < min)
                SelectedStartPoint = min;
            else
                SelectedStartPoint += deltaTime;
        }
        /// <summary>
        /// 选中区域左侧滑块的右移动：通过水平偏移值修改选中区域的开始和结束时间
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedLeftPositionRightMove(double delta)
        {
            // The upper bound is the earlier of SelectedEndPoint − MinInterval and EndPoint −
            // MinInterval. Taking MinInterval as 1 s with an end of 10 s and EndPoint 30 s gives 9
            // s.
            var deltaTime = SelectedGetFromHorizontalDelta(delta);
            var max = MathEx.Min(SelectedEndPoint - CommonData.MinInterval, EndPoint - CommonData.MinInterval);
            if (SelectedStartPoint + deltaTime > max)
                SelectedStartPoint = max;
            else
                SelectedStartPoint += deltaTime;
        }
        /// <summary>
        /// 选中区域左侧滑块的上移动：通过垂直偏移值修改选中区域的开始和结束时间
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedLeftPositionUpMove(double delta)
        {
            // Uses the same zero floor as the leftward case, with the time step taken from the
            // vertical delta.
            var deltaTime = SelectedGetFromVerticalDelta(delta);
            var min = TimeSpan.Zero;
            if (SelectedStartPoint + deltaTime < min)
                SelectedStartPoint = min;
            else
                SelectedStartPoint += deltaTime;
        }
        /// <summary>
        /// 选中区域左侧滑块的下移动：通过垂直偏移值修改选中区域的开始和结束时间
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedLeftPositionDownMove(double delta)
        {
            // Uses the same upper bound as the rightward case, with the time step taken from the
            // vertical delta.
            var deltaTime = SelectedGetFromVerticalDelta(delta);
            var max = MathEx.Min(SelectedEndPoint - CommonData.MinInterval, EndPoint - CommonData.MinInterval);
            if (SelectedStartPoint + deltaTime > max)
                SelectedStartPoint = max;
            else
                SelectedStartPoint += deltaTime;
        }

        /// <summary>
        /// Moves the whole range, then reports both ends together through
        /// OnDragBlockDurationChanged.
        /// </summary>
        private void _selectedMainThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (ActualWidth > ActualHeight)
                SelectedMainPositionHorizontalMove(e.HorizontalChange);
            else
                SelectedMainPositionVerticalMove(e.VerticalChange);
            OnDragBlockDurationChanged?.Invoke(this, new TimeBlockRangeChangeArgument(SelectedStartPoint, SelectedEndPoint));
        }
        /// <summary>
        /// 选中滑块的水平移动
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedMainPositionHorizontalMove(double delta)
        {
            // A positive delta shifts the range later; a zero or negative delta shifts it earlier
            // with a zero floor.
            if (delta > 0)
                SelectedMainPositionRightMove(delta);//右移
            else
                SelectedMainPositionLeftMove(delta);//左移
        }
        /// <summary>
        /// 选中滑块的垂直移动
        /// </summary>
        /// <param name="delta"></param>
        private void SelectedMainPositionVerticalMove(double delta)
        {
            // This is reversed from the edge handles: a positive, downward VerticalChange goes to
            // SelectedMainPositionDownMove, which is capped at Duration.
            if (delta > 0)
                SelectedMainPositionDownMove(delta);//下移
            else
                SelectedMainPositionUpMove(delta);//上移
        }

        private void SelectedMainPositionLeftMove(double delta)
        {
            // If the shifted start would drop below zero, the range is pinned at zero with its
            // length kept. For example, start 3 s, end 8 s and a delta of −5 s gives start 0 and
            // end 5 s.
            var deltaTime = SelectedGetFromHorizontalDelta(delta);
            var min = TimeSpan.Zero;
            if (SelectedStartPoint + deltaTime < min)
            {
                // The end is computed first because it reads the old SelectedStartPoint. Reversing
                // the two writes would use the new start of zero and lose the length.
                SelectedEndPoint = SelectedEndPoint - SelectedStartPoint + min;
                SelectedStartPoint = min;
            }
            else
            {
                // Each write fires OnPropertyChanged on its own, so SelectedDuration briefly
                // reflects one end already moved and the other not.
                SelectedEndPoint += deltaTime;
                SelectedStartPoint += deltaTime;

            }
        }

        private void SelectedMainPositionRightMove(double delta)
        {
            // Uses the same Duration cap as the downward move, with the time step taken from the
            // horizontal delta.
            var deltaTime = SelectedGetFromHorizontalDelta(delta);
            var max = Duration;
            if (SelectedEndPoint + deltaTime > max)
            {
                var selectedDuration = SelectedEndPoint - SelectedStartPoint;
                SelectedStartPoint = max - selectedDuration;
                SelectedEndPoint = max;
            }
            else
            {
                SelectedEndPoint += deltaTime;
                SelectedStartPoint += deltaTime;
            }
        }
        private void SelectedMainPositionUpMove(double delta)
        {
            // Uses the same zero pinning as the leftward move, with the time step taken from the
            // vertical delta.
            var deltaTime = SelectedGetFromVerticalDelta(delta);
            var min = TimeSpan.Zero;
            if (SelectedStartPoint + deltaTime < min)
            {
                SelectedEndPoint = SelectedEndPoint - SelectedStartPoint + min;
                SelectedStartPoint = min;
            }
            else
            {
                SelectedEndPoint += deltaTime;
                SelectedStartPoint += deltaTime;
            }
        }

        private void SelectedMainPositionDownMove(double delta)
        {
            // The cap is the total Duration, not EndPoint. With a Duration of 60 s, a range from
            // 50 s to 58 s and a delta of +5 s, the length of 8 s is kept and the range becomes 52
            // s to 60 s.
            var deltaTime = SelectedGetFromVerticalDelta(delta);
            var max = Duration;
            if (SelectedEndPoint + deltaTime > max)
            {
                var selectedDuration = SelectedEndPoint - SelectedStartPoint;
                SelectedStartPoint = max - selectedDuration;
                SelectedEndPoint = max;
            }
            else
            {
                SelectedEndPoint += deltaTime;
                SelectedStartPoint += deltaTime;
            }
        }

        /// <summary>
        /// Removes a tag only when its container has a DataContext. The data item is removed from
        /// TagsSource, and the container is removed from _tagItems and from the visual children.
        /// The container has to be removed here directly because ObColl_CollectionChanged ignores
        /// Remove notifications.
        /// </summary>
        private void Item_OnDeleteRequest(object sender, EventArgs e)
        {
            if (!(sender is TagItem ti)) return;
            // 如果标签项绑定数据
            if (ti.DataContext != null)
            {
                TagsSource?.Remove(ti.DataContext);
                _tagItems.Remove(ti);
                RemoveVisualChild(ti);
            }
            InvalidateArrange();
        }

        /// <summary>
        /// Moves the tag's TimePoint according to orientation, then invalidates arrange so that
        /// ArrangeTagPanelHorizontal places the tag at its new time.
        /// </summary>
        private void Item_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is TagItem tagItem)
            {
                var position = tagItem.TimePoint;
                if (ActualWidth > ActualHeight)
                    SelectedTagPositionHorizontalMove(tagItem, e.HorizontalChange);
                else
                    SelectedTagPositionVerticalMove(tagItem, e.VerticalChange);
            }

            InvalidateArrange();
        }

        /// <summary>
        /// A positive delta moves the tag later, capped at Duration; a zero or negative delta moves
        /// it earlier, floored at StartPoint.
        /// </summary>
        private void SelectedTagPositionHorizontalMove(TagItem tagItem, double delta)
        {
            if (delta > 0)
                SelectedTagPositionRightMove(tagItem, delta);//右移
            else
                SelectedTagPositionLeftMove(tagItem, delta);//左移
        }

        /// <summary>
        /// A positive, downward VerticalChange goes to the method with the StartPoint floor; a zero
        /// or negative one goes to the Duration cap.
        /// </summary>
        private void SelectedTagPositionVerticalMove(TagItem tagItem, double delta)
        {
            if (delta > 0)
                SelectedTagPositionUpMove(tagItem, delta);//上移
            else
                SelectedTagPositionDownMove(tagItem, delta);//下移
        }

        /// <summary>
        /// The floor is the window's StartPoint, so a tag cannot be dragged before the visible
        /// range. A tag at 12 s in a window starting at 10 s, moved by −5 s, becomes 10 s.
        /// </summary>
        private void SelectedTagPositionLeftMove(TagItem tagItem, double delta)
        {
            var deltaTime = SelectedGetFromHorizontalDelta(delta);
            var min = StartPoint;
            if (tagItem.TimePoint + deltaTime < min)
                tagItem.TimePoint = min;
            else
                tagItem.TimePoint += deltaTime;
        }

        /// <summary>
        /// The cap is Duration rather than EndPoint, so a tag can be dragged beyond the visible
        /// end, up to the total length.
        /// </summary>
        private void SelectedTagPositionRightMove(TagItem tagItem, double delta)
        {
            var deltaTime = SelectedGetFromHorizontalDelta(delta);
            var max = Duration;
            if (tagItem.TimePoint + deltaTime > max)
                tagItem.TimePoint = max;
            else
                tagItem.TimePoint += deltaTime;
        }
        /// <summary>
        /// Uses the same StartPoint floor as the leftward move, with the time step taken from the
        /// vertical delta.
        /// </summary>
        private void SelectedTagPositionUpMove(TagItem tagItem, double delta)
        {
            var deltaTime = SelectedGetFromVerticalDelta(delta);
            var min = StartPoint;
            if (tagItem.TimePoint + deltaTime < min)
                tagItem.TimePoint = min;
            else
                tagItem.TimePoint += deltaTime;
        }

        /// <summary>
        /// Uses the same Duration cap as the rightward move, with the time step taken from the
        /// vertical delta.
        /// </summary>
        private void SelectedTagPositionDownMove(TagItem tagItem, double delta)
        {
            var deltaTime = SelectedGetFromVerticalDelta(delta);
            var max = Duration;
            if (tagItem.TimePoint + deltaTime > max)
                tagItem.TimePoint = max;
            else
                tagItem.TimePoint += deltaTime;
        }

        private void Item_OnClick(object sender, EventArgs e)
        {
            // Reports the tag's TimePoint through the same OnSelectTime event that the selection
            // buttons use.
            if (sender is TagItem ti)
                OnSelectTime?.Invoke(this, ti.TimePoint);
        }
        /// <summary>
        /// 视频开始和结束时间变化后 调整 时间轴弹幕范围
        /// </summary>
        /// <param name="startTime">新开始时间</param>
        /// <param name="endTime">新结束时间</param>
        private void OnRangeChanged(TimeSpan startTime, TimeSpan endTime)
        {
            // Keeps the trace's window identical to this control's window, so it scrolls and zooms
            // with the axis.
            _trace.StartPoint = startTime;
            _trace.EndPoint = endTime;
        }

        private void ObColl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add creates a container and takes just NewItems[0], so a notification carrying
            // several items produces one container. Remove drops the containers of the removed
            // items, Reset drops them all, and Replace and Move leave them unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // These containers get both the style and the template. TimePoint is not set
                    // here, unlike in AddTag.
                    var item = new TagItem()
                    {
                        Style = TagContainerStyle,
                        ContentTemplate = TagItemTemplate,
                        DataContext = e.NewItems[0]
                    };
                    _tagItems.Add(item);
                    AddVisualChild(item);
                    item.OnClick += Item_OnClick;
                    item.OnDragDelta += Item_OnDragDelta;
                    item.OnDeleteRequest += Item_OnDeleteRequest;
                    InvalidateArrange();
                    // Asks WPF to re-evaluate TagItemTemplate after a container has been added.
                    InvalidateProperty(TagItemTemplateProperty);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var removed in _tagItems.Where(t => e.OldItems.Contains(t.DataContext)).ToList())
                    {
                        _tagItems.Remove(removed);
                        RemoveVisualChild(removed);
                    }
                    InvalidateArrange();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ClearTags();
                    InvalidateArrange();
                    break;
                default:
                    break;
            }
        }

        private void _currentPointThumb_DragStarted(object sender, DragStartedEventArgs e)
        {

        }

        private void _currentPointThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
        }
        /// <summary>
        /// The drag delta itself is ignored. In horizontal layout the time comes from the mouse X
        /// relative to the whole control, mapped over ActualWidth. For a width of 500, a
        /// window of 0 to 50 s and X = 125, the result is 12.5 s. In vertical layout CurrentTime is
        /// left unchanged.
        /// </summary>
        private void _currentPointThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {

            // 这里之前用的事拖拽Thumb 当前实际是水平
            if (ActualWidth > ActualHeight)
            {
                var control = sender as Thumb;
                if (control == null)
                    return;
                // Capture is taken on every drag step. Neither DragCompleted handler for these
                // thumbs releases it.
                control.CaptureMouse(); //只要当前鼠标还按着就捕获，所以这个鼠标可以拖动
                var point = Mouse.GetPosition(this);
                var viewWidth = ActualWidth;
                var totalDuration = EndPoint - StartPoint;
                var percent = point.X / viewWidth; 
                // No clamp is applied, so a pointer left of the control yields a time before
                // StartPoint.
                CurrentTime = StartPoint + TimeSpan.FromSeconds((percent) * totalDuration.TotalSeconds);
            }

            // Raised in both orientations, even when the time was not changed.
            OnDragCurrentTimeChanged?.Invoke(this, CurrentTime);
        }

        [Obsolete("使用直接的鼠标位移，",true)]
        private void CurrentTimeHorizontalMove(double delta)
        {
            if (delta > 0)
                CurrentTimeRightMove(delta);//右移
            else
                CurrentTimeLeftMove(delta);//左移
        }
        
        /// <summary>
        /// A positive VerticalChange goes to CurrentTimeDownMove, which is capped at EndPoint; a
        /// zero or negative one goes to CurrentTimeUpMove, which is floored at StartPoint.
        /// </summary>
        private void CurrentTimeVerticalMove(double delta)
        {
            if (delta > 0)
                CurrentTimeDownMove(delta);//下移
            else
                CurrentTimeUpMove(delta);//上移
        }
        /// <summary>
        /// 调整当前时间区域的值（左移）
        /// </summary>
        /// <param name="delta"></param>
        private void CurrentTimeLeftMove(double delta)
        {
            // Converts the pixel delta to time using the window length in seconds, then floors the
            // result at StartPoint.
            var deltaTime = GetFromHorizontalDelta(delta, (EndPoint - StartPoint).TotalSeconds);
            var max = CurrentTime;
            if (CurrentTime + deltaTime < StartPoint)
                CurrentTime = StartPoint;
            else
                CurrentTime += deltaTime;
        }
         /// <summary>
         /// 调整当前时间区域的值（右移）
         /// </summary>
         /// <param name="delta"></param>
        private void CurrentTimeRightMove(double delta)
        {
            // Converts the pixel delta to time using the window length in seconds, then caps the
            // result at EndPoint.
            var deltaTime = GetFromHorizontalDelta(delta, (EndPoint - StartPoint).TotalSeconds);
            var max = CurrentTime;
            if (CurrentTime + deltaTime > EndPoint)
                CurrentTime = EndPoint;
            else
                CurrentTime += deltaTime;
        }
        /// <summary>
        /// 调整当前时间区域的值（上移）
        /// </summary>
        /// <param name="delta"></param>
        private void CurrentTimeUpMove(double delta)
        {
            // Same StartPoint floor as the leftward move, with the time step taken from the
            // vertical delta.
            var deltaTime = GetFromVerticalDelta(delta, (EndPoint - StartPoint).TotalSeconds);
            if (CurrentTime + deltaTime < StartPoint)
                CurrentTime = StartPoint;
            else
                CurrentTime += deltaTime;
        }
        /// <summary>
        /// 调整当前时间区域的值（下移）
        /// </summary>
        /// <param name="delta"></param>
        private void CurrentTimeDownMove(double delta)
        {
            // Same EndPoint cap as the rightward move, with the time step taken from the vertical
            // delta.
            var deltaTime = GetFromVerticalDelta(delta, (EndPoint - StartPoint).TotalSeconds);
            if (CurrentTime + deltaTime > EndPoint)
                CurrentTime = EndPoint;
            else
                CurrentTime += deltaTime;
        }


        #region 控件创建

        /// <summary>
        /// 创建当前时间的滑块按钮
        /// </summary>
        /// <returns></returns>
        protected virtual Thumb CreateCurrentPointThumb() => new Thumb();
        /// <summary>
        /// 创建当前时间的滑块按钮（时间轴另一侧）
        /// </summary>
        /// <returns></returns>
        protected virtual Thumb CreateCurrentPointThumbInSequence() => new Thumb();
        /// <summary>
        /// 创建指定时间按钮
        /// </summary>
        /// <returns></returns>
        protected Button CreateSelectedTimeButton() => new Button();
        /// <summary>
        /// 创建选中时间的滑块按钮
        /// </summary>
        /// <returns></returns>
        protected virtual Thumb CreateSelectedTimePointThumb() => new Thumb();
        /// <summary>
        /// 创建选择区域游标
        /// </summary>
        /// <returns></returns>
        protected virtual Thumb CreateSelectedMainThumb() => new Thumb();
        /// <summary>
        /// 创建时间轴
        /// </summary>
        /// <returns></returns>
        protected virtual TickTrace CreateTickTrace() => new TickTrace();
        /// <summary>
        /// 创建时间面板
        /// </summary>
        /// <returns></returns>
        protected virtual TagsPanel CreateTagsPanel() => new TagsPanel();
        #endregion

        /// <summary>
        /// The total must cover the same three lists that GetVisualChild walks, or WPF would
        /// request indexes that do not exist.
        /// </summary>
        protected override int VisualChildrenCount => _visuals.Count + _tagItems.Count + _backVisuals.Count;

        /// <summary>
        /// Maps one flat index across three lists in order. With 1 back visual and 3 tags, index 0
        /// is the strip, indexes 1 to 3 are the tags, and index 4 is _visuals[0]. Because WPF draws
        /// children in index order, the tags sit over the strip and under the base visuals.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index < _backVisuals.Count)
                return _backVisuals[index];
            index -= _backVisuals.Count;

            if (index < _tagItems.Count)
                return _tagItems[index];
            index -= _tagItems.Count;
            return _visuals[index];
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Focus is requested after the base handling, so any click on the control tries to
            // move keyboard focus to it.
            Focus();
        }

        /// <summary>
        /// Width is checked before height, so when both constraints are infinite the result has a
        /// width of 10 and the infinite height.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (double.IsInfinity(constraint.Width))
                return new Size(10, constraint.Height);
            if (double.IsInfinity(constraint.Height))
                return new Size(constraint.Width, 10);
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// In horizontal layout the control is split top to bottom into three bands. The top strip,
        /// SpacePanelThickness tall, holds the background, the first current thumb and the tags.
        /// The middle band holds the trace, the selection, the second current thumb and _border.
        /// The bottom band, SliderThickness tall, goes to the base slider. Any exception thrown
        /// while arranging is swallowed and the full bounds are returned.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            try
            {
                // 水平滑块
                var startPercent = StartPoint.TotalSeconds / Duration.TotalSeconds;
                var endPercent = EndPoint.TotalSeconds / Duration.TotalSeconds;
                var currentPercent = CurrentTime.TotalSeconds / Duration.TotalSeconds;
                // 相对区域的位置
                var currentPercentInRange =
                    (CurrentTime.TotalSeconds -
                    StartPoint.TotalSeconds) / (EndPoint.TotalSeconds - StartPoint.TotalSeconds);

                // currentPercentInRange is (CurrentTime − StartPoint) / (EndPoint − StartPoint).
                // With a window of 10 s to 30 s and CurrentTime 15 s, it is 0.25. Orientation is
                // decided by comparing the arranged width and height.
                if (arrangeBounds.Width > arrangeBounds.Height)
                {
                    // On a width of 400, a ratio of 0.25 gives a tick at x = 100, and the thumbs
                    // start at 100 − CurrentTimeThickness/2.
                    var tickPoint = currentPercentInRange * arrangeBounds.Width;

                    _currentPointThumb.Arrange(new Rect(tickPoint - CurrentTimeThickness / 2, 0, CurrentTimeThickness, SpacePanelThickness));

                    // The second thumb covers the whole middle band height at the same x.
                    _currentPointThumbInSequence.Arrange(new Rect(tickPoint - CurrentTimeThickness / 2, SpacePanelThickness, CurrentTimeThickness,arrangeBounds.Height -  SliderThickness - SpacePanelThickness));

                    // 时间轴部分
                    _trace.Arrange(new Rect(0, SpacePanelThickness, arrangeBounds.Width, arrangeBounds.Height - SliderThickness - SpacePanelThickness));

                    // Receives only the middle band's size. ArrangeSelectedBlockHorizontal adds
                    // SpacePanelThickness itself as the top offset.
                    ArrangeSelectedBlockHorizontal(new Size(arrangeBounds.Width, arrangeBounds.Height - SliderThickness - SpacePanelThickness));

                    // Tags receive the strip's size and are arranged starting at y = 0.
                    ArrangeTagPanelHorizontal(new Size(arrangeBounds.Width, SpacePanelThickness));

                    // 滑块部分
                    var rect = new Rect(new Point(0, arrangeBounds.Height - SliderThickness),
                        new Size(arrangeBounds.Width, SliderThickness));
                    // 背景区域
                    _spacePanelBorder.Arrange(new Rect(0, 0, arrangeBounds.Width, SpacePanelThickness));

                    // _border covers exactly the middle band, the same rectangle as the trace.
                    _border.Arrange(new Rect(0, SpacePanelThickness, arrangeBounds.Width, (arrangeBounds.Height - SliderThickness - SpacePanelThickness)));
                    // The bottom band of height SliderThickness is passed to the base slider's
                    // horizontal arrange.
                    ArrangeHorizontal(rect);
                }
                else
                {
                    // In vertical layout the tick is placed along the height, and the slider band
                    // moves to the right edge. The current-time thumb spans the remaining width at
                    // the tick's y.
                    var tickPoint = currentPercentInRange * arrangeBounds.Height;
                    _currentPointThumb.Arrange(new Rect(0, tickPoint - CurrentTimeThickness / 2, arrangeBounds.Width - SliderThickness, CurrentTimeThickness));
                    // 时间轴部分
                    _trace.Arrange(new Rect(new Size(arrangeBounds.Width - SliderThickness, arrangeBounds.Height)));

                    ArrangeSelectedBlockVertical(new Size(arrangeBounds.Width - SliderThickness, arrangeBounds.Height));

                    // 滑块部分
                    var rect = new Rect(new Point(arrangeBounds.Width - SliderThickness, 0),
                        new Size(SliderThickness, arrangeBounds.Height));
                    // In this layout _border covers the whole control rather than a single band.
                    _border.Arrange(new Rect(arrangeBounds));
                    ArrangeVertical(rect);
                }
                return arrangeBounds;
            }
            catch (Exception)
            {
                return arrangeBounds;
            }
        }

        /// <summary>
        /// Ctrl plus the wheel zooms around the mouse; the wheel alone pans. Only the left Ctrl key
        /// is checked.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                // 按下为缩放
                var mousePos = e.GetPosition(this);
                // The window-relative position of the mouse time is kept, so the point under the
                // cursor stays put during the zoom.
                var mouseTimePoint = GetTimePointFromVisualPoint(mousePos.X);
                var s = StartPoint.TotalSeconds;
                var en = EndPoint.TotalSeconds;
                var du = Duration.TotalSeconds;

                var mouseSecs = mouseTimePoint.TotalSeconds;

                var interval = en - s;
                // For a window of 10 s to 30 s with the mouse at 15 s, percent is 0.25.
                var percent = (mouseSecs - s) / interval;
                // A positive Delta shrinks the window (zoom in); any other value widens it by
                // ScrollDelta.
                if (e.Delta > 0)
                    interval -= ScrollDelta;
                else
                    interval += ScrollDelta;
                interval = Math.Min(du, interval);
                // The length is held between MinInterval and Duration. The minimum is applied
                // last, so it wins if Duration is shorter than MinInterval.
                interval = Math.Max(CommonData.MinInterval.TotalSeconds, interval);
                // 区间段
                var l = -percent * interval;
                var r = (1 - percent) * interval;
                // With interval 19.5, the left offset is −4.875 and the right offset is 14.625,
                // giving a window of 10.125 s to 29.625 s. The mouse time, 15 s, stays at 25%.
                // Near zero or Duration the ends are clamped separately, so the window shrinks
                // there instead of shifting.
                s = Math.Max(0, l + mouseSecs);
                en = Math.Min(du, r + mouseSecs);

                StartPoint = TimeSpan.FromSeconds(s);
                EndPoint = TimeSpan.FromSeconds(en);
            }
            else
            {
                // 不按下为位移
                var s = StartPoint.TotalSeconds;
                var en = EndPoint.TotalSeconds;
                var du = Duration.TotalSeconds;
                var interval = en - s;

                // A positive Delta moves the window 0.5 s earlier, and any other value moves it
                // 0.5 s later. The length is kept.
                double delta = -ScrollDelta;
                if (e.Delta < 0)
                    delta = ScrollDelta;

                s += delta;
                en += delta;
                // A window from 0.2 s to 10.2 s scrolled earlier would start at −0.3 s, so it is
                // pinned to 0 to 10 s.
                if (s < 0)
                {
                    s = 0;
                    en = interval;
                    StartPoint = TimeSpan.FromSeconds(s);
                    EndPoint = TimeSpan.FromSeconds(en);
                    return;
                }
                // Past the end, the window is pinned so that EndPoint equals Duration with the
                // same length.
                if (en > du)
                {
                    en = du;
                    s = du - interval;
                    StartPoint = TimeSpan.FromSeconds(s);
                    EndPoint = TimeSpan.FromSeconds(en);
                    return;
                }
                StartPoint = TimeSpan.FromSeconds(s);
                EndPoint = TimeSpan.FromSeconds(en);
            }
            // Reached only when no pin occurred; the two early returns skip this base call.
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Dispatches on which property changed, and the base handler is called last for every
        /// property. Style properties are assigned straight onto the child instances built in the
        /// constructor.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == CurrentPointThumbStyleProperty)
                _currentPointThumb.Style = e.NewValue as Style;
            else if (e.Property == CurrentPointThumbInSequenceStyleProperty)
                _currentPointThumbInSequence.Style = e.NewValue as Style;

            else if (e.Property == SelectedButtonSizeProperty)
                InvalidateArrange();
            else if (e.Property == TagItemTemplateProperty)
            {
                // Only existing containers are updated; containers added later receive
                // TagItemTemplate where they are created.
                foreach (var tagItem in _tagItems)
                    tagItem.ContentTemplate = e.NewValue as DataTemplate;
            }
            // 选择相关属性改变
            else if (e.Property == SelectionStartHandleThumbStyleProperty)
                _selectedStartPointThumb.Style = e.NewValue as Style;
            else if (e.Property == SelectionEndHandleThumbStyleProperty)
                _selectedEndPointThumb.Style = e.NewValue as Style;
            else if (e.Property == SelectionMainThumbStyleProperty)
                _selectedMainThumb.Style = e.NewValue as Style;
            else if (e.Property == SelectionButtonStyleProperty)
            {
                // Both buttons share the one style value.
                _selectedEndPointButton.Style = e.NewValue as Style;
                _selectedStartPointButton.Style = e.NewValue as Style;
            }
            else if (e.Property == TagContainerStyleProperty)
            {
                // Each container gets the new style, and TagItemTemplate is reapplied with it.
                var newStyle = e.NewValue as Style;
                foreach (var tagItem in _tagItems)
                {
                    tagItem.Style = newStyle;
                    tagItem.ContentTemplate = TagItemTemplate;
                }
            }
            else if (e.Property == TagThicknessProperty)
                InvalidateArrange();
            else if (e.Property == TagsSourceProperty)
            {
                // 数据源可不为空，但是要支持INotifyCollectionChanged的类型
                var oldObColl = e.OldValue as INotifyCollectionChanged;
                // newVal is derived from newObColl, so a list that does not implement
                // INotifyCollectionChanged produces no tag containers at all.
                var newObColl = e.NewValue as INotifyCollectionChanged;
                // References are compared, so assigning the same list again skips the rebuild and
                // only the invalidations below run.
                if (oldObColl != newObColl)
                {
                    var newVal = newObColl as IEnumerable;
                    // 移除旧有容器
                    foreach (var item in _tagItems)
                    {
                        // Detaching the old containers and their handlers comes before Clear,
                        // which is the order that keeps VisualChildrenCount consistent.
                        RemoveVisualChild(item);
                        item.OnClick -= Item_OnClick;
                        item.OnDeleteRequest -= Item_OnDeleteRequest;
                        item.OnDragDelta -= Item_OnDragDelta;
                    }

                    _tagItems.Clear();
                    if (oldObColl != null)
                        oldObColl.CollectionChanged -= ObColl_CollectionChanged;
                    // 生成新的容器
                    if (newVal != null)
                    {
                        // One container is created per item, with the item as DataContext, in list
                        // order.
                        foreach (var item in newVal)
                        {
                            var tagItem = new TagItem()
                            {
                                DataContext = item,
                                Style = TagContainerStyle,
                                ContentTemplate = TagItemTemplate
                            };
                            tagItem.OnClick += Item_OnClick;
                            tagItem.OnDragDelta += Item_OnDragDelta;
                            tagItem.OnDeleteRequest += Item_OnDeleteRequest;
                            _tagItems.Add(tagItem);
                            AddVisualChild(tagItem);
                        }

                        // The subscription is added only after the initial containers exist, so
                        // later Add notifications append to this set.
                        if (newObColl != null)
                            newObColl.CollectionChanged += ObColl_CollectionChanged;
                    }
                }
                // Runs whether or not the source changed.
                InvalidateProperty(TagContainerStyleProperty);
                InvalidateArrange();
            }
            else if (e.Property == DurationProperty)
            {// 总的时间轴尺度发生变化
            }
            else if (e.Property == CurrentTimeProperty)
                InvalidateArrange();
            else if (e.Property == StartPointProperty || e.Property == EndPointProperty)
            {
                // Keeps the trace in step with the window after a pan or zoom writes StartPoint or
                // EndPoint.
                OnRangeChanged(StartPoint, EndPoint);// 弹幕时间范围与视频开始 结束时间 同步
            }
            else if (e.Property == SliderThicknessProperty || e.Property == SpacePanelThicknessProperty ||
                e.Property == CurrentTimeThicknessProperty)
            {
                InvalidateArrange();
            }
            else if (e.Property == SelectedStartPointProperty || e.Property == SelectedEndPointProperty)
            {
                InvalidateArrange();
                // The duration must be set through the read-only key. It is recomputed on every
                // single end write, so a two-step move of both ends passes through an intermediate
                // value.
                SetValue(SelectedDurationProperty, SelectedEndPoint - SelectedStartPoint);
                InvalidateProperty(SelectedDurationProperty.DependencyProperty);
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Each tag is centred at its TimePoint mapped over the strip width. A time outside the
        /// window gives an x below zero or beyond the width, placing the tag off the visible area.
        /// </summary>
        private void ArrangeTagPanelHorizontal(Size arrangeBounds)
        {
            var height = arrangeBounds.Height;
            var width = arrangeBounds.Width;
            foreach (var visual in _tagItems)
            {
                var point = visual.TimePoint;
                var x = TransformPointInView(point, width);
                visual.Arrange(new Rect(x - TagThickness / 2, 0, TagThickness, height));
            }
        }

        /// <summary>
        /// Positions come from TransformPointInView over the middle band width. With a window of 0
        /// to 60 s and 600 px, a selection from 10 s to 13 s spans x = 100 to 130, a width of 30.
        /// </summary>
        private void ArrangeSelectedBlockHorizontal(Size arrangeBounds)
        {
            var width = arrangeBounds.Width;
            var height = arrangeBounds.Height;
            var startPos = TransformPointInView(SelectedStartPoint, width);
            var endPos = TransformPointInView(SelectedEndPoint, width);
            var selectedWidth = endPos - startPos;

            // When the block is narrower than CommonData.MinButtonThickness, all five selection
            // parts are hidden. They are still arranged below.
            if (selectedWidth < CommonData.MinButtonThickness)
            {
                _selectedMainThumb.Visibility = Visibility.Hidden;
                _selectedStartPointThumb.Visibility = Visibility.Hidden;
                _selectedEndPointThumb.Visibility = Visibility.Hidden;
                _selectedStartPointButton.Visibility = Visibility.Hidden;
                _selectedEndPointButton.Visibility = Visibility.Hidden;
            }
            else
            {
                _selectedMainThumb.Visibility = Visibility.Visible;
                _selectedStartPointThumb.Visibility = Visibility.Visible;
                _selectedEndPointThumb.Visibility = Visibility.Visible;
                _selectedStartPointButton.Visibility = Visibility.Visible;
                _selectedEndPointButton.Visibility = Visibility.Visible;
            }
            // The handle width is at least half of MinButtonThickness, whatever
            // SelectedHandleThickness says.
            var thickness = Math.Max(CommonData.MinButtonThickness / 2, SelectedHandleThickness);
            // The block is at least 1 px wide, so it keeps a valid rectangle even when the ends
            // meet.
            _selectedMainThumb.Arrange(new Rect(startPos, SpacePanelThickness, Math.Max(1, selectedWidth), height));

            _selectedStartPointThumb.Arrange(new Rect(startPos,
                SpacePanelThickness, thickness, height));

            // The end handle is right-aligned inside the block, while the start handle is
            // left-aligned.
            _selectedEndPointThumb.Arrange(new Rect(endPos - thickness, SpacePanelThickness, thickness, height));


            // Each button is a square of SelectedButtonSize centred on its edge, placed at the top
            // of the middle band.
            _selectedStartPointButton.Arrange(new Rect(startPos - SelectedButtonSize / 2,
     SpacePanelThickness, SelectedButtonSize, SelectedButtonSize));

            _selectedEndPointButton.Arrange(new Rect(endPos - SelectedButtonSize / 2, SpacePanelThickness,
                SelectedButtonSize, SelectedButtonSize));
        }

        private void ArrangeSelectedBlockVertical(Size arrangeBounds)
        {

        }

        /// <summary>
        /// 将指定时间点转换为视图中的位置
        /// </summary>
        /// <param name="point">指定的时间点</param>
        /// <param name="length">指定的长度</param>
        /// <returns></returns>
        internal double TransformPointInView(TimeSpan point, double length)
        {
            // 采用坐标轴的算法
            // 求区域起始点
            var oriX = StartPoint;
            // Maps time to pixels linearly: (point − StartPoint) / (EndPoint − StartPoint) ×
            // length. On a window of 10 s to 30 s over 400 px, 15 s maps to 100. A zero-length
            // window gives infinity or NaN in double arithmetic rather than an exception.
            var intervalLength = EndPoint - oriX;
            var delta = (point - oriX).TotalSeconds;
            return delta / intervalLength.TotalSeconds * length;
        }

        private TimeSpan GetSelectionDuration() => SelectedEndPoint - SelectedStartPoint;

        /// <summary>
        /// The visual goes into _backVisuals and is parented as a visual child, so GetVisualChild
        /// returns it ahead of the tags.
        /// </summary>
        protected void AddVisualBack(Visual visual)
        {
            _backVisuals.Add(visual);
            AddVisualChild(visual);
        }


        #region 公开方法
        /// <summary>
        /// Removes the containers only. TagsSource and its CollectionChanged subscription stay in
        /// place, so a later Add notification creates containers again.
        /// </summary>
        public void ClearTags()
        {
            foreach (var child in _tagItems)
                RemoveVisualChild(child);
            _tagItems.Clear();
        }

        /// <summary>
        /// Creates a container that is not taken from TagsSource, with a SubtitleBlock holding the
        /// content and start time as its DataContext. Deleting it still calls TagsSource.Remove
        /// with that SubtitleBlock.
        /// </summary>
        public void AddTag(TimeSpan timePoint, string content = "")
        {
            var tagItem = new TagItem()
            {
                TimePoint = timePoint,
                Style = TagContainerStyle,
                ContentTemplate = TagItemTemplate,
                DataContext = new SubtitleBlock()
                {
                    Content = content,
                    StartTime = timePoint
                }
            };
            // The container is added to the list and as a visual child together, which keeps
            // VisualChildrenCount and GetVisualChild in step.
            _tagItems.Add(tagItem);
            AddVisualChild(tagItem);
            tagItem.OnClick += Item_OnClick;
            tagItem.OnDragDelta += Item_OnDragDelta;
            tagItem.OnDeleteRequest += Item_OnDeleteRequest;
            InvalidateArrange();
        }
        #endregion
    }
}
