/*
 * Measures how far the mouse has been dragged along one axis and lets the drag go on past a screen
 * edge by warping the cursor to the opposite side. StartMouse must come first: it records the
 * start point and the bounds of the screen containing it. Each UpdateMouse call then stores the
 * new position, wraps it if needed and recomputes the total, which GetDistance returns. A signed
 * wrap counter adds one usable screen width per warp, so the total keeps growing across wraps.
 * ResetMouse returns the cursor to the start point.
 */
using IxtaVan.Theme.Utils;
using Win32 = TorriTro.TimeAxis.Win32;
using System.Windows;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace IxtaVan.Theme.Controls.SpinControl
{
    internal class MouseWatcher
    {
        //超出多少界线时进行强制鼠标移位
        const double BoundMargin = 30;
        //可出现范围与起始点的距离
        const double StartMargin = 30;

        /// <summary>
        /// Set by StartMouse; selects which coordinate is tested for wrapping and measured for
        /// distance.
        /// </summary>
        private MouseWatcherDragDirectionEnum _directionEnum;

        public double GetDistance()
        {
            return _distance;
        }

        /// <summary>
        /// Bounds of the monitor containing the start point, taken from Screen.GetBounds in screen
        /// pixels. Wrapping stays within this monitor.
        /// </summary>
        private Rect _screenRect;

        public void UpdateScreen()
        {
            // Casting to int truncates fractional start coordinates before the display is looked
            // up.
            _screenRect = ConvertRect(Screen.GetBounds(new Point((int)_startPoint.X, (int)_startPoint.Y)));
        }


        private System.Windows.Point _startPoint;

        private System.Windows.Point _lastPoint;

        private System.Windows.Point _currentPoint;
        /// <summary>
        /// 总位移
        /// </summary>
        private double _distance;
        /// <summary>
        /// 每次跳出屏幕，次数加1进入，次数减一
        /// </summary>
        private int _currentPassedScreenId;
        /// <summary>
        /// 开始监视鼠标
        /// </summary>
        /// <param name="point"></param>
        public void StartMouse(MouseWatcherDragDirectionEnum directionEnum, Point point)
        {
            StartMouse(directionEnum, ConvertPoint(point));
            _distance = 0;
        }
        public void StartMouse(MouseWatcherDragDirectionEnum directionEnum, System.Windows.Point point)
        {
            _directionEnum = directionEnum;

            _startPoint = point;
            _lastPoint = point;
            _currentPoint = point;

            _currentPassedScreenId = 0;
            _distance = 0;

            // This must come after _startPoint is set, because UpdateScreen reads it.
            UpdateScreen();
        }

        public void UpdateMouse(Point point)
        {
            UpdateMouse(ConvertPoint(point));
        }
        /// <summary>
        /// 更新鼠标位置
        /// </summary>
        /// <param name="point"></param>
        public void UpdateMouse(System.Windows.Point point)
        {
            //记录之前的点
            _lastPoint = _currentPoint;

            ScreenJumpToEnum dir;
            //设置当前的点为原始值
            _currentPoint = point;

            //出现了越界，如果方向相同，意味着跳出，则屏幕跳转
            if (WantOutOfRange(_lastPoint, _currentPoint, out dir))
            {
                // A wrap moves the real cursor and records the landing point, StartMargin inside
                // the opposite edge, as _currentPoint. In the horizontal case, the landing points
                // Left+30 and Right-30 are exactly Width-60 apart, which is the amount the counter
                // adds or removes below.
                switch (_directionEnum)
                {
                    case MouseWatcherDragDirectionEnum.Horizontal:
                        switch (dir)
                        {
                            case ScreenJumpToEnum.Start:
                                Win32.SetCursorPos((int)(_screenRect.Left + StartMargin), (int)point.Y);
                                _currentPoint = new System.Windows.Point((int)_screenRect.Left + StartMargin, (int)point.Y);
                                break;
                            case ScreenJumpToEnum.End:
                                Win32.SetCursorPos((int)(_screenRect.Right - StartMargin), (int)point.Y);
                                _currentPoint = new System.Windows.Point((int)(_screenRect.Right - StartMargin), (int)point.Y);
                                break;
                            default:
                                break;
                        }
                        break;
                    case MouseWatcherDragDirectionEnum.Vertical:
                        switch (dir)
                        {
                            case ScreenJumpToEnum.Start:
                                Win32.SetCursorPos((int)point.X, (int)(_screenRect.Top + StartMargin));
                                _currentPoint = new System.Windows.Point((int)point.X, (int)_screenRect.Top);
                                break;
                            case ScreenJumpToEnum.End:
                                Win32.SetCursorPos((int)point.X, (int)(_screenRect.Bottom - StartMargin));
                                _currentPoint = new System.Windows.Point((int)point.X, (int)_screenRect.Bottom - StartMargin);
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }

                //重设当前点到边界点
                _lastPoint = _currentPoint;

                // Start (a jump from the right edge to the left) adds one screen; End (a jump from
                // the left edge to the right) removes one.
                switch (dir)
                {
                    case ScreenJumpToEnum.Start:
                        _currentPassedScreenId += 1;
                        break;
                    case ScreenJumpToEnum.End:
                        _currentPassedScreenId -= 1;
                        break;
                    default:
                        break;
                }
            }

            switch (_directionEnum)
            {
                case MouseWatcherDragDirectionEnum.Horizontal:
                    // Example on a screen spanning 0..1920, starting at X 1000: dragging right to
                    // 1895 passes 1890, warps to 30 and sets the counter to 1, giving (30 − 1000)
                    // + 1860 = 890, which equals 1890 − 1000. Dragging left to 25 instead warps to
                    // 1890 with the counter at −1, giving 890 − 1860 = −970.
                    _distance = (_currentPoint.X - _startPoint.X) + (_currentPassedScreenId * (_screenRect.Width - 2 * StartMargin));
                    break;
                case MouseWatcherDragDirectionEnum.Vertical:
                    _distance = (_currentPoint.Y - _startPoint.Y) + (_currentPassedScreenId * (_screenRect.Height - 2 * StartMargin));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 重设鼠标与位置
        /// </summary>
        public void ResetMouse()
        {
            // Makes the cursor visible and puts it back where the drag began.
            Win32.ShowCursor(true);
            Win32.SetCursorPos((int)_startPoint.X, (int)_startPoint.Y);
        }

        /// <summary>
        /// 判断是否将要超出范围，并给出跳转目标
        /// </summary>
        /// <param name="lastPoint"></param>
        /// <param name="point"></param>
        private bool WantOutOfRange(System.Windows.Point lastPoint, System.Windows.Point point, out ScreenJumpToEnum target)
        {
            // A wrap is reported only when the point is within BoundMargin of an edge and the last
            // move was toward that edge, so a cursor resting on the edge or moving away from it
            // does not warp again. The target names the side to jump to: End near the left edge,
            // Start near the right edge.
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
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Coordinates are copied one to one with no DPI scaling, so points must already be in the
        /// same screen pixels as the Screen bounds.
        /// </summary>
        private static System.Windows.Point ConvertPoint(System.Drawing.Point p)
        {
            return new System.Windows.Point(p.X, p.Y);
        }

        private static Rect ConvertRect(Rectangle rect)
        {
            return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
