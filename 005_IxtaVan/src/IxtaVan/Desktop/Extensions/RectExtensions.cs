/*
 * Conversions from WPF's Rect to TorriTro.OneScreen's RECTF and Core's RectInfo, and back.
 */
using System.Windows;
using IxtaVan.Core.Model;
using TorriTro.OneScreen;

namespace IxtaVan.Desktop.Extensions
{
    public static class RectExtensions
    {
        public static Win32.RECTF ToRECT(this Rect rect) => new Win32.RECTF
        {
            Left = (float)rect.Left,
            Top = (float)rect.Top,
            Right = (float)rect.Right,
            Bottom = (float)rect.Bottom,
        };

        public static RectInfo ToRectInfo(this Rect rect) => new RectInfo
        {
            Left = (float)rect.Left,
            Top = (float)rect.Top,
            Width = (float)rect.Width,
            Height = (float)rect.Height,
        };

        public static Rect ToRect(this Win32.RECTF rect) => new Rect(rect.Left, rect.Top, rect.Width, rect.Height);
    }
}
