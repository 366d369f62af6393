/*
 * Looks up monitors through Windows Forms' Screen.AllScreens and returns their bounds as WPF
 * Rects, either by array index or for the monitor under the cursor. Screen IDs throughout are
 * zero-based indices into that array, so an ID only means the same monitor while the display
 * layout stays unchanged. The canvas offset helpers build on the cursor-based rect and shift it by
 * a fixed six units.
 */
using IxtaVan.Core;
using IxtaVan.Desktop.Service;

using TorriTro.OneScreen;

using System;
using System.Windows;
using System.Windows.Forms;

using Forms = System.Windows.Forms;

namespace IxtaVan.Desktop.Helper
{
    public class ScreenHelper
    {
        /// <summary>
        /// 获取指定点所在的显示器ID
        /// </summary>
        public static int GetScreenAtPoint(Point point)
        {
            Screen[] allScreens = Screen.AllScreens;
            for (int id = 0; id < allScreens.Length; id++)
            {
                var screen = allScreens[id];
                if (IsPointInScreenRect(point, screen))
                {
                    return id;
                }
            }
            // No monitor contains the point, including when it lies in a gap between monitors or
            // on a right or bottom edge.
            return -1;

            // The left and top edges are inclusive and the right and bottom edges exclusive, so
            // (0,0) on a primary screen at the origin matches that screen.
            bool IsPointInScreenRect(Point point, Screen screen)
            {
                var rect = screen.Bounds;
                int left = rect.X;
                int top = rect.Y;
                int width = rect.Width;
                int height = rect.Height;

                return point.X >= left && point.Y >= top
                    && point.X < left + width && point.Y < top + height;
            }
        }

        /// <summary>
        /// 获取主显示器的ID
        /// </summary>
        public static int GetPrimaryScreenID()
        {
            WindowService.SendNotice("更新中", "Error");
            throw new NotImplementedException("未实现。");
        }
        /// <summary>
        /// 获取屏幕 (Screen)
        /// </summary>
        public static Screen GetScreenByID(int id)
        {
            var screenArray = Screen.AllScreens;
            // An invalid id is logged before the exception is thrown, so the failure is recorded
            // even if the caller catches it.
            if (id < 0 || id >= screenArray.Length)
            {
                string message = $"{nameof(ScreenHelper)}.{nameof(GetScreenByID)}: 数组总数{screenArray.Length}，下标越界{id}";
                Logger.Error(message);
                throw new IndexOutOfRangeException(message);
            }
            return screenArray[id];
        }

        public static Screen[] GetScreens()
        {
            return Screen.AllScreens;
        }

        /// <summary>
        /// 获取光标所在的显示器的矩形坐标 (Point)
        /// </summary>
        public static Rect GetScreenRect()
        {
            Win32.POINT point = new Win32.POINT();
            Win32.GetCursorPos(ref point);

            // Cursor coordinates are physical screen pixels, and GetBounds gives the bounds of the
            // monitor containing that point.
            var rec = Forms.Screen.GetBounds(new System.Drawing.Point() { X = point.X, Y = point.Y });
            return new Rect(rec.Left, rec.Top, rec.Width, rec.Height);
        }

        /// <summary>
        /// 根据ID/Index，在Screens存储的Array中获得屏幕矩形
        /// </summary>
        public static Rect GetScreenRect(int id)
        {
            // An out-of-range id throws IndexOutOfRangeException from the array access itself,
            // without the logging GetScreenByID does.
            var screen = GetScreens();
            return ConvertRect(screen[id].Bounds);
        }

        /// <summary>
        /// 获取受程序正窗口影响的画布的横坐标（矫正后）
        /// </summary>
        public static float GetSecondrayCanvasPrimaryWindowLeft()
        {
            // This is the left edge of the cursor's monitor minus 6, so a monitor starting at X =
            // 1920 yields 1914.
            return (float)GetScreenRect().Left - 6;
        }

        /// <summary>
        /// 获取受程序正窗口影响的画布的纵坐标（矫正后）
        /// </summary>
        public static float GetSecondrayCanvasPrimaryWindowTop()
        {
            return (float)GetScreenRect().Top - 6;
        }

        private static Rect ConvertRect(System.Drawing.Rectangle rectangle)
        {
            return new Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
    }
}
