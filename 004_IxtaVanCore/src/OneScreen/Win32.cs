/*
 * TorriTro.OneScreen (the maker's multi-monitor library, held nowhere in the first commit; written
 * from its callers in 005 and 015): Win32 points and rectangles in device pixels, their float
 * forms, and the cursor position.
 */
using System.Runtime.InteropServices;

namespace TorriTro.OneScreen
{
    public static class Win32
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        public struct POINTF
        {
            public float X;
            public float Y;

            public POINTF(float x, float y)
            {
                X = x;
                Y = y;
            }

            public static explicit operator POINTF(POINT p) => new POINTF(p.X, p.Y);

            public override string ToString() => $"{X}, {Y}";
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        public struct RECTF
        {
            public float Left;
            public float Top;
            public float Right;
            public float Bottom;

            public float Width => Right - Left;

            public float Height => Bottom - Top;

            public bool IsInRect(POINTF p) => p.X >= Left && p.X <= Right && p.Y >= Top && p.Y <= Bottom;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref POINT lpPoint);
    }
}
