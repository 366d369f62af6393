/*
 * Exposes an attached, animatable vertical offset that scrolls a ScrollViewer when it changes,
 * since ScrollViewer's own VerticalOffset is read-only and can't be animated.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaVan.Theme.Controls
{
    /// <summary>
    /// 根据DependencyProperty的改变去移动ScrollViewer位置
    /// </summary>
    public static class ScrollViewerBehavior
    {
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.RegisterAttached(
            "VerticalOffset",
            typeof(double),
            typeof(ScrollViewerBehavior),
            new UIPropertyMetadata(0.0, OnVerticalOffsetChanged));

        public static void SetVerticalOffset(FrameworkElement target, double value)
        {
            target.SetValue(VerticalOffsetProperty, value);
        }

        public static double GetVerticalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(VerticalOffsetProperty);
        }

        /// <summary>
        /// Only a ScrollViewer is scrolled; on other elements the value is stored and nothing
        /// moves. The default of 0 raises no change, so nothing happens until a value is set.
        /// </summary>
        private static void OnVerticalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;
            scrollViewer?.ScrollToVerticalOffset((double)e.NewValue);
        }
    }
}
