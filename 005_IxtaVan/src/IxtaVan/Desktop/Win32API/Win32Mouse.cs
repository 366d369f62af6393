/*
 * The cursor position in screen pixels, as a WPF Point (what ScreenHelper.GetScreenAtPoint takes).
 */
using System.Windows;

namespace IxtaVan.Desktop.Win32API
{
    public static class Win32Mouse
    {
        public static Point GetMousePoint()
        {
            TorriTro.OneScreen.Win32.POINT p = default;
            TorriTro.OneScreen.Win32.GetCursorPos(ref p);
            return new Point(p.X, p.Y);
        }
    }
}
