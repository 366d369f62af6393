/*
 * Lets the user pick a StartPoint..EndPoint range inside 0..Duration by dragging three thumbs: two
 * square handles that each move one end, and a bar between them that moves both ends together.
 * Each drag delta in pixels is scaled to time units against the track length, then routed by its
 * sign to a method that clamps the new value and assigns it. The dependency-property coercion
 * callbacks clamp the values again. Every value change raises OnValueChanged and PropertyChanged
 * and invalidates the visual, which re-runs ArrangeOverride to place the thumbs. The control is
 * horizontal when it is wider than tall and vertical otherwise, and the handle size equals its
 * thickness.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace TorriTro.TimeAxis
{
    public class AdvancedDuoSlider : BaseCustomControl
    {
        /// <summary>
        /// StartPoint, EndPoint and Duration share one unit. After initialization, coercion raises
        /// any Duration of 1 or less to 1.
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(double), typeof(AdvancedDuoSlider), new PropertyMetadata(1.0) { CoerceValueCallback = OnDurationChangedCallback});
        /// <summary>
        /// Once the control is initialized, coercion keeps StartPoint within
        /// 0..EndPoint-MinInterval and EndPoint within StartPoint+MinInterval..Duration.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint", typeof(double), typeof(AdvancedDuoSlider), new PropertyMetadata(0.0) { CoerceValueCallback = OnStartPointChangedCallback });
        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register("EndPoint", typeof(double), typeof(AdvancedDuoSlider), new PropertyMetadata(1.0) { CoerceValueCallback = OnEndPointChangedCallback });
        public static readonly DependencyProperty HandleStyleProperty = DependencyProperty.Register("HandleStyle", typeof(Style), typeof(AdvancedDuoSlider), new PropertyMetadata(null));
        public static readonly DependencyProperty RangeStyleProperty = DependencyProperty.Register("RangeStyle", typeof(Style), typeof(AdvancedDuoSlider), new PropertyMetadata(null));

        /// <summary>
        /// Smallest allowed gap between StartPoint and EndPoint, in Duration's units rather than
        /// pixels. The drag clamps and the coercion callbacks both use it.
        /// </summary>
        private const double MinInterval = 1.0;

        /// <summary>
        /// _mainThumb is the bar spanning the selection; _leftThumb drives StartPoint and
        /// _rightThumb drives EndPoint.
        /// </summary>
        protected Thumb _mainThumb;
        protected Thumb _leftThumb;
        protected Thumb _rightThumb;

        /// <summary>
        /// Raised with null EventArgs after any change to StartPoint, EndPoint or Duration, so
        /// subscribers must read the properties themselves.
        /// </summary>
        public event EventHandler OnValueChanged;

        #region Property
        public double Duration
        {
            get { return (double)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
        public double StartPoint
        {
            get { return (double)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }
        public double EndPoint
        {
            get { return (double)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }

        public Style HandleStyle
        {
            get { return (Style)GetValue(HandleStyleProperty); }
            set { SetValue(HandleStyleProperty, value); }
        }
        public Style RangeStyle
        {
            get { return (Style)GetValue(RangeStyleProperty); }
            set { SetValue(RangeStyleProperty, value); }
        }
        #endregion

        public AdvancedDuoSlider()
        {
            this.FocusVisualStyle = null;

            // These factories are virtual and called from the constructor, so a derived override
            // runs before the derived constructor body and cannot rely on fields that body sets.
            _mainThumb = CreateMainThumb();
            _leftThumb = CreateHandleThumb();
            _rightThumb = CreateHandleThumb();

            _mainThumb.FocusVisualStyle = null;
            _leftThumb.FocusVisualStyle = null;
            
            _mainThumb.DragStarted += _thumb_DragStarted;
            _leftThumb.DragStarted += _thumb_DragStarted;
            _rightThumb.DragStarted += _thumb_DragStarted;

            _mainThumb.DragDelta += _mainThumb_DragDelta;
            _leftThumb.DragDelta += _leftThumb_DragDelta;
            _rightThumb.DragDelta += _rightThumb_DragDelta;

            // Add order is z-order: the base Border sits at the bottom, then the bar, then the
            // handles on top. The bar reaches the centre of each handle, so the handles win hit
            // testing where they overlap it.
            this.AddVisual(_mainThumb);
            this.AddVisual(_leftThumb);
            this.AddVisual(_rightThumb);
        }

        private void _thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Any thumb starting a drag gives the slider itself keyboard focus.
            this.Focus();
        }

        private void _rightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Same orientation test as arrangement, but on the actual size; when width equals
            // height the vertical branch is taken.
            if (this.ActualWidth > this.ActualHeight)
            {
                var hD = e.HorizontalChange;

                RightPositionHorizontalMove(hD);
            }
            else
            {
                var vD = e.VerticalChange;

                RightPositionVerticalMove(vD);
            }
        }

        /// <summary>
        /// A positive delta goes to the method that clamps against the upper bound. Zero or a
        /// negative delta goes to the lower-bound method, where d is zero or negative.
        /// </summary>
        private void RightPositionHorizontalMove(double delta)
        {
            if (delta > 0)
                RightPositionRightMove(delta);
            else
                RightPositionLeftMove(delta);
        }

        private void RightPositionVerticalMove(double delta)
        {
            if (delta > 0)
                RightPositionDownMove(delta);
            else
                RightPositionUpMove(delta);
        }

        /// <summary>
        /// The right handle moving back cannot pass StartPoint + MinInterval. Example: Start 20,
        /// End 22, d = -5 gives 17 &lt; 21, so EndPoint becomes 21.
        /// </summary>
        private void RightPositionLeftMove(double delta)
        {
            var d = GetFromHorizontalDelta(delta);

            if (this.EndPoint + d < this.StartPoint + MinInterval)
            {
                EndPoint = this.StartPoint + MinInterval;
            }
            else
            {
                this.EndPoint += d;
            }
        }

        /// <summary>
        /// Moving forward stops at Duration. Example: Duration 100, End 98, d = 5 gives 103 &gt;
        /// 100, so EndPoint becomes 100.
        /// </summary>
        private void RightPositionRightMove(double delta)
        {
            var d = GetFromHorizontalDelta(delta);

            if (this.EndPoint + d > this.Duration)
            {
                this.EndPoint = this.Duration;
            }
            else
            {
                this.EndPoint += d;
            }
        }

        /// <summary>
        /// Vertical mirror of the horizontal moves: up lowers EndPoint, down raises it, with the
        /// same bounds.
        /// </summary>
        private void RightPositionUpMove(double delta)
        {
            var d = GetFromVerticalDelta(delta);

            if (this.EndPoint + d < this.StartPoint + MinInterval)
            {
                EndPoint = this.StartPoint + MinInterval;
            }
            else
            {
                this.EndPoint += d;
            }
        }

        private void RightPositionDownMove(double delta)
        {
            var d = GetFromVerticalDelta(delta);

            if (this.EndPoint + d > this.Duration)
            {
                this.EndPoint = this.Duration;
            }
            else
            {
                this.EndPoint += d;
            }
        }

        /// <summary>
        /// Routes the left handle the same way as the right one, but the bounds are 0 and EndPoint
        /// - MinInterval.
        /// </summary>
        private void _leftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.ActualWidth > this.ActualHeight)
            {
                var hD = e.HorizontalChange;
                LeftPositionHorizontalMove(hD);
            }
            else
            {
                var vD = e.VerticalChange;
                LeftPositionVerticalMove(vD);
            }
        }

        private void LeftPositionHorizontalMove(double delta)
        {
            if (delta > 0)
                LeftPositionRightMove(delta);
            else
                LeftPositionLeftMove(delta);
        }

        private void LeftPositionVerticalMove(double delta)
        {
            if (delta > 0)
                LeftPositionDownMove(delta);
            else
                LeftPositionUpMove(delta);
        }

        /// <summary>
        /// StartPoint never goes below zero when the left handle moves back.
        /// </summary>
        private void LeftPositionLeftMove(double delta)
        {
            var d = GetFromHorizontalDelta(delta);

            if (this.StartPoint + d < 0)
            {
                this.StartPoint = 0;
            }
            else
            {
                this.StartPoint += d;
            }
        }

        /// <summary>
        /// Example: End 30, Start 28, d = 4 gives 32 &gt; 29, so StartPoint becomes 29 and the gap
        /// stays at MinInterval.
        /// </summary>
        private void LeftPositionRightMove(double delta)
        {
            var d = GetFromHorizontalDelta(delta);

            if (this.StartPoint + d > this.EndPoint - MinInterval)
                this.StartPoint = this.EndPoint - MinInterval;
            else
                this.StartPoint += d;
        }

        private void LeftPositionUpMove(double delta)
        {
            var d = GetFromVerticalDelta(delta);

            if (this.StartPoint + d < 0)
                this.StartPoint = 0;
            else
                this.StartPoint += d;
        }

        private void LeftPositionDownMove(double delta)
        {
            var d = GetFromVerticalDelta(delta);

            if (this.StartPoint + d > this.EndPoint - MinInterval)
                this.StartPoint = this.EndPoint - MinInterval;
            else
                this.StartPoint += d;
        }

        /// <summary>
        /// The bar moves both ends by the same d, so the selection keeps its length while it stays
        /// inside 0..Duration.
        /// </summary>
        private void _mainThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // 水平运动相关的
            if (this.ActualWidth > this.ActualHeight)
            {
                var hD = e.HorizontalChange;

                MainPositionHorizontalMove(hD);
            }
            // 垂直运动相关的
            else
            {
                var vD = e.VerticalChange;

                MainPositionVerticalMove(vD);
            }
        }

        private void MainPositionHorizontalMove(double delta)
        {
            if (delta > 0)
                MainPositionRightMove(delta);
            else
                MainPositionLeftMove(delta);
        }

        private void MainPositionVerticalMove(double delta)
        {
            if (delta > 0)
                MainPositionDownMove(delta);
            else
                MainPositionUpMove(delta);
        }

        private void MainPositionLeftMove(double delta)
        {
            var d = GetFromHorizontalDelta(delta);

            // Lower edge: StartPoint is set to 0 first, then EndPoint is set to the kept span.
            if (this.StartPoint + d < 0)
            {
                var diff = this.EndPoint - this.StartPoint;
                this.StartPoint = 0;
                this.EndPoint = diff;
            }
            else
            {
                this.StartPoint += d;
                this.EndPoint += d;
            }
        }

        private void MainPositionRightMove(double delta)
        {
            var d = GetFromHorizontalDelta(delta);

            // Upper edge: the span is kept and pinned to Duration. Example: Duration 100, Start
            // 70, End 90, d = 15 gives 105 > 100, so Start becomes 80 and End becomes 100.
            if (this.EndPoint + d > this.Duration)
            {
                var diff = this.EndPoint - this.StartPoint;

                this.EndPoint = this.Duration;
                this.StartPoint = this.Duration - diff;
            }
            else
            {
                // EndPoint is raised before StartPoint so that StartPoint's coercion checks
                // against the moved end. Example: Start 10, End 12, d = 5 gives End 17, then Start
                // 15. With Start first, 15 would be coerced to 11.
                this.EndPoint += d;
                this.StartPoint += d;
            }
        }

        /// <summary>
        /// Vertical mirror of the bar moves: up behaves like left and down like right.
        /// </summary>
        private void MainPositionUpMove(double delta)
        {
            var d = GetFromVerticalDelta(delta);

            if (this.StartPoint + d < 0)
            {
                var diff = this.EndPoint - this.StartPoint;
                this.StartPoint = 0;
                this.EndPoint = diff;
            }
            else
            {
                this.StartPoint += d;
                this.EndPoint += d;
            }
        }

        private void MainPositionDownMove(double delta)
        {
            var d = GetFromVerticalDelta(delta);

            if (this.EndPoint + d > this.Duration)
            {
                var diff = this.EndPoint - this.StartPoint;
                this.EndPoint = this.Duration;
                this.StartPoint = this.Duration - diff;
            }
            else
            {
                this.EndPoint += d;
                this.StartPoint += d;
            }
        }

        /// <summary>
        /// Scales against the whole Duration; the handles and the bar use these overloads.
        /// </summary>
        protected double GetFromHorizontalDelta(double delta)
        {
            return GetFromHorizontalDelta(delta, this.Duration);
        }

        protected double GetFromVerticalDelta(double delta)
        {
            return GetFromVerticalDelta(delta, this.Duration);
        }

        /// <summary>
        /// The pixel track is ActualWidth minus two handle sizes, matching realTotalWidth in
        /// ArrangeHorizontal, so a handle follows the pointer. Example: a 220×10 control with
        /// Duration 100 has a 200 px track, so a 20 px drag equals 10.
        /// </summary>
        protected double GetFromHorizontalDelta(double delta, double rangeSecond)
        {
            var result = rangeSecond * (delta / (this.ActualWidth - 2 * this.ActualHeight));
            return result;
        }

        /// <summary>
        /// Vertical form: the track is ActualHeight minus twice ActualWidth, the handle size in
        /// vertical layout.
        /// </summary>
        protected double GetFromVerticalDelta(double delta, double rangeSecond)
        {
            var result = rangeSecond * (delta / (this.ActualHeight - 2 * this.ActualWidth));
            return result;
        }

        /// <summary>
        /// These variants scale by the selected span over the full length, with no handle margin.
        /// Example: Start 20, End 60, width 200 and a 50 px drag give 40 × 50/200 = 10.
        /// </summary>
        protected double SelectedGetFromHorizontalDelta(double delta)
        {
            return SelectedGetFromHorizontalDelta(delta, this.EndPoint - this.StartPoint);
        }

        protected double SelectedGetFromVerticalDelta(double delta)
        {
            return SelectedGetFromVerticalDelta(delta, this.EndPoint - this.StartPoint);
        }

        protected double SelectedGetFromHorizontalDelta(double delta, double rangeSecond)
        {
            var result = rangeSecond * (delta / this.ActualWidth);
            return result;
        }

        protected double SelectedGetFromVerticalDelta(double delta, double rangeSecond)
        {
            var result = rangeSecond * (delta / this.ActualHeight);
            return result;
        }

        /// <summary>
        /// The coercion callbacks pass values through until IsInitialized is true, so values set
        /// during initialization are unclamped. Invalidating re-runs coercion on them: StartPoint
        /// first against the stored EndPoint, then EndPoint, then Duration.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.InvalidateProperty(StartPointProperty);
            this.InvalidateProperty(EndPointProperty);
            this.InvalidateProperty(DurationProperty);
        }

        /// <summary>
        /// The style properties are pushed straight into the thumbs; a null or non-Style value
        /// clears the thumb style.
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
                OnValueChanged?.Invoke(this,null);
                this.InvalidateVisual();
            }
            else if (e.Property == EndPointProperty)
            {
                OnValueChanged?.Invoke(this, null);
                this.InvalidateVisual();
            }
            else if (e.Property == DurationProperty)
            {
                OnValueChanged?.Invoke(this, null);
                this.InvalidateVisual();
            }
            // The base handler runs first; then PropertyChanged is raised for every dependency
            // property change that reaches this override, not only for the slider's own
            // properties.
            base.OnPropertyChanged(e);
            RaisePropEvent(e.Property.Name);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The base call arranges the background Border over the whole area before the thumbs
            // are placed on top.
            base.ArrangeOverride(arrangeBounds);

            if (arrangeBounds.Width > arrangeBounds.Height)
                ArrangeHorizontal(new Rect(arrangeBounds));
            else
                ArrangeVertical(new Rect(arrangeBounds));

            return arrangeBounds;
        }

        /// <summary>
        /// The handles are squares sized to the height, and the track is the width minus two
        /// handles. The left handle sits at startRate × track and the right one at radius + endRate
        /// × track, so at 0 and Duration they touch the two edges.
        /// </summary>
        protected void ArrangeHorizontal(Rect arrangeBounds)
        {
            var ArrangeTop = arrangeBounds.Top;
            var ArrangeLeft = arrangeBounds.Left;
            var ArrangeWidth = arrangeBounds.Width;
            var ArrangeHeight = arrangeBounds.Height;

            var radius = ArrangeHeight;

            // Duration is the divisor here; after initialization coercion keeps it at 1 or more.
            var startRate = StartPoint / Duration;
            var endRate = EndPoint / Duration;

            var realTotalWidth = ArrangeWidth - 2 * radius;
            // The bar runs from the left handle's centre to the right handle's centre. Example:
            // 220×10, Duration 100, Start 25, End 75 give track 200, left handle 50..60, right
            // handle 160..170 and bar 55..165.
            _mainThumb.Arrange(new Rect(startRate * realTotalWidth + radius / 2, ArrangeTop, (endRate - startRate) * realTotalWidth + radius, ArrangeHeight));
            _leftThumb.Arrange(new Rect(startRate * realTotalWidth, ArrangeTop, radius, radius));
            _rightThumb.Arrange(new Rect(radius + endRate * realTotalWidth, ArrangeTop, radius, radius));
        }

        /// <summary>
        /// Vertical mirror: the handle size is the width, the track is the height minus two
        /// handles, and positions run along y with x fixed at ArrangeLeft.
        /// </summary>
        protected void ArrangeVertical(Rect arrangeBounds)
        {
            var ArrangeTop = arrangeBounds.Top;
            var ArrangeLeft = arrangeBounds.Left;
            var ArrangeWidth = arrangeBounds.Width;
            var ArrangeHeight = arrangeBounds.Height;

            var radius = ArrangeWidth;

            var startRate = StartPoint / Duration;
            var endRate = EndPoint / Duration;

            var realTotalWidth = ArrangeHeight - 2 * radius;
            _mainThumb.Arrange(new Rect(ArrangeLeft, startRate * realTotalWidth + radius / 2, ArrangeWidth, (endRate - startRate) * realTotalWidth + radius));
            _leftThumb.Arrange(new Rect(ArrangeLeft, startRate * realTotalWidth, radius, radius));
            _rightThumb.Arrange(new Rect(ArrangeLeft, radius + endRate * realTotalWidth, radius, radius));
        }

        /// <summary>
        /// The upper bound is tested before the lower one. Example: with EndPoint 10, 9.5 becomes 9
        /// and -2 becomes 0.
        /// </summary>
        private static object OnStartPointChangedCallback(DependencyObject d, object baseValue)
        {
            if ((d as AdvancedDuoSlider) is { } customSlider)
            {
                // Skipping coercion before initialization means the order in which XAML sets these
                // properties cannot clamp one against another's default. OnInitialized re-runs
                // coercion afterwards.
                if (!customSlider.IsInitialized)
                {
                    return baseValue;
                }
                else
                {
                    if ((double)baseValue + MinInterval >= customSlider.EndPoint)
                    {
                        return customSlider.EndPoint - MinInterval;
                    }
                    else if ((double)baseValue < 0.0)
                    {
                        return 0.0;
                    }
                    else
                    {
                        return baseValue;
                    }
                }
            }
            return 0.0;
        }

        /// <summary>
        /// The lower bound is tested first. Example: StartPoint 2.5, Duration 10: 3 becomes 3.5, 12
        /// becomes 10 and 6 stays 6.
        /// </summary>
        private static object OnEndPointChangedCallback(DependencyObject d, object baseValue)
        {
            if ((d as AdvancedDuoSlider) is { } customSlider)
            {
                if (!customSlider.IsInitialized)
                {
                    return baseValue;
                }
                else
                {

                    if ((double)baseValue - MinInterval <= customSlider.StartPoint)
                    {
                        return customSlider.StartPoint + MinInterval;
                    }
                    else if ((double)baseValue > customSlider.Duration)
                    {
                        return customSlider.Duration;
                    }
                    else
                    {
                        return baseValue;
                    }
                }
            }
            return 1.0;
        }

        /// <summary>
        /// Raises the new duration to at least 1, then assigns any end point past it, which runs
        /// that point's own coercion, before returning. Example: Start 60, End 80, new Duration 50
        /// gives Start 49, then End 50.
        /// </summary>
        private static object OnDurationChangedCallback(DependencyObject d, object baseValue)
        {
            if ((d as AdvancedDuoSlider) is { } customSlider)
            {
                if (!customSlider.IsInitialized)
                {
                    return baseValue;
                }
                else
                {
                    var duration = (double)baseValue;
                    if (duration <= 1.0)
                    {
                        duration = 1.0;
                    }

                    var start = customSlider.StartPoint;
                    var end = customSlider.EndPoint;

                    if (start > duration - MinInterval)
                    {
                        customSlider.StartPoint = duration - MinInterval;
                        customSlider.InvalidateProperty(StartPointProperty);
                    }
                    if (end > duration)
                    {
                        customSlider.EndPoint = duration;
                        customSlider.InvalidateProperty(EndPointProperty);
                    }

                    return duration;
                }
            }
            return 1.0;
        }

        /// <summary>
        /// Override these to supply derived thumb types; they run during the base constructor.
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
        /// Maps a pixel offset across the full ActualWidth onto the selected span, not onto
        /// Duration. Example: width 200, Start 20, End 60, offset 50 give 20 + 0.25 × 40 = 30.
        /// </summary>
        protected double GetTimePointFromVisualPoint(double offset)
        {
            var visualWidth = this.ActualWidth;
            var widthRate = offset / visualWidth;

            var totalDuration = StartPoint;
            var totalDurationEnd = EndPoint;

            return totalDuration + widthRate * (totalDurationEnd - totalDuration);
        }
    }
}
