/*
 * Maps WPF points to Windows Forms monitors by their pixel bounds, using the zero-based order of
 * Screen.AllScreens as the screen id throughout. GetScreenAtPoint scans that list, and
 * GetScreenByID and GetScreenRect turn an id back into a screen or a WPF Rect.
 */
using System;
using WinForms = System.Windows.Forms;

namespace IxtaVan.Desktop.Helper
{
    /// <summary>
    /// 用于处理屏幕相关事宜
    /// </summary>
    public class ScreenHelper
    {
        #region 判断屏幕

        /// <summary>
        /// The determines where is POINT are on the screen.
        /// </summary>
        /// <param name="point">The POINT.</param>
        /// <param name="screen">The winform screen.</param>
        /// <returns>
        ///   <c>true</c> if the specified POINT is on the screen; otherwise, <c>false</c>.
        /// </returns>
        private static bool DetermineScreenAtPoint(System.Windows.Point point, WinForms.Screen screen)
        {
        // Bounds are half-open: for a 1920-wide screen at X=0, a point at X=1919 is inside and
        // X=1920 belongs to the next screen to the right.
        var X = screen.Bounds.X;
        var Y = screen.Bounds.Y;
        var Width = screen.Bounds.Width;
        var Height = screen.Bounds.Height;

        return point.X >= X && point.Y >= Y && point.X < X + Width && point.Y < Y + Height;
        }

        /// <summary>
        /// Gets the screen id at a point.
        /// </summary>
        /// <param name="point">The Point.</param>
        /// <returns></returns>
        public static int GetScreenAtPoint(System.Windows.Point point)
        {
            var screens = GetScreens();
            // Returns the first matching index, so the order follows Screen.AllScreens; a point
            // outside every monitor gives -1.
            for (var index = 0; index < screens.Length; index++)
            {
                var winForm = screens[index];
                if (DetermineScreenAtPoint(point, winForm))
                {
                    return index;
                }
            }
            return -1;                            //If not found
        }

        #endregion

        #region 获取信息

        /// <summary>
        /// Gets the system screen by the zero-based screen index.
        /// </summary>
        /// <param name="id">Zero-based id of the monitor.</param>
        /// <returns>The system screen at the specified index.</returns>
        public static WinForms.Screen GetScreenByID(int id)
        {
            var screens = WinForms.Screen.AllScreens;
            // Logs before throwing so a bad id is recorded even when the caller catches the
            // exception.
            if (id < 0 || screens.Length <= id)
            {
                var msg = $"ScreenHelper.GetScreenByID: 数组总数{screens.Length}，下标越界{id}";
                IxtaVan.Core.Logger.Error(msg);
                throw new IndexOutOfRangeException(msg);
            }
            return screens[id];
        }

        /// <summary>
        /// Gets the system version of the screen.
        /// </summary>
        /// <returns>All system version of the screen.</returns>
        public static WinForms.Screen[] GetScreens()
        {
            return WinForms.Screen.AllScreens;
        }

        /// <summary>
        /// Gets the bounds of the screen sheet.
        /// </summary>
        /// <param name="id">Zero-based id of the monitor.</param>
        /// <returns>
        /// The bounds of the screen sheet
        /// </returns>
        public static System.Windows.Rect GetScreenRect(int id)
        {
            // Indexes the array directly, so an id out of range throws IndexOutOfRangeException
            // without the log entry that GetScreenByID writes.
            return ToRect(GetScreens()[id].Bounds);
        }

        private static System.Windows.Rect ToRect(System.Drawing.Rectangle rectangle)
        {
            // Copies the pixel values unchanged; no DPI scaling is applied to the Rect.
            return new System.Windows.Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        #endregion
    }
}
