/*
 * Places the screens to scale inside a panel. MonitorDisplay supplies attached Left, Top, Width
 * and Height values for each screen. MonitorDisplayPanel reads these values from the first visual
 * child of each of its children. It scales each width and height by the ratio of that element's
 * DPI to MonitorLocator.GetCachedDpi(), then finds the bounding box of all screens. It zooms the
 * box uniformly to fit the panel and centres it there. Changing DPI on the panel itself triggers a
 * new arrange.
 */
using MonitorLayout;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxtaVan.Desktop.UI
{
    /// <summary>
    /// All four values default to 0. The panel reads them from a child's first visual child, not
    /// from the child it arranges.
    /// </summary>
    public static class MonitorDisplay
    {
        // Using a DependencyProperty as the backing store for Width.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.RegisterAttached("Width", typeof(double), typeof(MonitorDisplay), new PropertyMetadata(0d));

        public static double GetWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(WidthProperty);
        }

        public static void SetWidth(DependencyObject obj, double value)
        {
            obj.SetValue(WidthProperty, value);
        }

        // Using a DependencyProperty as the backing store for Height.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.RegisterAttached("Height", typeof(double), typeof(MonitorDisplay), new PropertyMetadata(0d));

        public static double GetHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(HeightProperty);
        }

        public static void SetHeight(DependencyObject obj, double value)
        {
            obj.SetValue(HeightProperty, value);
        }

        // Using a DependencyProperty as the backing store for Left.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.RegisterAttached("Left", typeof(double), typeof(MonitorDisplay), new PropertyMetadata(0d));

        public static double GetLeft(DependencyObject obj)
        {
            return (double)obj.GetValue(LeftProperty);
        }

        public static void SetLeft(DependencyObject obj, double value)
        {
            obj.SetValue(LeftProperty, value);
        }

        // Using a DependencyProperty as the backing store for Top.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TopProperty =
            DependencyProperty.RegisterAttached("Top", typeof(double), typeof(MonitorDisplay), new PropertyMetadata(0d));

        public static double GetTop(DependencyObject obj)
        {
            return (double)obj.GetValue(TopProperty);
        }

        public static void SetTop(DependencyObject obj, double value)
        {
            obj.SetValue(TopProperty, value);
        }
    }

    public class MonitorDisplayPanel : Panel
    {
        // Using a DependencyProperty as the backing store for DPI.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DPIProperty =
            DependencyProperty.RegisterAttached("DPI", typeof(double), typeof(MonitorDisplayPanel), new PropertyMetadata(1d, static (c, d) =>
            {
                // Only a change on the panel itself rearranges; setting DPI on a screen item is
                // read at the next arrange but does not trigger one.
                if (c is not MonitorDisplayPanel panel) return;
                panel.InvalidateArrange();
            }));


        /// <summary>
        /// The panel calls this on each screen item, whose default of 1 applies when nothing is
        /// set.
        /// </summary>
        public static double GetDPI(DependencyObject obj)
        {
            return (double)obj.GetValue(DPIProperty);
        }

        public static void SetDPI(DependencyObject obj, double value)
        {
            obj.SetValue(DPIProperty, value);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Children are measured with the whole available size; the panel's own desired size
            // comes from the base implementation, not from the children.
            foreach (var item in Children)
            {
                if (item is FrameworkElement fe)
                {
                    fe.Measure(availableSize);
                }
            }
            return base.MeasureOverride(availableSize);
        }
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Bounds start at 0, so the origin is always inside the box. For example, a single
            // screen at Left 100 with width 200 gives minX 0 and maxX 300.
            double minX = 0;
            double maxX = 0;

            double minY = 0;
            double maxY = 0;
            for (int i = 0; i < this.Children.Count; i++)
            {
                var item = this.Children[i];
                // The attached values live on the child's first visual child, while Arrange below
                // is applied to the child itself; children whose first visual child is not a
                // FrameworkElement are skipped.
                if (VisualTreeHelper.GetChildrenCount(item) == 0 || VisualTreeHelper.GetChild(item, 0) is not FrameworkElement screenItem) continue;
                {
                    double x = MonitorDisplay.GetLeft(screenItem);
                    double y = MonitorDisplay.GetTop(screenItem);
                    // Only width and height are scaled by the DPI ratio, and Left and Top are used
                    // as they stand; a ratio of 1.5 turns a width of 1920 into 2880.
                    double dpi = GetDPI(screenItem) / MonitorLocator.GetCachedDpi();
                    double width = MonitorDisplay.GetWidth(screenItem) * dpi;
                    double height = MonitorDisplay.GetHeight(screenItem) * dpi;

                    minX = Math.Min(minX, x);
                    maxX = Math.Max(maxX, x + width);

                    minY = Math.Min(minY, y);
                    maxY = Math.Max(maxY, y + height);

                }
            }

            double totalWidth = maxX - minX;
            double totalHeight = maxY - minY;
            double zoom = 1;
            // Zoom stays 1 when either extent is zero, as with no screens. Otherwise the smaller
            // ratio keeps the aspect ratio and fits both ways: 3840x1080 in a 960x540 panel gives
            // min(0.5, 0.25) = 0.25.
            if (totalWidth != 0 && totalHeight != 0)
            {
                zoom = Math.Min(finalSize.Height / totalHeight, finalSize.Width / totalWidth);
            }

            // The centre of the bounding box is mapped onto the centre of the panel.
            var zoomMidX = (minX + maxX) / 2;
            var zoomMidY = (minY + maxY) / 2;

            var panelMidX = finalSize.Width / 2;
            var panelMidY = finalSize.Height / 2;


            for (int i = 0; i < this.Children.Count; i++)
            {
                var item = this.Children[i];
                if (VisualTreeHelper.GetChildrenCount(item) == 0 || VisualTreeHelper.GetChild(item, 0) is not FrameworkElement screenItem) continue;
                {


                    double x = MonitorDisplay.GetLeft(screenItem);
                    double y = MonitorDisplay.GetTop(screenItem);
                    double dpi = GetDPI(screenItem) / MonitorLocator.GetCachedDpi();
                    double width = MonitorDisplay.GetWidth(screenItem) * dpi;
                    double height = MonitorDisplay.GetHeight(screenItem) * dpi;

                    // Continuing the example, the box centre is (1920, 540) and the panel centre
                    // is (480, 270), so a screen at (0, 0) lands at ((0-1920)*0.25+480,
                    // (0-540)*0.25+270) = (0, 135).
                    var point = new Point((x - zoomMidX) * zoom + panelMidX, (y - zoomMidY) * zoom + panelMidY);

                    var itemSize = new Size(width * zoom, height * zoom);
                    item.Arrange(new Rect(point, itemSize));

                }

            }

            // Always claims the whole final size, whatever the screens cover.
            return finalSize;
        }

    }
}
