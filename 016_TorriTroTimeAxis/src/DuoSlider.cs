/*
 * A range slider that selects StartPoint and EndPoint within Duration using three Thumbs: a span
 * thumb that drags the whole selection and two handle thumbs that move each end. Both layout and
 * dragging treat the control as horizontal when it is wider than tall, and vertical otherwise.
 * Drag handlers turn a pixel delta into time by scaling Duration over the track length, which is
 * the control length minus two handle sizes. They then clamp so that StartPoint ≥ 0, EndPoint ≤
 * Duration, and the two stay at least CommonData.MinInterval apart. Coercion callbacks enforce the
 * same bounds once the control is initialized. Every property change is also reported through
 * RaisePropEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TorriTro.TimeAxis
{
    public class DuoSlider : BaseCustomControl
    {
        /// <summary>
        /// Total length of the track. It is coerced to at least CommonData.MinInterval, and every
        /// time-to-pixel mapping divides by it.
        /// </summary>
        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// Once initialized, coerced into the range from zero to EndPoint − MinInterval.
        /// </summary>
        public TimeSpan StartPoint
        {
            get { return (TimeSpan)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        /// <summary>
        /// Once initialized, coerced to at least StartPoint + MinInterval and at most Duration.
        /// </summary>
        public TimeSpan EndPoint
        {
            get { return (TimeSpan)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }

        /// <summary>
        /// Pushed onto both handle thumbs in OnPropertyChanged.
        /// </summary>
        public Style HandleStyle
        {
            get { return (Style)GetValue(HandleStyleProperty); }
            set { SetValue(HandleStyleProperty, value); }
        }

        /// <summary>
        /// Pushed onto the span thumb in OnPropertyChanged.
        /// </summary>
        public Style RangeStyle
        {
            get { return (Style)GetValue(RangeStyleProperty); }
            set { SetValue(RangeStyleProperty, value); }
        }

        /// <summary>
        /// The coercion callback both clamps Duration and may pull StartPoint and EndPoint inside
        /// the new length.
        /// </summary>
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(DuoSlider), new PropertyMetadata(CommonData.MinInterval) { CoerceValueCallback = OnDurationChangedCallback });

        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register("StartPoint", typeof(TimeSpan), typeof(DuoSlider), new PropertyMetadata(TimeSpan.Zero) { CoerceValueCallback = OnStartPointChangedCallback });

        public static readonly DependencyProperty EndPointProperty =
            DependencyProperty.Register("EndPoint", typeof(TimeSpan), typeof(DuoSlider), new PropertyMetadata(CommonData.MinInterval) { CoerceValueCallback = OnEndPointChangedCallback });

        public static readonly DependencyProperty HandleStyleProperty =
            DependencyProperty.Register("HandleStyle", typeof(Style), typeof(DuoSlider), new PropertyMetadata(null));

        public static readonly DependencyProperty RangeStyleProperty =
            DependencyProperty.Register("RangeStyle", typeof(Style), typeof(DuoSlider), new PropertyMetadata(null));

        /// <summary>
        /// Created through the virtual factories, so subclasses can supply their own thumbs. They
        /// are added as visual children and positioned only in ArrangeOverride.
        /// </summary>
        protected Thumb _mainThumb;
        protected Thumb _leftThumb;
        protected Thumb _rightThumb;

        public DuoSlider()
        {
            this.FocusVisualStyle = null;

            _mainThumb = CreateMainThumb();
            _leftThumb = CreateHandleThumb();
            _rightThumb = CreateHandleThumb();

            _mainThumb.FocusVisualStyle = null;
            _leftThumb.FocusVisualStyle = null;

            _mainThumb.DragStarted += _thumb_DragStarted;
            _leftThumb.DragStarted += _thumb_DragStarted;
            _rightThumb.DragStarted += _thumb_DragStarted;

            _mainThumb.DragDelta += _mainThumb_DragDelta;
            _leftThumb.DragDelta += _leftThumb_DragDelta2;
            _rightThumb.DragDelta += _rightThumb_DragDelta2;

            AddVisual(_mainThumb);
            AddVisual(_leftThumb);
            AddVisual(_rightThumb);
        }

        private double _startPos;

        private void _thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.Focus();

            _startPos = Mouse.GetPosition(this).X;
        }

        private void _rightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double posX = Mouse.GetPosition(this).X;
            double allWidth = this.ActualWidth - 2 * this.ActualHeight;
            double second = Duration.TotalSeconds * posX / allWidth;

            this.EndPoint = TimeSpan.FromSeconds(second);
        }

        /// <summary>
        /// Uses the same width-versus-height test as ArrangeOverride, so a square or taller control
        /// reads VerticalChange.
        /// </summary>
        private void _rightThumb_DragDelta2(object sender, DragDeltaEventArgs e)
        {
            if (this.ActualWidth > this.ActualHeight)
            {
                double delta = e.HorizontalChange;
                RightPositionHorizontalMove(delta);
            }
            else
            {
                double delta = e.VerticalChange;
                RightPositionVerticalMove(delta);
            }
        }

        /// <summary>
        /// Splits by direction because each direction has its own bound: moving forward is capped
        /// at Duration, moving back at StartPoint + MinInterval. A zero delta takes the backward
        /// branch with no change.
        /// </summary>
        private void RightPositionHorizontalMove(double delta)
        {
            if (delta > 0.0d)
            {
                RightPositionRightMove(delta);
            }
            else
            {
                RightPositionLeftMove(delta);
            }
        }

        private void RightPositionVerticalMove(double delta)
        {
            if (delta > 0.0d)
            {
                RightPositionDownMove(delta);
            }
            else
            {
                RightPositionUpMove(delta);
            }
        }

        /// <summary>
        /// Here delta is negative, so change is negative. Example: StartPoint 10 s, EndPoint 12 s;
        /// a change of −5 s would give 7 s, which is below 10 s + MinInterval, so EndPoint snaps to
        /// 10 s + MinInterval instead.
        /// </summary>
        private void RightPositionLeftMove(double delta)
        {
            TimeSpan change = GetFromHorizontalDelta(delta);
            if (this.EndPoint + change < (this.StartPoint + CommonData.MinInterval))
            {
                this.EndPoint = this.StartPoint + CommonData.MinInterval;
            }
            else
            {
                this.EndPoint += change;
            }
        }

        /// <summary>
        /// An overshooting drag sets EndPoint to exactly Duration instead of adding the change.
        /// </summary>
        private void RightPositionRightMove(double delta)
        {
            TimeSpan change = GetFromHorizontalDelta(delta);
            if (this.EndPoint + change > this.Duration)
            {
                this.EndPoint = this.Duration;
            }
            else
            {
                this.EndPoint += change;
            }
        }

        /// <summary>
        /// Vertical form of the backward move. An upward drag gives a negative delta, bounded below
        /// by StartPoint + MinInterval.
        /// </summary>
        private void RightPositionUpMove(double delta)
        {
            TimeSpan change = GetFromVerticalDelta(delta);
            if (this.EndPoint + change < (this.StartPoint + CommonData.MinInterval))
            {
                this.EndPoint = this.StartPoint + CommonData.MinInterval;
            }
            else
            {
                this.EndPoint += change;
            }
        }

        /// <summary>
        /// Vertical form of the forward move. A downward drag is capped at Duration.
        /// </summary>
        private void RightPositionDownMove(double delta)
        {
            TimeSpan change = GetFromVerticalDelta(delta);
            if (this.EndPoint + change > this.Duration)
            {
                this.EndPoint = this.Duration;
            }
            else
            {
                this.EndPoint += change;
            }
        }

        private void _leftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double posX = Mouse.GetPosition(this).X;
            double allWidth = this.ActualWidth - 2 * _leftThumb.Height;
            this.StartPoint = TimeSpan.FromSeconds(this.Duration.TotalSeconds * (posX / allWidth));
        }

        /// <summary>
        /// Same orientation test as for the right handle.
        /// </summary>
        private void _leftThumb_DragDelta2(object sender, DragDeltaEventArgs e)
        {
            if (this.ActualWidth > this.ActualHeight)
            {
                double delta = e.HorizontalChange;
                LeftPositionHorizontalMove(delta);
            }
            else
            {
                double delta = e.VerticalChange;
                LeftPositionVerticalMove(delta);
            }
        }

        /// <summary>
        /// Backward moves are bounded at zero and forward moves at EndPoint − MinInterval.
        /// </summary>
        private void LeftPositionHorizontalMove(double delta)
        {
            if (delta > 0.0d)
            {
                LeftPositionRightMove(delta);
            }
            else
            {
                LeftPositionLeftMove(delta);
            }
        }

        private void LeftPositionVerticalMove(double delta)
        {
            if (delta > 0.0d)
            {
                LeftPositionDownMove(delta);
            }
            else
            {
                LeftPositionUpMove(delta);
            }
        }

        /// <summary>
        /// The change is negative. A drag past the origin pins StartPoint at zero rather than going
        /// negative.
        /// </summary>
        private void LeftPositionLeftMove(double delta)
        {
            TimeSpan change = GetFromHorizontalDelta(delta);
            if (this.StartPoint + change < TimeSpan.Zero)
            {
                this.StartPoint = TimeSpan.Zero;
            }
            else
            {
                this.StartPoint += change;
            }
        }

        /// <summary>
        /// Keeps the handle at least MinInterval before EndPoint. Example: StartPoint 15 s,
        /// EndPoint 20 s, change +8 s gives 23 s, which exceeds 20 s − MinInterval, so StartPoint
        /// becomes EndPoint − MinInterval.
        /// </summary>
        private void LeftPositionRightMove(double delta)
        {
            TimeSpan change = GetFromHorizontalDelta(delta);
            if (this.StartPoint + change > this.EndPoint - CommonData.MinInterval)
            {
                this.StartPoint = this.EndPoint - CommonData.MinInterval;
            }
            else
            {
                this.StartPoint += change;
            }
        }

        /// <summary>
        /// Vertical form of the backward move, bounded at zero.
        /// </summary>
        private void LeftPositionUpMove(double delta)
        {
            TimeSpan change = GetFromVerticalDelta(delta);
            if (this.StartPoint + change < TimeSpan.Zero)
            {
                this.StartPoint = TimeSpan.Zero;
            }
            else
            {
                this.StartPoint += change;
            }
        }

        /// <summary>
        /// Vertical form of the forward move, bounded at EndPoint − MinInterval.
        /// </summary>
        private void LeftPositionDownMove(double delta)
        {
            TimeSpan change = GetFromVerticalDelta(delta);
            if (this.StartPoint + change > this.EndPoint - CommonData.MinInterval)
            {
                this.StartPoint = this.EndPoint - CommonData.MinInterval;
            }
            else
            {
                this.StartPoint += change;
            }
        }

        /// <summary>
        /// The span thumb shifts both ends by the same change, so the selection length is kept
        /// unless coercion intervenes.
        /// </summary>
        private void _mainThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.ActualWidth > this.ActualHeight)
            {
                double delta = e.HorizontalChange;
                MainPositionHorizontalMove(delta);
            }
            else
            {
                double delta = e.VerticalChange;
                MainPositionVerticalMove(delta);
            }
        }

        private void MainPositionHorizontalMove(double delta)
        {
            if (delta > 0.0d)
            {
                MainPositionRightMove(delta);
            }
            else
            {
                MainPositionLeftMove(delta);
            }
        }

        private void MainPositionVerticalMove(double delta)
        {
            if (delta > 0.0d)
            {
                MainPositionDownMove(delta);
            }
            else
            {
                MainPositionUpMove(delta);
            }
        }

        /// <summary>
        /// If the shift would pass zero, both ends move back by the current StartPoint, so the span
        /// lands at zero. Example: StartPoint 3 s, EndPoint 8 s, change −5 s gives EndPoint 5 s and
        /// StartPoint 0 s.
        /// </summary>
        private void MainPositionLeftMove(double delta)
        {
            TimeSpan change = GetFromHorizontalDelta(delta);
            if (this.StartPoint + change < TimeSpan.Zero)
            {
                TimeSpan startTime = this.StartPoint;
                this.StartPoint = TimeSpan.Zero;
                this.EndPoint -= startTime;
            }
            else
            {
                this.StartPoint += change;
                this.EndPoint += change;
            }
        }

        /// <summary>
        /// Mirror of the backward move: at the far edge, the span is placed flush against Duration
        /// with its length kept. Example: Duration 60 s, StartPoint 50 s, EndPoint 58 s, change +5
        /// s gives StartPoint 52 s and EndPoint 60 s.
        /// </summary>
        private void MainPositionRightMove(double delta)
        {
            TimeSpan change = GetFromHorizontalDelta(delta);
            if (this.EndPoint + change > this.Duration)
            {
                TimeSpan rangeTime = this.EndPoint - this.StartPoint;
                this.EndPoint = this.Duration;
                this.StartPoint = this.Duration - rangeTime;
            }
            else
            {
                this.EndPoint += change;
                this.StartPoint += change;
            }
        }

        /// <summary>
        /// Vertical form of the backward span move, stopping at zero.
        /// </summary>
        private void MainPositionUpMove(double delta)
        {
            TimeSpan change = GetFromVerticalDelta(delta);
            if (this.StartPoint + change < TimeSpan.Zero)
            {
                TimeSpan startTime = this.StartPoint;
                this.StartPoint = TimeSpan.Zero;
                this.EndPoint -= startTime;
            }
            else
            {
                this.StartPoint += change;
                this.EndPoint += change;
            }
        }

        /// <summary>
        /// Vertical form of the forward span move, stopping at Duration.
        /// </summary>
        private void MainPositionDownMove(double delta)
        {
            TimeSpan change = GetFromVerticalDelta(delta);
            if (this.EndPoint + change > this.Duration)
            {
                TimeSpan rangeTime = this.EndPoint - this.StartPoint;
                this.EndPoint = this.Duration;
                this.StartPoint = this.Duration - rangeTime;
            }
            else
            {
                this.EndPoint += change;
                this.StartPoint += change;
            }
        }

        /// <summary>
        /// Scales a pixel delta against the full Duration, which is what all handle and span drags
        /// use.
        /// </summary>
        protected TimeSpan GetFromHorizontalDelta(double delta)
        {
            return GetFromHorizontalDelta(delta, this.Duration.TotalSeconds);
        }

        protected TimeSpan GetFromVerticalDelta(double delta)
        {
            return GetFromVerticalDelta(delta, this.Duration.TotalSeconds);
        }

        /// <summary>
        /// In horizontal arrange, the handle is a square as tall as the control, so the track is
        /// width minus two handle heights. Example: width 420, height 10 gives a 400 px track; with
        /// a 200 s range, a 20 px drag is 10 s.
        /// </summary>
        protected TimeSpan GetFromHorizontalDelta(double delta, double rangeSecond)
        {
            double allWidth = this.ActualWidth - 2 * _leftThumb.ActualHeight;
            return TimeSpan.FromSeconds(rangeSecond * (delta / allWidth));
        }

        /// <summary>
        /// Matches ArrangeVertical, where the handle size is the control width, so the track is
        /// height minus two widths.
        /// </summary>
        protected TimeSpan GetFromVerticalDelta(double delta, double rangeSecond)
        {
            double allWidth = this.ActualHeight - 2 * this.ActualWidth;
            return TimeSpan.FromSeconds(rangeSecond * (delta / allWidth));
        }

        /// <summary>
        /// Scales against the selected span and the whole control extent instead of the track, so a
        /// drag across the full width equals EndPoint − StartPoint. Example: a 30 s span on a 300
        /// px control gives 1 s per 10 px.
        /// </summary>
        protected TimeSpan SelectedGetFromHorizontalDelta(double delta)
        {
            return SelectedGetFromHorizontalDelta(delta, (this.EndPoint - this.StartPoint).TotalSeconds);
        }

        protected TimeSpan SelectedGetFromVerticalDelta(double delta)
        {
            return SelectedGetFromVerticalDelta(delta, (this.EndPoint - this.StartPoint).TotalSeconds);
        }

        protected TimeSpan SelectedGetFromHorizontalDelta(double delta, double rangeSecond)
        {
            double allWidth = this.ActualWidth;
            return TimeSpan.FromSeconds(rangeSecond * (delta / allWidth));
        }

        protected TimeSpan SelectedGetFromVerticalDelta(double delta, double rangeSecond)
        {
            double allWidth = this.ActualHeight;
            return TimeSpan.FromSeconds(rangeSecond * (delta / allWidth));
        }

        /// <summary>
        /// Coercion passes values through unchanged until IsInitialized is true. Invalidating here
        /// re-runs coercion, so values set before initialization get clamped. StartPoint is clamped
        /// first, against whatever EndPoint holds at that moment.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.InvalidateProperty(StartPointProperty);
            this.InvalidateProperty(EndPointProperty);
            this.InvalidateProperty(DurationProperty);

        }

        /// <summary>
        /// Style properties are copied onto the thumbs, and time properties trigger a redraw.
        /// RaisePropEvent runs for every property change, including those inherited from the base
        /// classes.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == HandleStyleProperty)
            {
                _leftThumb.Style = e.NewValue as Style;
                _rightThumb.Style = e.NewValue as Style;
            }
            else if (e.Property == RangeStyleProperty)
            {
                _mainThumb.Style = e.NewValue as Style;
            }
            else if (e.Property == StartPointProperty)
            {
                this.InvalidateVisual();
            }
            else if (e.Property == EndPointProperty)
            {
                this.InvalidateVisual();
            }
            else if (e.Property == DurationProperty)
            {
                this.InvalidateVisual();
            }
            base.OnPropertyChanged(e);

            RaisePropEvent(e.Property.Name);
        }

        /// <summary>
        /// Orientation is decided on each arrange pass. Wider than tall means horizontal; square or
        /// taller means vertical.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            base.ArrangeOverride(arrangeBounds);

            if (arrangeBounds.Width > arrangeBounds.Height)
            {
                ArrangeHorizontal(new Rect(arrangeBounds));
            }
            else
            {
                ArrangeVertical(new Rect(arrangeBounds));
            }
            return arrangeBounds;
        }

        /// <summary>
        /// The left handle's left edge sits at start·track, and the right handle sits one handle
        /// further along at end·track. The span thumb runs from the centre of the left handle to
        /// the centre of the right handle. Example: width 420, height 10, Duration 100 s,
        /// StartPoint 25 s, EndPoint 75 s gives a 400 px track, left handle at x = 100, right
        /// handle at x = 310, and span from x = 105 with width 210.
        /// </summary>
        protected void ArrangeHorizontal(Rect arrangeBounds)
        {
            double top = arrangeBounds.Top;
            double left = arrangeBounds.Left;
            double width = arrangeBounds.Width;
            double height = arrangeBounds.Height;
            double handleSize = height;

            double startPercet = this.StartPoint.TotalSeconds / this.Duration.TotalSeconds;
            double endPercet = this.EndPoint.TotalSeconds / this.Duration.TotalSeconds;
            double rangeWidth = width - 2 * handleSize;

            _mainThumb.Arrange(new Rect(startPercet * rangeWidth + handleSize / 2, top, (endPercet - startPercet) * rangeWidth + handleSize, height));
            _leftThumb.Arrange(new Rect(startPercet * rangeWidth, top, handleSize, handleSize));
            _rightThumb.Arrange(new Rect(handleSize + endPercet * rangeWidth, top, handleSize, handleSize));
        }

        /// <summary>
        /// Same layout along Y, with handle size equal to the control width and the track equal to
        /// height minus two widths.
        /// </summary>
        protected void ArrangeVertical(Rect arrangeBounds)
        {
            double top = arrangeBounds.Top;
            double left = arrangeBounds.Left;
            double width = arrangeBounds.Width;
            double height = arrangeBounds.Height;
            double handleSize = width;

            double startPercet = this.StartPoint.TotalSeconds / this.Duration.TotalSeconds;
            double endPercet = this.EndPoint.TotalSeconds / this.Duration.TotalSeconds;
            double rangeWidth = height - 2 * handleSize;

            _mainThumb.Arrange(new Rect(left, startPercet * rangeWidth + handleSize / 2, width, (endPercet - startPercet) * rangeWidth + handleSize));
            _leftThumb.Arrange(new Rect(left, startPercet * rangeWidth, handleSize, handleSize));
            _rightThumb.Arrange(new Rect(left, handleSize + endPercet * rangeWidth, handleSize, handleSize));
        }

        /// <summary>
        /// Checks the upper bound first: a start at or within MinInterval of EndPoint becomes
        /// EndPoint − MinInterval. Only after that is a negative start raised to zero. A sender
        /// that is not a DuoSlider gets zero.
        /// </summary>
        private static object OnStartPointChangedCallback(DependencyObject d, object baseValue)
        {
            var element = d as DuoSlider;
            if (element == null)
            {
                return TimeSpan.Zero;
            }

            //如果控件还没有Initialize，那么我们就先返回Base值，因为控件还没有准备好，有些属性还没有初始化。
            if (!element.IsInitialized)
            {
                return baseValue;
            }

            var startTime = (TimeSpan)baseValue;
            if ((startTime + CommonData.MinInterval) >= element.EndPoint)
            {
                return element.EndPoint - CommonData.MinInterval;
            }

            if (startTime < TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }

            return baseValue;
        }

        /// <summary>
        /// The lower-bound check returns early, so StartPoint + MinInterval takes precedence over
        /// the Duration cap when the two conflict. Example: StartPoint 10 s with a requested end of
        /// 10 s gives 10 s + MinInterval.
        /// </summary>
        private static object OnEndPointChangedCallback(DependencyObject d, object baseValue)
        {
            var element = d as DuoSlider;
            if (element == null)
            {
                return CommonData.MinInterval;
            }

            if (!element.IsInitialized)
            {
                return baseValue;
            }

            TimeSpan endTime = (TimeSpan)baseValue;
            if ((endTime - CommonData.MinInterval) <= element.StartPoint)
            {
                return element.StartPoint + CommonData.MinInterval;
            }

            if (endTime > element.Duration)
            {
                return element.Duration;
            }

            return baseValue;
        }

        /// <summary>
        /// Raises Duration to at least MinInterval, then writes StartPoint and EndPoint back inside
        /// the new length; those writes go through their own coercion. Example: Duration set to 30
        /// s with StartPoint 40 s and EndPoint 50 s makes StartPoint 30 s − MinInterval and
        /// EndPoint 30 s.
        /// </summary>
        private static object OnDurationChangedCallback(DependencyObject d, object baseValue)
        {
            var element = d as DuoSlider;
            if (element == null)
            {
                return CommonData.MinInterval;
            }

            if (!element.IsInitialized)
            {
                return baseValue;
            }

            var duration = (TimeSpan)baseValue;
            if (duration <= CommonData.MinInterval)
            {
                duration = CommonData.MinInterval;
            }

            var startTime = element.StartPoint;
            var endTime = element.EndPoint;

            if (startTime + CommonData.MinInterval > duration)
            {
                element.StartPoint = duration - CommonData.MinInterval;
                element.InvalidateProperty(DuoSlider.StartPointProperty);
            }

            if (endTime > duration)
            {
                element.EndPoint = duration;
                element.InvalidateProperty(DuoSlider.EndPointProperty);
            }

            return duration;
        }

        /// <summary>
        /// Called from the base constructor, so an override runs before the subclass constructor
        /// body has run.
        /// </summary>
        protected virtual Thumb CreateMainThumb()
        {
            return new Thumb();
        }

        protected virtual Thumb CreateHandleThumb()
        {
            return new Thumb();
        }

        /// <summary>
        /// Maps an offset across the full control width into the selection: offset 0 gives
        /// StartPoint and the full width gives EndPoint. Example: width 200, StartPoint 10 s,
        /// EndPoint 30 s, offset 50 gives 15 s.
        /// </summary>
        protected TimeSpan GetTimePointFromVisualPoint(double offset)
        {
            double totalWidth = this.ActualWidth;
            double percent = offset / totalWidth;
            double startSecond = this.StartPoint.TotalSeconds;
            double endSecond = this.EndPoint.TotalSeconds;
            double totalRangeSecond = (endSecond - startSecond);
            return TimeSpan.FromSeconds(startSecond + percent * totalRangeSecond);
        }
    }
}
