/*
 * Replaces the instant wheel scroll with an eased animation. Each wheel step computes a clamped
 * target offset and animates ScrollViewerBehavior's attached offset toward it, and that property's
 * change callback does the actual scrolling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace IxtaVan.Theme.Controls
{
    /// <summary>
    /// 有鼠标滚动动画的ScrollViewer
    /// </summary>
    public class SmoothScrollViewer : ScrollViewer
    {
        /// <summary>
        /// The last wheel target while its animation runs, so quick notches add up from where the
        /// previous one was heading; otherwise the current offset is taken.
        /// </summary>
        private double LastLocation = 0;

        private bool isAnimating = false;

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (!isAnimating)
            {
                LastLocation = this.VerticalOffset;
            }
            double delta = e.Delta;
            // Example: a target of 0 and one notch down with Delta -120 gives 120, which is then
            // clamped to the range 0 through ScrollableHeight.
            double newpoint = LastLocation - delta * 1.0;
            // Jumps to the previous target first, so an unfinished animation ends there before the
            // next one starts.
            this.ScrollToVerticalOffset(LastLocation);

            if (newpoint < 0)
            {
                newpoint = 0;
            }
            if (newpoint > this.ScrollableHeight)
            {
                newpoint = this.ScrollableHeight;
            }
            AnimateScroll(newpoint);
            LastLocation = newpoint;
            e.Handled = true;
        }

        /// <summary>
        /// 让VerticalOffsetProperty有个动画过渡过去
        /// </summary>
        /// <param name="ToValue"></param>
        private void AnimateScroll(double ToValue)
        {
            // Clearing the running animation first lets the new one start from the offset reached
            // so far; it then eases out over 500 ms.
            this.BeginAnimation(ScrollViewerBehavior.VerticalOffsetProperty, null); //停止当前的滚动动画
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }; //设置过渡样式（平滑）
            doubleAnimation.From = this.VerticalOffset; //开始于
            doubleAnimation.To = ToValue;
            doubleAnimation.Duration = TimeSpan.FromMilliseconds(500);
            doubleAnimation.Completed += (s, args) => isAnimating = false;
            isAnimating = true;
            this.BeginAnimation(ScrollViewerBehavior.VerticalOffsetProperty, doubleAnimation, HandoffBehavior.Compose);
        }
    }
}
