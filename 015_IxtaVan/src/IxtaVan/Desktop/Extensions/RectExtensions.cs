/*
 * Turns a WPF Rect into the Win32 RECTF that TorriTro.OneScreen compares with the screens.
 */
using TorriTro.OneScreen;

namespace IxtaVan.Desktop.Extensions
{
    public static class RectExtensions
    {
        public static Win32.RECTF ToRECT(this System.Windows.Rect rect)
        {
            return new Win32.RECTF
            {
                Left = (float)rect.Left,
                Top = (float)rect.Top,
                Right = (float)rect.Right,
                Bottom = (float)rect.Bottom,
            };
        }
    }
}
