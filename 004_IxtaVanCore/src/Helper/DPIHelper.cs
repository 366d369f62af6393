/*
 * Converts WPF logical units to device pixels using the device transform of a visual's
 * presentation source. It also reads the primary scale factor the same way. Built in Core:
 * IxtaVan.Desktop and GarroRio both use it.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace IxtaVan.Desktop.Helper
{
    /// <summary>
    /// DPI计算帮助器
    /// </summary>
    public static class DPIHelper
    {
        /// <summary>
        /// GetDevicePosition
        /// </summary>
        /// <param name="visual">参照视图</param>
        /// <param name="unitX">X坐标 逻辑像素</param>
        /// <param name="unitY">Y坐标 逻辑像素</param>
        /// <param name="pixelX">X坐标 物理像素</param>
        /// <param name="pixelY">Y坐标 物理像素</param>
        public static void TransformToPixels(System.Windows.Media.Visual visual, double unitX, double unitY, out int pixelX, out int pixelY)
        {
            Matrix matrix;

            var source = PresentationSource.FromVisual(visual);

            if (source is not null)
            {
                // TransformToDevice holds the scale from logical units to pixels, e.g. M11 is 1.5
                // at 144 DPI.
                matrix = source.CompositionTarget.TransformToDevice;
            }
            else
            {
                // A visual not connected to a window has no source. A temporary HwndSource is
                // created to read the default transform and is disposed on return.
                using var s = new HwndSource(new System.Windows.Interop.HwndSourceParameters());

                matrix = s.CompositionTarget.TransformToDevice;
            }

            // The cast truncates toward zero, e.g. 101 units at scale 1.25 gives 126.25 and then
            // 126.
            pixelX = (int)(matrix.M11 * unitX);
            pixelY = (int)(matrix.M22 * unitY);
        }

        /// <summary>
        /// Marked as an error, so any call is a build error. ReadPrimaryDPI keeps the same body for
        /// internal use.
        /// </summary>
        [Obsolete("获取屏幕适配DPI的方法已经过时，请使用MonitorInfo。", true)]
        public static double GetPrimaryDPI()
        {
            using var g = new HwndSource(new System.Windows.Interop.HwndSourceParameters());
            return g.CompositionTarget.TransformToDevice.M11;
        }

        /// <inheritdoc cref="GetPrimaryDPI"/>
        public static double ReadPrimaryDPI()
        {
            using var g = new HwndSource(new System.Windows.Interop.HwndSourceParameters());
            // Returns the scale factor, which is 1.0 at 96 DPI, not a dots-per-inch value.
            return g.CompositionTarget.TransformToDevice.M11;
        }

        /// <summary>
        /// The primary screen's scale factor (1.0 at 96 DPI), as the monitor records keep it.
        /// </summary>
        public static double GetScalingFactor() => ReadPrimaryDPI();

        /// <inheritdoc cref="GetScalingFactor"/>
        public static double GetDPI() => ReadPrimaryDPI();
    }
}
