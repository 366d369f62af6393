/*
 * A timeline block made of three Thumbs: one covering the whole block for moving it and two edge
 * handles for resizing it. Each Thumb drag phase becomes a Start, Draging or Complete event
 * carrying the raw change, and the main thumb reports horizontal and vertical movement separately,
 * so the host panel decides what a drag means. The block's time range lives in StartTime and
 * EndTime, which the host reads to place it. The block itself only lays its parts out inside
 * whatever rectangle it is given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TorriTro.TimeAxis
{
    /// <summary>
    /// Horizontal drag payload: Value is 0 on Start and the Thumb's HorizontalChange on Draging and
    /// Complete, in device-independent units.
    /// </summary>
    public class TimePanelHorizontalDragArguments : EventArgs
    {
        public double Value;

        public DragState State;
    }

    /// <summary>
    /// Vertical counterpart, raised only by the main thumb, with Value carrying VerticalChange.
    /// </summary>
    public class TimePanelVerticalDragArguments : EventArgs
    {
        public double Value;

        public DragState State;
    }

    public class TimePanelItem : BaseCustomControl
    {
        #region Style
        public static readonly DependencyProperty ThumbStyleProperty = DependencyProperty.Register("ThumbStyle",
            typeof(Style), typeof(TimePanelItem), new PropertyMetadata(null));

        public Style ThumbStyle
        {
            get => (Style)GetValue(ThumbStyleProperty);
            set => SetValue(ThumbStyleProperty, value);
        }

        public static readonly DependencyProperty HandleStyleProperty = DependencyProperty.Register("HandleStyle",
            typeof(Style), typeof(TimePanelItem), new PropertyMetadata(null));

        public Style HandleStyle
        {
            get => (Style)GetValue(HandleStyleProperty);
            set => SetValue(HandleStyleProperty, value);
        }
        #endregion

        /// <summary>
        /// Width of each edge handle, 5 by default. AffectsArrange re-runs ArrangeOverride when it
        /// changes, so the handles are resized.
        /// </summary>
        public static readonly DependencyProperty ThumbThicknessProperty = DependencyProperty.Register("ThumbThickness",
            typeof(double), typeof(TimePanelItem), new FrameworkPropertyMetadata(5.0D, FrameworkPropertyMetadataOptions.AffectsArrange));

        public double ThumbThickness
        {
            get => (double)GetValue(ThumbThicknessProperty);
            set => SetValue(ThumbThicknessProperty, value);
        }

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content",
            typeof(object), typeof(InteractivePanel), new PropertyMetadata(null));

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        #region UI
        private Thumb _mainThumb;

        private Thumb _leftThumb;

        private Thumb _rightThumb;
        #endregion

        #region Event
        public event EventHandler<TimePanelHorizontalDragArguments> OnHorizontalDrag;

        public event EventHandler<TimePanelVerticalDragArguments> OnVerticalDrag;

        public event EventHandler<TimePanelHorizontalDragArguments> OnLeftThumbDrag;

        public event EventHandler<TimePanelHorizontalDragArguments> OnRightThumbDrag;

        public event EventHandler OnDoubleClick;

        public event EventHandler OnClick;
        #endregion

        #region 接口
        /// <summary>
        /// Stored in the Selector.IsSelected attached property, so styles and triggers can react to
        /// it as they do for items in a Selector.
        /// </summary>
        public bool IsSelected
        {
            get => Selector.GetIsSelected(this);

            set => Selector.SetIsSelected(this, value);
        }

        /// <summary>
        /// These are plain fields, not dependency properties, so changing them raises nothing and
        /// triggers no layout. The host panel reads them when it arranges the block and derives the
        /// block's width from their difference.
        /// </summary>
        public TimeSpan StartTime = TimeSpan.Zero;

        public TimeSpan EndTime = TimeSpan.FromSeconds(1);
        #endregion

        /// <summary>
        /// The thumbs are built in code rather than from a template, which is why their styles are
        /// copied in by OnPropertyChanged. Only the main thumb reports double clicks.
        /// </summary>
        public TimePanelItem()
        {
            // 关键是注册鼠标事件
            _mainThumb = new Thumb();
            _leftThumb = new Thumb();
            _rightThumb = new Thumb();

            AddVisual(_mainThumb);
            AddVisual(_leftThumb);
            AddVisual(_rightThumb);

            _mainThumb.DragStarted += _mainThumb_DragStarted;
            _mainThumb.DragDelta += _mainThumb_DragDelta;
            _mainThumb.DragCompleted += _mainThumb_DragCompleted;

            _leftThumb.DragStarted += _leftThumb_DragStarted;
            _leftThumb.DragDelta += _leftThumb_DragDelta;
            _leftThumb.DragCompleted += _leftThumb_DragCompleted;

            _rightThumb.DragStarted += _rightThumb_DragStarted;
            _rightThumb.DragDelta += _rightThumb_DragDelta;
            _rightThumb.DragCompleted += _rightThumb_DragCompleted;

            _mainThumb.MouseDoubleClick += _mainThumb_MouseDoubleClick;

            _mainThumb.Cursor = System.Windows.Input.Cursors.Hand;
            _leftThumb.Cursor = System.Windows.Input.Cursors.SizeWE;
            _rightThumb.Cursor = System.Windows.Input.Cursors.SizeWE;
        }

        private void _mainThumb_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnDoubleClick?.Invoke(this, EventArgs.Empty);
        }

        #region 拖拽
        /// <summary>
        /// Every phase of a main-thumb drag fires both the horizontal and the vertical event,
        /// horizontal first, so a listener can follow either axis on its own.
        /// </summary>
        private void _mainThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            OnHorizontalDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Start, Value = 0 });
            OnVerticalDrag?.Invoke(this, new TimePanelVerticalDragArguments { State = DragState.Start, Value = 0 });
        }

        private void _mainThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            OnHorizontalDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Draging, Value = e.HorizontalChange });
            OnVerticalDrag?.Invoke(this, new TimePanelVerticalDragArguments { State = DragState.Draging, Value = e.VerticalChange });
        }

        private void _mainThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            OnHorizontalDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Complete, Value = e.HorizontalChange });
            OnVerticalDrag?.Invoke(this, new TimePanelVerticalDragArguments { State = DragState.Complete, Value = e.VerticalChange });
        }

        /// <summary>
        /// Edge handles only report horizontal change; turning it into time is left to the
        /// listener.
        /// </summary>
        private void _leftThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            OnLeftThumbDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Start, Value = 0 });
        }

        private void _leftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            OnLeftThumbDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Draging, Value = e.HorizontalChange });
        }

        private void _leftThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            OnLeftThumbDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Complete, Value = e.HorizontalChange });
        }

        private void _rightThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            OnRightThumbDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Start, Value = 0 });
        }

        private void _rightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            OnRightThumbDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Draging, Value = e.HorizontalChange });
        }

        private void _rightThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            OnRightThumbDrag?.Invoke(this, new TimePanelHorizontalDragArguments { State = DragState.Complete, Value = e.HorizontalChange });
        }
        /// <summary>
        /// Preview events tunnel from this block down to its thumbs, so OnClick fires on every left
        /// press before a thumb starts dragging. That includes a press that begins a drag and each
        /// press of a double click. The MouseButtonEventArgs are passed on as the EventArgs.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            OnClick?.Invoke(this, e);
        }
        #endregion

        #region 布局
        /// <summary>
        /// The border and main thumb fill the block, and the handles are ThumbThickness-wide strips
        /// at its edges. Example: with width 100 and thickness 5, the left handle covers 0 to 5 and
        /// the right handle 95 to 100.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var containerHeight = arrangeBounds.Height;
            var enableWidth = arrangeBounds.Width;

            _border.Arrange(new Rect(arrangeBounds));
            _mainThumb.Arrange(new Rect(arrangeBounds));
            _leftThumb.Arrange(new Rect(0, 0, ThumbThickness, containerHeight));
            _rightThumb.Arrange(new Rect(enableWidth - ThumbThickness, 0, ThumbThickness, containerHeight));

            return arrangeBounds;
        }
        #endregion
        /// <summary>
        /// Copies style and background values into the code-created parts; both edge handles share
        /// HandleStyle.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == ThumbStyleProperty)
            {
                var style = (e.NewValue as Style);
                _mainThumb.Style = style;
            }
            else if (e.Property == HandleStyleProperty)
            {
                var style = (e.NewValue as Style);
                _leftThumb.Style = style;
                _rightThumb.Style = style;
            }
            else if (e.Property == BackgroundProperty)
            {
                _border.Background = (e.NewValue as System.Windows.Media.Brush);
            }
            base.OnPropertyChanged(e);
        }
    }
}
