/*
 * Measures how far the cursor has travelled along one axis since a drag began, and lets a drag run
 * past the edge of the screen by moving the cursor to the opposite edge and counting each wrap.
 * StartMouse records the anchor point and the bounds of the screen under it. Each UpdateMouse call
 * shifts the samples and tests whether the cursor entered an edge margin while moving outward. If
 * so, it moves the cursor and adjusts the wrap count, then recomputes the distance, which
 * GetDistance returns until the next update. StartMouse must come first, because the screen bounds
 * and the distance both depend on its start point.
 */
using System.Windows;

namespace TorriTro.TimeAxis
{
    /// <summary>
    /// 鼠标距离监视器
    /// </summary>
    internal class MouseWatcher
    {
        /// <summary>
        /// Set by StartMouse; it selects the axis used for the distance and the edges that are
        /// tested for wrapping.
        /// </summary>
        private MouseWatcherDragDirectionEnum _directionEnum;

        /// <summary>
        /// 屏幕区域
        /// </summary>
        private Rect _screenRect;

        /// <summary>
        /// 警戒区域宽度
        /// </summary>
        private const double BoundMargin = 30;
        /// <summary>
        /// 启动区域宽度
        /// </summary>
        private const double StartMargin = 30;

        /// <summary>
        /// Anchor for every distance and the spot ResetMouse returns the cursor to.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Previous sample; comparing it with the current one tells whether the cursor is still
        /// moving toward an edge.
        /// </summary>
        private Point _lastPoint;
        private Point _currentPoint;
        private double _distance;
        /// <summary>
        /// Net number of wraps: +1 for each jump from the right margin to the left, -1 for each
        /// jump the other way.
        /// </summary>
        private int _currentPassedScreenId;

        public double GetDistance()
        {
            return _distance;
        }

        /// <summary>
        /// WPF 不能监听 DisplaySettingsChanged，所以外部确定事件后来主动更新区域
        /// </summary>
        public void UpdateScreen()
        {
            // Uses the bounds of the screen that contains the start point, in screen pixels, so it
            // needs _startPoint to be set first; the coordinates are truncated to int for the
            // lookup.
            _screenRect = ConvertRect(System.Windows.Forms.Screen.GetBounds(new System.Drawing.Point((int)_startPoint.X, (int)_startPoint.Y)));
        }

        public void StartMouse(MouseWatcherDragDirectionEnum directionEnum, System.Drawing.Point point)
        {
            StartMouse(directionEnum, ConvertPoint(point));
            // Clears the distance after delegating, so GetDistance reads zero before the first
            // update.
            _distance = 0;
        }
        public void StartMouse(MouseWatcherDragDirectionEnum directionEnum, Point point)
        {
            _directionEnum = directionEnum;
            _startPoint = point;
            _lastPoint = point;
            _currentPoint = point;
            // Resets the wrap count so that each drag is measured from zero.
            _currentPassedScreenId = 0;
            _distance = 0;
            UpdateScreen();
        }

        public void UpdateMouse(System.Drawing.Point point)
        {
            UpdateMouse(ConvertPoint(point));
        }

        public void UpdateMouse(Point point)
        {
            // Shifts the sample before the edge test, so the test sees the direction of this
            // latest movement.
            _lastPoint = _currentPoint;
            _currentPoint = point;

            if (WantOutOfRange(_lastPoint, _currentPoint, out ScreenJumpToEnum target))
            {
                switch (_directionEnum)
                {
                    case MouseWatcherDragDirectionEnum.Horizontal:
                        switch (target)
                        {
                            case ScreenJumpToEnum.Start:
                                Win32.SetCursorPos((int)(_screenRect.Left + StartMargin), (int)point.Y);
                                // The stored point matches the new cursor position, so the
                                // distance below is measured from where the cursor now is.
                                _currentPoint = new Point((int)_screenRect.Left + StartMargin, (int)point.Y);
                                break;
                            case ScreenJumpToEnum.End:
                                Win32.SetCursorPos((int)(_screenRect.Right - BoundMargin), (int)point.Y);
                                _currentPoint = new Point((int)(_screenRect.Right - BoundMargin), (int)point.Y);
                                break;
                        }
                        break;
                    case MouseWatcherDragDirectionEnum.Vertical:
                        switch (target)
                        {
                            case ScreenJumpToEnum.Start:
                                Win32.SetCursorPos((int)point.X, (int)(_screenRect.Top + StartMargin));
                                _currentPoint = new Point((int)point.X, (int)_screenRect.Top);
                                break;
                            case ScreenJumpToEnum.End:
                                Win32.SetCursorPos((int)point.X, (int)(_screenRect.Bottom - BoundMargin));
                                _currentPoint = new Point((int)point.X, (int)_screenRect.Bottom - 30);
                                break;
                        }
                        break;
                }

                // Treats the jumped-to point as the previous sample, so the next movement is
                // judged from the new position and not from the far edge.
                _lastPoint = _currentPoint;

                switch (target)
                {
                    case ScreenJumpToEnum.Start:
                        _currentPassedScreenId++;
                        break;
                    case ScreenJumpToEnum.End:
                        _currentPassedScreenId--;
                        break;
                }
            }

            switch (_directionEnum)
            {
                case MouseWatcherDragDirectionEnum.Horizontal:
                    // Usable span per wrap is width minus both margins. Example: a 1920 px screen
                    // at left 0 with a start at x=1000. The cursor reaches x=1890 moving right, so
                    // it jumps to x=30 and the count becomes 1. Distance = 30 - 1000 + 1860 = 890,
                    // the same as 1890 - 1000 before the jump.
                    _distance = _currentPoint.X - _startPoint.X + _currentPassedScreenId * (_screenRect.Width - BoundMargin * 2);
                    break;
                case MouseWatcherDragDirectionEnum.Vertical:
                    _distance = _currentPoint.Y - _startPoint.Y + _currentPassedScreenId * (_screenRect.Height - BoundMargin * 2);
                    break;
            }
        }

        /// <summary>
        /// Makes the cursor visible again and puts it back at the drag's start point.
        /// </summary>
        public void ResetMouse()
        {
            Win32.ShowCursor(true);
            Win32.SetCursorPos((int)_startPoint.X, (int)_startPoint.Y);
        }

        /// <summary>
        /// Returns true only when the point lies inside an edge margin and moved further toward
        /// that edge since the last sample; resting in the margin or moving back out does not
        /// count. The target is the opposite edge. Only the horizontal case tests the edges.
        /// </summary>
        private bool WantOutOfRange(Point lastPoint, Point point, out ScreenJumpToEnum target)
        {
            target = ScreenJumpToEnum.Start;
            switch (_directionEnum)
            {
                case MouseWatcherDragDirectionEnum.Horizontal:
                    if (point.X <= _screenRect.Left + BoundMargin)
                    {
                        target = ScreenJumpToEnum.End;
                        return point.X - lastPoint.X < 0;
                    }
                    else if (point.X >= _screenRect.Right - BoundMargin)
                    {
                        target = ScreenJumpToEnum.Start;
                        return point.X - lastPoint.X > 0;
                    }
                    else
                    {
                        return false;
                    }
                case MouseWatcherDragDirectionEnum.Vertical:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Copies the integer coordinates unchanged, so values stay in screen pixels.
        /// </summary>
        private static Point ConvertPoint(System.Drawing.Point p)
        {
            return new Point(p.X, p.Y);
        }

        private static Rect ConvertRect(System.Drawing.Rectangle rect)
        {
            return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
