/*
 * The time ruler drawn in the tick strip of an XInteractivePanel. TimeRange is the visible span in
 * seconds. The small marks come from TickMarker.Plan, thinned so that they stay at least
 * MinMarkSpace apart; AutoAdjust picks the step between labelled marks for the current span and
 * width, never finer than TickInterval. The header ruler draws the labels, in Foreground, and the
 * lines in BorderBrush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorriTro.TimeAxis
{
    public class XInteractivePanel_TickPanel : Control
    {
        /// <summary>
        /// Candidate label steps in seconds, finest first.
        /// </summary>
        private static readonly double[] LabelSteps = { 0.01, 0.05, 0.1, 0.25, 0.5, 1, 2, 5, 10, 15, 30, 60, 120, 300, 600, 900, 1800, 3600 };

        private const double MinLabelSpace = 60;
        private const double MinMarkSpace = 4;
        private const double LabelMarkLength = 12;

        private readonly bool _isHeader;
        private readonly TickMarker _marker = new TickMarker();
        private double _labelStep = 1;
        private TimeRangeData _timeRange;

        public XInteractivePanel_TickPanel(bool isHeader)
        {
            _isHeader = isHeader;
            SnapsToDevicePixels = true;
        }

        public TimeRangeData TimeRange
        {
            get { return _timeRange; }
            set
            {
                _timeRange = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// The smallest step between labelled marks, in seconds; 0 leaves the choice to AutoAdjust.
        /// </summary>
        public double TickInterval { get; set; }

        /// <summary>
        /// Picks the finest label step, not below TickInterval, whose labels stand at least
        /// MinLabelSpace apart when duration seconds are drawn across width.
        /// </summary>
        public void AutoAdjust(double duration, double width)
        {
            _labelStep = Math.Max(TickInterval, LabelSteps[LabelSteps.Length - 1]);
            if (duration > 0 && width > 0)
            {
                foreach (double step in LabelSteps)
                {
                    if (step >= TickInterval && step / duration * width >= MinLabelSpace)
                    {
                        _labelStep = step;
                        break;
                    }
                }
            }
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            double width = ActualWidth, height = ActualHeight;
            if (Background != null)
            {
                dc.DrawRectangle(Background, null, new Rect(0, 0, width, height));
            }
            double start = _timeRange.Start, end = _timeRange.End, duration = end - start;
            if (width <= 0 || !(duration > 0) || double.IsInfinity(duration))
            {
                return;
            }
            var pen = new Pen(BorderBrush ?? Brushes.Black, 1);
            dc.DrawLine(pen, new Point(0, height - 0.5), new Point(width, height - 0.5));

            var marks = _marker.Plan(TimeSpan.FromSeconds(start), TimeSpan.FromSeconds(end), width, MinMarkSpace).ResultTicks;
            int every = 1;
            if (marks.Count > 1)
            {
                double space = (marks[1].PositionRatio - marks[0].PositionRatio) * width;
                every = space > 0 ? (int)Math.Ceiling(MinMarkSpace / space) : 1;
            }
            for (int i = 0; i < marks.Count; i += every)
            {
                double x = marks[i].PositionRatio * width;
                dc.DrawLine(pen, new Point(x, height), new Point(x, height - marks[i].Length));
            }

            if (!_isHeader)
            {
                return;
            }
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            for (double k = Math.Ceiling(start / _labelStep); k * _labelStep <= end; k++)
            {
                double tick = k * _labelStep;
                double x = (tick - start) / duration * width;
                dc.DrawLine(pen, new Point(x, height), new Point(x, height - LabelMarkLength));
                var text = new FormattedText(TimeSpanHelper.GetShortString(TimeSpan.FromSeconds(tick)), CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, typeface, FontSize, Foreground ?? Brushes.Black, pixelsPerDip);
                dc.DrawText(text, new Point(x + 2, Math.Max(0, height - LabelMarkLength - text.Height)));
            }
        }
    }
}
