/*
 * Plans tick marks for a visible time window. Plan chooses a fixed step in seconds from the
 * whole-second span of the window and aligns the first candidate to a multiple of that step. It
 * then emits one TickMark for each multiple inside [start, end], with its position given as a 0–1
 * fraction of the window. The static constructor builds a ladder of interval ranks, their lengths
 * in seconds and a table of ratios between them, which the rank helpers use to test whether one
 * interval is wide enough on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorriTro.TimeAxis
{
    /// <summary>
    /// 刻度记录
    /// </summary>
    internal class TickMark
    {
        /// <summary>
        /// 时刻
        /// </summary>
        public TimeSpan Tick;

        /// <summary>
        /// 刻度长度（同方向）
        /// </summary>
        public double Length;

        /// <summary>
        /// 空间位置，映射到宽度上就能得到y和width
        /// </summary>
        public double PositionRatio;
    }

    /// <summary>
    /// The ticks Plan found, in time order.
    /// </summary>
    internal class TickMarkPlanResult
    {
        public List<TickMark> ResultTicks;
    }

    /// <summary>
    /// 刻度标记
    /// </summary>
    internal class TickMarker
    {
        /// <summary>
        /// The list index is the rank used by every helper; _intervalSecondRank and
        /// _intervaHightRank are parallel to it.
        /// </summary>
        private static readonly IList<TimeSpan> _intervalRank;
        private static readonly IList<double> _intervalSecondRank;
        private static readonly IList<double> _intervaHightRank;
        /// <summary>
        /// Cell [i, j] holds how many rank-j intervals fit in one rank-i interval.
        /// </summary>
        private static int[,] _rankMulti2D;
        private static readonly TickMarkPlanResult _emptyResult;

        static TickMarker()
        {
            _intervalRank = new List<TimeSpan>
            {
                CommonData.MinInterval ,
                CommonData.DecimusSecond, CommonData.HalfSecond, CommonData.OneSecond,
                CommonData.QuarterMinute, CommonData.HalfMinute, CommonData.OneMinute,
                CommonData.QuarterHour, CommonData.HalfHour, CommonData.OneHour,
                CommonData.HalfDay, CommonData.OneDay,
            };

            _intervaHightRank = new List<double>()
            {
                5,
                9, 12, 15,
                9, 9, 9,
                9, 9, 9,
                9, 9
            };

            // 初始化
            _intervalSecondRank = new List<double>();

            foreach (var interval in _intervalRank)
            {
                _intervalSecondRank.Add(interval.TotalSeconds);
            }

            _emptyResult = new TickMarkPlanResult()
            {
                ResultTicks = new List<TickMark>()
            };

            _rankMulti2D = new int[_intervalSecondRank.Count, _intervalSecondRank.Count];
            for (var i = 0; i < _intervalSecondRank.Count; ++i)
            {
                for (var j = 0; j < _intervalSecondRank.Count; ++j)
                {
                    // Rounded to int with Math.Round's default banker's rounding, so a ratio of
                    // 0.5 becomes 0 and cells below the diagonal are 0 or 1. Example: intervals of
                    // 30 s and 0.5 s give 60.
                    _rankMulti2D[i, j] = (int)Math.Round(_intervalSecondRank[i] / _intervalSecondRank[j]);
                }
            }
        }

        public TickMarker()
        {

        }

        public TickMarkPlanResult Plan(TimeSpan startPoint, TimeSpan endPoint, double renderLength, double minSpace)
        {
            var start = startPoint.TotalSeconds;
            var end = endPoint.TotalSeconds;
            var duration = end - start;

            // Widening to whole seconds makes the span seen by GetStep a whole number of at least
            // 1 unless start and end are the same whole second, in which case GetStep throws.
            var startBound = Math.Floor(startPoint.TotalSeconds);
            var endBound = Math.Ceiling(endPoint.TotalSeconds);

            // Example: window 12.3–47.8 s gives bounds 12 and 48 and a span of 36, so the step is
            // 1. The alignment below leaves 12, and the ticks run from 13 to 47.
            var step = this.GetStep((int)startBound, (int)endBound);
            //!!!需要保证 工作在单位变化之前
            startBound -= startBound % step;
            // Only extends the loop bound; candidates past end are cut off by the break inside the
            // loop.
            endBound += 2 * step;

            #region main

            var retTicks = new List<TickMark>();

            // Each candidate is computed as i × step + bound rather than by repeated adding, so
            // rounding error does not build up.
            for (var i = 0; (i * step + startBound) <= endBound; i += 1)
            {
                var _value = i * step + startBound;

                if (_value < start) { continue; }
                if (_value > end) { break; }

                // Example: in the window 12.3–47.8 s, the tick at 30 s sits at (30 - 12.3) / 35.5
                // ≈ 0.499.
                var _posRatio = (_value - start) / (end - start);

                retTicks.Add(new TickMark
                {
                    Tick = TimeSpan.FromSeconds(_value),
                    PositionRatio = _posRatio,
                    Length = 7,
                });
            }

            #endregion

            return new TickMarkPlanResult
            {
                ResultTicks = retTicks,
            };
        }

        private double GetStep(int startBoundInt, int endBoundInt)
        {
            if (endBoundInt <= startBoundInt)
            {
                throw new Exception("TickMarker.GetStep: endBoundInt 需要大于 startBoundInt!");
            }

            var starSeconds = (double)startBoundInt;
            var deltaSeconds = (double)(endBoundInt - starSeconds);

            // The step is picked from the span by fixed thresholds: 36 s gives 1, 120 s gives
            // 1, and 1800 s gives 3.
            if (deltaSeconds >= 25 * 60)
            {
                return 3d;
            }
            if (deltaSeconds >= 5 * 60)
            {
                return 1d;
            }
            if (deltaSeconds >= 60)
            {
                return 1d;
            }
            if (deltaSeconds >= 30)
            {
                return 1d;
            }
            if (deltaSeconds >= 10)
            {
                return 0.25;
            }
            if (deltaSeconds >= 5)
            {
                return 0.1;
            }
            if (deltaSeconds >= 1)
            {
                return 0.025;
            }
            if (deltaSeconds >= 0.5)
            {
                return 0.002;
            }
            if (deltaSeconds >= 0.25)
            {
                return 0.0005;
            }
            return 0.0002;
        }

        /// <summary>
        /// 获取应使用的最大档的刻度
        /// </summary>
        private bool TryGetMaxRank(TimeSpan duration, out int rank)
        {
            var len = _intervalRank.Count;
            // Scans from the last rank down and returns the first interval strictly shorter than
            // the duration; it returns false with -1 when no interval is shorter.
            for (var i = len - 1; i >= 0; --i)
            {
                if (duration > _intervalRank[i])
                {
                    rank = i;
                    return true;
                }
            }
            rank = -1;
            return false;
        }

        /// <summary>
        /// 获取应使用的最小档的刻度
        /// </summary>
        private bool TryGetMinRank(TimeSpan duration, int maxRank, double renderLength, double minSpace, out int rank)
        {
            var len = _intervalRank.Count;
            // Finds the lowest rank whose single interval covers more than minSpace pixels; that
            // rank is output even when the result is false because it lies above maxRank.
            for (var i = 0; i < len; ++i)
            {
                if (this.IsRankRenderAvaliable(duration, i, renderLength, minSpace))
                {
                    rank = i;
                    return rank <= maxRank;
                }
            }
            rank = -1;
            return false;
        }

        private bool IsRankRenderAvaliable(TimeSpan duration, int rank, double renderLength, double minSpace)
        {
            if (rank < 0 || rank >= _intervalRank.Count)
            { return false; }
            var unit = _intervalSecondRank[rank];
            var total = duration.TotalSeconds;
            // Example: a 1 s unit over 60 s drawn across 600 px takes 10 px, so the rank is usable
            // when minSpace is below 10.
            return ((unit / total) * renderLength) > minSpace;
        }

        private int RankLevelMultiSize(int lowRank, int highRank)
        {
            // Row is the high rank and column the low rank, giving how many low intervals fit in
            // one high interval.
            return _rankMulti2D[highRank, lowRank];
        }
    }
}
