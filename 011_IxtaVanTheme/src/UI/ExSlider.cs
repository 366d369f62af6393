/*
 * A Slider that draws itself from six children it builds in its constructor instead of using a
 * template. They are a transparent full-size border, a background track, a filled track, two
 * repeat buttons over the track halves, and a square thumb. OnPropertyChanged copies brushes,
 * styles and the corner radius into those children, and requests a new arrange when the range,
 * Value, ThumbSize or BarHeight changes. ArrangeOverride then places every child from the current
 * Value. Dragging the thumb turns pixel movement back into a Value, whose change triggers the next
 * arrange. VisualChildrenCount and GetVisualChild expose the list so WPF renders and hit-tests the
 * children.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace IxtaVan.Theme.UI;
public class ExSlider : Slider
{
    /// <summary>
    /// The list order is also the z-order: later children draw on top. The thumb, added last, sits
    /// above the repeat buttons, and the container border, added first, sits behind everything.
    /// </summary>
    private List<Visual> _visuals;
    private Border _containerBorder;
    private Border _backBorder;
    private Border _currentBorder;
    private Thumb _currentThumb;
    private RepeatButton _leftRepeatButton;
    private RepeatButton _rightRepeatButton;

    /// <summary>
    /// Defaults to square corners; a change is copied to both track borders in OnPropertyChanged.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius), typeof(CornerRadius), typeof(ExSlider),
        new PropertyMetadata(new CornerRadius(0)));

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// Thickness of both track borders and both repeat buttons, centred vertically.
    /// </summary>
    public static readonly DependencyProperty BarHeightProperty = DependencyProperty.Register(
        nameof(BarHeight), typeof(double), typeof(ExSlider),
        new PropertyMetadata(5d));

    public double BarHeight
    {
        get => (double)GetValue(BarHeightProperty);
        set => SetValue(BarHeightProperty, value);
    }

    /// <summary>
    /// The side of the square thumb. It is also the width kept out of the travel range, so the
    /// thumb stays inside the control at both ends.
    /// </summary>
    public static readonly DependencyProperty ThumbSizeProperty = DependencyProperty.Register(
        nameof(ThumbSize), typeof(double), typeof(ExSlider),
        new PropertyMetadata(10d));

    public double ThumbSize
    {
        get => (double)GetValue(ThumbSizeProperty);
        set => SetValue(ThumbSizeProperty, value);
    }

    public static readonly DependencyProperty ThumbBorderBrushProperty = DependencyProperty.Register(
        nameof(ThumbBorderBrush), typeof(SolidColorBrush), typeof(ExSlider),
        new PropertyMetadata(null));

    public SolidColorBrush ThumbBorderBrush
    {
        get => (SolidColorBrush)GetValue(ThumbBorderBrushProperty);
        set => SetValue(ThumbBorderBrushProperty, value);
    }

    public static readonly DependencyProperty ThumbBackgroundProperty = DependencyProperty.Register(
        nameof(ThumbBackground), typeof(SolidColorBrush), typeof(ExSlider),
        new PropertyMetadata(null));

    public SolidColorBrush ThumbBackground
    {
        get => (SolidColorBrush)GetValue(ThumbBackgroundProperty);
        set => SetValue(ThumbBackgroundProperty, value);
    }

    /// <summary>
    /// Fills the part of the track left of the thumb; the part right of the thumb uses the Slider's
    /// own Background.
    /// </summary>
    public static readonly DependencyProperty CurrentBackgroundProperty = DependencyProperty.Register(
        nameof(CurrentBackground), typeof(Brush), typeof(ExSlider),
        new PropertyMetadata(null));

    public Brush CurrentBackground
    {
        get => (Brush)GetValue(CurrentBackgroundProperty);
        set => SetValue(CurrentBackgroundProperty, value);
    }

    public static readonly DependencyProperty ThumbStyleProperty = DependencyProperty.Register(
        nameof(ThumbStyle), typeof(Style), typeof(ExSlider),
        new PropertyMetadata(null));

    public Style ThumbStyle
    {
        get => (Style)GetValue(ThumbStyleProperty);
        set => SetValue(ThumbStyleProperty, value);
    }

    public static readonly DependencyProperty RepeatButtonStyleProperty = DependencyProperty.Register(
        nameof(RepeatButtonStyle), typeof(Style), typeof(ExSlider),
        new PropertyMetadata(null));

    public Style RepeatButtonStyle
    {
        get => (Style)GetValue(RepeatButtonStyleProperty);
        set => SetValue(RepeatButtonStyleProperty, value);
    }
    
    public ExSlider()
    {
        _visuals = new List<Visual>();

        _containerBorder = new Border();
        _visuals.Add(_containerBorder);

        _backBorder = new Border();
        _visuals.Add(_backBorder);

        _currentBorder = new Border();
        _visuals.Add(_currentBorder);

        _leftRepeatButton = CreateRepeatButton();
        _visuals.Add(_leftRepeatButton);

        _rightRepeatButton = CreateRepeatButton();
        _visuals.Add(_rightRepeatButton);

        _currentThumb = new Thumb();
        _visuals.Add(_currentThumb);

        // A Transparent background, unlike a null one, makes the whole control area hit-testable.
        // Clicks beside the thin track therefore still reach the slider.
        _containerBorder.Background = Brushes.Transparent;

        // The Slider base handles these routed commands by moving Value by LargeChange.
        // RepeatButton keeps firing them while it is held down.
        _leftRepeatButton.Command = Slider.DecreaseLarge;
        _rightRepeatButton.Command = Slider.IncreaseLarge;
       
        _currentThumb.DragDelta += _currentThumb_DragDelta;

        InvalidateProperty(CornerRadiusProperty);

        // Registers each child as this element's visual child so it takes part in layout and
        // rendering. The list must not change afterwards, or it would disagree with
        // VisualChildrenCount.
        foreach (Visual v in _visuals)
            AddVisualChild(v);
    }

    /// <summary>
    /// Maps the current Value to a pixel offset across the travel width (ActualWidth minus
    /// ThumbSize), adds the drag distance, clamps the sum to 0..travel width and maps it back into
    /// the range. For example, with Minimum 0, Maximum 100, Value 40 and travel width 200, the
    /// offset is 80; a drag of +30 gives 110, and 110 / 200 * 100 yields 55.
    /// </summary>
    private void _currentThumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
        double value = Value;
        double horizontalMove = e.HorizontalChange;
        double width = ActualWidth - ThumbSize;
        if (width <= 0)
            return;
        double valueMove = Math.Min(Math.Max(width * (value - Minimum) / (Maximum - Minimum) + horizontalMove, 0), width) / width * (Maximum - Minimum) + Minimum;
        // Slider coerces Value into Minimum..Maximum, and the change reaches OnPropertyChanged,
        // which re-arranges the children so the thumb follows.
        Value = valueMove;
    }

    private RepeatButton CreateRepeatButton()
    {
        return new RepeatButton();
    }

    /// <summary>
    /// Fixed at six, the number of children added in the constructor.
    /// </summary>
    protected override int VisualChildrenCount
    {
        get
        {
            return _visuals.Count;
        }
    }

    protected override Visual GetVisualChild(int index)
    {
        return _visuals[index];
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (e.Property == MinimumProperty || e.Property == MaximumProperty || e.Property == ValueProperty)
        {
            // All child positions come from Value and the range in ArrangeOverride. Only an
            // arrange pass is needed, since the control's size does not depend on them.
            InvalidateArrange();
        }

        if (e.Property == CornerRadiusProperty)
        {
            // Both track borders share one radius, so the filled and unfilled parts match.
            _backBorder.CornerRadius = _currentBorder.CornerRadius = (CornerRadius)e.NewValue;
        }

        if (e.Property == BackgroundProperty)
        {
            // The Slider's Background paints only the track right of the thumb; the container
            // border stays Transparent.
            _backBorder.Background = (e.NewValue as Brush);
        }

        if (e.Property == CurrentBackgroundProperty)
        {
            _currentBorder.Background = (e.NewValue as Brush);
        }

        if (e.Property == ThumbSizeProperty)
        {
            // ThumbSize changes both the thumb's rectangle and the travel width, so the children
            // must be re-placed.
            InvalidateArrange();
        }

        if (e.Property == ThumbStyleProperty)
        {
            _currentThumb.Style = (e.NewValue as Style);
        }

        if (e.Property == RepeatButtonStyleProperty)
        {
            // One style is applied to both repeat buttons.
            _leftRepeatButton.Style = _rightRepeatButton.Style = (e.NewValue as Style);
        }

        if (e.Property == BarHeightProperty)
        {
            InvalidateArrange();
        }

        // The base call keeps Slider's own handling of these changes, such as raising
        // ValueChanged.
        base.OnPropertyChanged(e);
    }
    /// <summary>
    /// Places the children from the current Value. For example, with a width of 210, ThumbSize 10,
    /// range 0..100, Value 25 and height 30, the travel width is 200 and the ratio is 0.25. That
    /// puts the thumb centre at 55, the filled track at 0..55 and the unfilled track at 55..210.
    /// The bar's top is at 12.5, and the thumb sits at (50, 10). At Minimum the centre is 5 and at
    /// Maximum it is 205, so the thumb never crosses either edge.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
        _containerBorder.Arrange(new Rect(finalSize));

        double progressWidth = finalSize.Width - ThumbSize;
        double radio = (Value - Minimum) / (Maximum - Minimum);
        double thumbCenterOffset = progressWidth * radio + ThumbSize / 2;

        double backWidth = finalSize.Width - thumbCenterOffset;
        double currentWidth = thumbCenterOffset;

        // backWidth becomes negative when the control is narrower than ThumbSize and Value is near
        // Minimum. For example, a width of 2 with ThumbSize 10 puts the centre at 5, so backWidth
        // is −3. A Size with a negative width throws, so arranging is skipped and the children
        // keep their previous rectangles.
        if(backWidth < 0)
        {
            return base.ArrangeOverride(finalSize);
        }

        _backBorder.Arrange(new Rect(new Point(currentWidth, (finalSize.Height - BarHeight) / 2), new Size(backWidth, BarHeight)));
        _currentBorder.Arrange(new Rect(new Point(0, (finalSize.Height - BarHeight) / 2), new Size(currentWidth, BarHeight)));
        _currentThumb.Arrange(new Rect(new Point(thumbCenterOffset - ThumbSize / 2, (finalSize.Height - ThumbSize) / 2), new Size(ThumbSize, ThumbSize)));
        // The left repeat button covers the filled track and the right one covers the rest. A
        // press on either side of the thumb therefore steps Value toward it, while the thumb,
        // drawn last, takes presses on itself.
        _leftRepeatButton.Arrange(new Rect(new Point(0, (finalSize.Height - BarHeight) / 2), new Size(currentWidth, BarHeight)));
        _rightRepeatButton.Arrange(new Rect(new Point(currentWidth, (finalSize.Height - BarHeight) / 2), new Size(backWidth, BarHeight)));

        return base.ArrangeOverride(finalSize);
    }
}
