/*
 * The user32 cursor calls that the spin controls use to read, move, hide and show the mouse
 * cursor while a value is dragged.
 */
using System.Runtime.InteropServices;

namespace TorriTro.TimeAxis
{
    public static class Win32
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT point);

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        public static extern int ShowCursor(bool show);
    }
}
