/*
 * The dependency properties behind XInteractivePanel's CLR properties. Those that ArrangeOverride
 * reads re-arrange the panel when they change, since many paths set them without asking for a new
 * layout; other changes are routed by OnPropertyChanged or by their own callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorriTro.TimeAxis
{
    public partial class XInteractivePanel : Panel
    {
        /// <summary>
        /// Defaults to the span 0 to 10. Changes re-arrange the panel, so the scroller handles that
        /// ArrangeHorizontalScroller places from this range follow each drag or wheel step.
        /// </summary>
        public static readonly DependencyProperty ViewRangeDataProperty = DependencyProperty.Register(
            nameof(ViewRangeData), typeof(TimeRangeData), typeof(XInteractivePanel),
            new FrameworkPropertyMetadata(new TimeRangeData(0, 10), FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Defaults to 10. GetMaxDuration never returns less than this, and returns it when a node
        /// end is NaN, so it sets the smallest scale of the horizontal scroller track.
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register(
            nameof(Duration), typeof(double), typeof(XInteractivePanel),
            new FrameworkPropertyMetadata(10d, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Starts at 0. The wheel and the drag auto-scroll loop write it, always floored at zero,
        /// and changes re-arrange the panel.
        /// </summary>
        public static readonly DependencyProperty ScrollerVerticalOffsetProperty = DependencyProperty.Register(
            nameof(ScrollerVerticalOffset), typeof(double), typeof(XInteractivePanel),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The default of 120 lies inside the 60 to 180 range that a splitter drag clamps to.
        /// Changes re-arrange the panel, since the scroller track, the splitter and both
        /// placeholders are placed from it.
        /// </summary>
        public static readonly DependencyProperty InformationAreaWidthProperty = DependencyProperty.Register(
            nameof(InformationAreaWidth), typeof(double), typeof(XInteractivePanel),
            new FrameworkPropertyMetadata(120d, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty CurrentTimeProperty = DependencyProperty.Register(
            nameof(CurrentTime), typeof(double), typeof(XInteractivePanel),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Plain PropertyMetadata, so changing it triggers no layout pass.
        /// </summary>
        public static readonly DependencyProperty LockCurrentTimeProperty = DependencyProperty.Register(
            nameof(LockCurrentTime), typeof(bool), typeof(XInteractivePanel), new PropertyMetadata(false));

        /// <summary>
        /// The default comes from Brushes, which hands out frozen brushes, so every panel can share
        /// it.
        /// </summary>
        public static readonly DependencyProperty SelectFrameBackgroundProperty = DependencyProperty.Register(
            nameof(SelectFrameBackground), typeof(SolidColorBrush), typeof(XInteractivePanel),
            new PropertyMetadata(Brushes.DodgerBlue));

        /// <summary>
        /// Changes re-arrange the panel, so ArrangePlaceHolder sizes and places a new element in
        /// the next pass.
        /// </summary>
        public static readonly DependencyProperty PlaceHolder1Property = DependencyProperty.Register(
            nameof(PlaceHolder1), typeof(FrameworkElement), typeof(XInteractivePanel),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty PlaceHolder2Property = DependencyProperty.Register(
            nameof(PlaceHolder2), typeof(FrameworkElement), typeof(XInteractivePanel),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Defaults to true and triggers no layout pass on change.
        /// </summary>
        public static readonly DependencyProperty AllowChangeInformationWidthProperty = DependencyProperty.Register(
            nameof(AllowChangeInformationWidth), typeof(bool), typeof(XInteractivePanel), new PropertyMetadata(true));

        /// <summary>
        /// Null, the default, means nothing is selected.
        /// </summary>
        public static readonly DependencyProperty SelectionRangeDataProperty = DependencyProperty.Register(
            nameof(SelectionRangeData), typeof(TimeRangeData?), typeof(XInteractivePanel),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// No callback and no layout flag, so a change has no effect inside this class until
        /// something reads it.
        /// </summary>
        public static readonly DependencyProperty InformationStyleProperty = DependencyProperty.Register(
            nameof(InformationStyle), typeof(Style), typeof(XInteractivePanel), new PropertyMetadata(null));

        /// <summary>
        /// Changes go through OnTagItemConatinerStyleChange instead of a layout flag.
        /// </summary>
        public static readonly DependencyProperty TagItemConatinerStyleProperty = DependencyProperty.Register(
            nameof(TagItemConatinerStyle), typeof(Style), typeof(XInteractivePanel),
            new PropertyMetadata(null, OnTagItemConatinerStyleChange));

        /// <summary>
        /// Defaults to gray. Like the foreground brush below, a change here does not re-arrange the
        /// panel.
        /// </summary>
        public static readonly DependencyProperty TickPanelBrushProperty = DependencyProperty.Register(
            nameof(TickPanelBrush), typeof(SolidColorBrush), typeof(XInteractivePanel), new PropertyMetadata(Brushes.Gray));

        public static readonly DependencyProperty TickPanelForegroundBrushProperty = DependencyProperty.Register(
            nameof(TickPanelForegroundBrush), typeof(SolidColorBrush), typeof(XInteractivePanel), new PropertyMetadata(Brushes.Black));
    }
}
