/*
 * Detects clicks from pointer positions and timestamps. Each call records a ClickQueueItem and
 * compares it with the previous one by distance and by elapsed milliseconds. UpdateDoubleClick
 * pairs two successive calls into a double click. UpdateSinglePressed and UpdateSingleReleased
 * must be called in that order to turn a press and release into a single click. Both paths share
 * one stored item, so mixing them overwrites each other's pending state.
 */
using System;
using System.Windows;

namespace TorriTro.TimeAxis
{
    public class ClickQueueItem
    {
        public DateTime DateTime;
        public Point Point;

        /// <summary>
        /// Fails on a null item, a distance above mouseDelta, or a time gap between them above intervalMs.
        /// Example: (0,0) and (0.6,0.8) are 1.0 apart, which passes a limit of 1.
        /// </summary>
        public static bool IsSimilar(ClickQueueItem obj1, ClickQueueItem obj2, double intervalMs, double mouseDelta)
        {
            // 考虑空
            if (obj1 == null)
                return false;
            if (obj2 == null)
                return false;

            // 考虑鼠标位置偏差
            var lenght = (obj1.Point - obj2.Point).Length;
            if (lenght > mouseDelta)
                return false;

            // 考虑时间间隔
            var intervalSec = Math.Abs((obj1.DateTime - obj2.DateTime).TotalMilliseconds);
            if (intervalSec > intervalMs)
                return false;

            return true;
        }
    }

    public class ClickQuene
    {
        public const double IntervalMillSecond = 500;
        public const double MouseDeltaLength = 1;
        public event EventHandler OnDoubleClick;
        public event EventHandler OnSingleClick;

        public bool IsDoubleClick;
        public bool IsSingleClick;


        private ClickQueueItem _lastQueueItem;
        public void UpdateDoubleClick(Point pt)
        {
            var currItem = new ClickQueueItem() { DateTime = DateTime.Now, Point = pt };
            var same = ClickQueueItem.IsSimilar(_lastQueueItem, currItem, IntervalMillSecond, MouseDeltaLength);

            IsDoubleClick = same;

            // After a match the stored item is cleared, so a third click starts a new pair instead
            // of pairing with the second.
            if (same)
            {
                this.OnDoubleClick?.Invoke(this, EventArgs.Empty);
                _lastQueueItem = null;
            }
            else
            {
                _lastQueueItem = currItem;
            }
        }

        public void UpdateSinglePressed(Point pt)
        {
            var currItem = new ClickQueueItem() { DateTime = DateTime.Now, Point = pt };
            _lastQueueItem = currItem;
        }

        public void UpdateSingleReleased(Point pt)
        {
            var currItem = new ClickQueueItem() { DateTime = DateTime.Now, Point = pt };
            var same = ClickQueueItem.IsSimilar(_lastQueueItem, currItem, IntervalMillSecond, MouseDeltaLength);

           

            if (same)
            {
                this.OnSingleClick?.Invoke(this, EventArgs.Empty);
                
            }
            // Cleared on every release, matched or not, so each release needs a new press.
            _lastQueueItem = null;
        }

        public void CancelAll()
        {
        }
    }
}
