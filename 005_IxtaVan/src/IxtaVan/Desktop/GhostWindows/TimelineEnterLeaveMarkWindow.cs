/*
 * Shows a borderless, transparent, topmost overlay that outlines one canvas rectangle on screen,
 * rotated to match the shape. ShowRect converts the rectangle to physical coordinates, places the
 * window around its bounds with a small margin, builds a rotation transform and records whether
 * the cursor is inside. OnRender then draws the outline with that transform, and HideRect clears
 * it. One lazily created instance is shared and is shown when first requested.
 */
using IxtaVan.Core.Model;
using IxtaVan.Desktop.OneScreen;
using TorriTro.OneScreen;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;

namespace IxtaVan.Desktop.GhostWindows
{
    public partial class TimelineEnterLeaveMarkWindow : Window
    {
        public const int SWP_NOSIZE = 1;

        public const int SWP_NOMOVE = 2;

        public const int SWP_NOZORDER = 4;

        /// <summary>
        /// Keep position and size, so a call with these flags only changes z-order.
        /// </summary>
        public const int TOPMOST_FLAGS = SWP_NOMOVE | SWP_NOSIZE;

        private TransformGroup? _myTransform;

        private IntPtr _myTimelineEnterLeaveMarkWindowHWND;

        private IntPtr _pptHWND;

        private bool _mouseIsInRect;

        /// <summary>The outlined rectangle in window units, set by ShowRect and drawn by OnRender.</summary>
        private RectInfo _rectInfo;

        /// <summary>
        /// Showing the window in the factory lets Loaded run and store the handle that ShowRect
        /// passes to SetWindowPos.
        /// </summary>
        private static Lazy<TimelineEnterLeaveMarkWindow> _instance
            = new Lazy<TimelineEnterLeaveMarkWindow>(() => { var window = new TimelineEnterLeaveMarkWindow(); window.Show(); return window; });

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        [System.Security.SecurityCritical]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public TimelineEnterLeaveMarkWindow()
        {
            this.Loaded += ReleaseWindowMouseHandle;
            BorderBrush = Brushes.Red;
            Background = null;
            AllowsTransparency = true;
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            ClipToBounds = false;
        }

        private void ReleaseWindowMouseHandle(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper interop = new WindowInteropHelper(this);
            // Until Loaded fires this handle is zero, so ShowRect depends on the window having
            // loaded.
            _myTimelineEnterLeaveMarkWindowHWND = interop.Handle;
        }

        public void ShowRect(SessionMaskConnector sessionMask, RectInfo canvasRect, int pptHwnd)
        {
            canvasRect = sessionMask.TranslateToPhysicA(canvasRect);

            #region 画变换和窗口显示
            RectInfo rectangle = canvasRect.GetBounds();
            // Adds a 5-unit margin: bounds of 100x50 give a 105x55 window placed 2 units up and
            // left, since 5 / 2 is integer division.
            int reserveLength = 5;
            var dpi = sessionMask.SingleScreen.PrimaryDPI;
            var width = rectangle.Width + reserveLength;
            var height = rectangle.Height + reserveLength;
            var left = rectangle.Left - reserveLength / 2;
            var top = rectangle.Top - reserveLength / 2;

            // Moves the rectangle's centre to the origin and rotates it there; the next transform
            // shifts it to the window centre, so the rotated outline sits inside the enlarged
            // bounds.
            var preTranslate = new TranslateTransform(-canvasRect.Width / 2, -canvasRect.Height / 2);
            var rotate = new RotateTransform(canvasRect.Rotation);
            var translate = new TranslateTransform(width / 2, height / 2);

            _myTransform = new TransformGroup
            {
                Children = { preTranslate, rotate, translate }
            };
            _rectInfo = canvasRect;
            Win32.POINT mousePosition = default;
            Win32.GetCursorPos(ref mousePosition);

            Win32.RECTF thisRectF = new Win32.RECTF
            {
                Left = left * dpi,
                Top = top * dpi,
                Right = (left + width) * dpi,
                Bottom = (top + height) * dpi,
            };
            // Window bounds are scaled by the primary DPI before being compared with the cursor
            // position; the result is fixed until the next ShowRect.
            _mouseIsInRect = thisRectF.IsInRect((Win32.POINTF)mousePosition);

            // Places and sizes the window in DPI-scaled pixels without activating it; SWP_NOZORDER
            // makes the topmost argument ignored here.
            SetWindowPos(_myTimelineEnterLeaveMarkWindowHWND, new IntPtr(-1), (int)(left * dpi), (int)(top * dpi), (int)(width * dpi), (int)(height * dpi), SWP_NOZORDER | 0x0010 /* SWP_NOACTIVATE */);
            // TOPMOST_FLAGS keep position and size, so only the HWND_TOPMOST (-1) z-order takes
            // effect and the unscaled values are ignored.
            SetWindowPos(_myTimelineEnterLeaveMarkWindowHWND, new IntPtr(-1), (int)left, (int)top, (int)width, (int)height, TOPMOST_FLAGS);

            // Hands keyboard focus back to the window given as pptHwnd, so the overlay does not
            // keep it.
            SetFocus(new IntPtr(pptHwnd));
            this.InvalidateVisual();
            #endregion
        }

        public void HideRect()
        {
            _myTransform = null;
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_myTransform == null) return;

            drawingContext.PushTransform(_myTransform);
            SolidColorBrush? brush = null;
            // With the cursor outside the rectangle, a translucent white fill (alpha 100) is drawn
            // with the outline; with it inside, only the outline is drawn.
            if (!_mouseIsInRect) brush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 255));
            drawingContext.DrawRectangle(brush,
                pen: new System.Windows.Media.Pen(Brushes.Red, 1),
                rectangle: new Rect(new Size(_rectInfo.Width, _rectInfo.Height))
                );
            drawingContext.Pop();
        }

        public static TimelineEnterLeaveMarkWindow Instance { get => _instance.Value; }
    }
}
