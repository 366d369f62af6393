/*
 * Lays out the timeline as it scrolls and maps times to pixels for it. The parent pairs are
 * flattened into one row list, with the children of expanded groups placed after their group. Rows
 * outside the viewport are collapsed. Each visible row's info panel and track are arranged with
 * clip rectangles, so a row that is partly scrolled off shows only its visible band. The tick area
 * is the control width minus the info area and the vertical scrollbar. Snapping works in two
 * steps: UpdateAbsorbPoints fills the shared _tempAbsorbPoints array, and the closest-tick lookups
 * read it, so the array must be built before a lookup. A white border, an image and a muted media
 * element form the background, which ArrangeBackgroundImage scales and crops to cover the panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfAnimatedGif;

namespace TorriTro.TimeAxis
{
    public partial class XInteractivePanel : Panel
    {
        /// <summary>
        /// Picks a layout strategy for the flattened rows. With no viewport height, or a scroll
        /// offset past all content, every row is collapsed. Otherwise the rows are handed to
        /// ArrangeNodeWithClip_HeightLarge0 with the same metrics.
        /// </summary>
        private void ArrangeNodeWithClip(ref XSequence sequence, ref XNodePair[] desendants, Size finalSize, double totalHeight, double viewportHeight, double tickAreaHeight,
        double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth, double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {
            // A zero or negative viewport cannot show any part of a row.
            if (viewportHeight <= 0)
            {
                ArrangeNodeWithClip_HeightLess0(desendants);
                return;
            }
            // An offset at or beyond the total content height means every row lies above the
            // visible area.
            if (scrollerVerticalOffset >= totalHeight)
            {
                ArrangeNodeWithClip_OverView(desendants);
                return;
            }
            ArrangeNodeWithClip_HeightLarge0(desendants, finalSize, viewportHeight, tickAreaHeight,
                scrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth, nodeMargin, nodeHeight, rangeData);
        }

        /// <summary>
        /// Collapses the track and info control of every row, so none of them is drawn or takes
        /// part in layout.
        /// </summary>
        private void ArrangeNodeWithClip_OverView(XNodePair[] desendants)
        {
            foreach (XNodePair childNodeInfo in desendants)
            {
                childNodeInfo.Track.Visibility = Visibility.Collapsed;
                childNodeInfo.Control.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Collapses every row in the same way as the over-scrolled case, for a viewport with no
        /// height.
        /// </summary>
        private void ArrangeNodeWithClip_HeightLess0(XNodePair[] desendants)
        {
            foreach (XNodePair childNodeInfo in desendants)
            {
                childNodeInfo.Track.Visibility = Visibility.Collapsed;
                childNodeInfo.Control.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Rows sit at a fixed stride of nodeMargin + nodeHeight, so the scroll offset alone gives
        /// the first and last visible indices. The first row is clipped at its top, the rows
        /// between are clipped only horizontally, and the last row is clipped at its bottom.
        /// firstIndex is used directly as an array index, so it must fall inside desendants.
        /// </summary>
        private void ArrangeNodeWithClip_HeightLarge0(XNodePair[] desendants, Size finalSize, double viewportHeight, double tickAreaHeight,
            double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth, double nodeMargin, double nodeHeight,
            TimeRangeData rangeData)
        {
            int firstIndex = GetScrollerFirstIndex(scrollerVerticalOffset, nodeMargin, nodeHeight);
            int lastIndex = GetScrollerLastIndex(scrollerVerticalOffset, viewportHeight, nodeMargin, nodeHeight);
            int desendantsCount = desendants.Length;
            XNodePair firstChild = desendants[firstIndex];

            // When one row spans the whole viewport, everything is collapsed first. ClipBothBound
            // then makes that single row visible again and clips it at both ends.
            if (firstIndex == lastIndex)
            {
                // 只有一个节点是可见的
                for (var i = 0; i < desendantsCount; i++)
                {
                    desendants[i].Control.Visibility = Visibility.Collapsed;
                    desendants[i].Track.Visibility = Visibility.Collapsed;
                }
                // 只有一个节点是可见的, 两头都要裁切，因为可见的只是中间一段
                ArrangeNodeEffectWithClip_ClipBothBound(firstIndex, ref firstChild, finalSize, viewportHeight, tickAreaHeight,
                    scrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth, nodeMargin, nodeHeight, rangeData);
                return;
            }

            // 排列无需显示的顶部外部节点
            for (var i = 0; i < firstIndex; i++)
            {
                desendants[i].Control.Visibility = Visibility.Collapsed;
                desendants[i].Track.Visibility = Visibility.Collapsed;
            }

            // 处理第一个节点
            firstChild.Control.Visibility = Visibility.Visible;
            firstChild.Track.Visibility = Visibility.Visible;

            // ClipTopBound can still collapse this row again when the offset falls in the margin
            // below it, leaving no visible height.
            ArrangeNodeEffectWithClip_ClipTopBound(firstIndex, ref firstChild, finalSize, tickAreaHeight,
                scrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth, nodeMargin, nodeHeight, rangeData);

            // 处理正常节点
            for (var i = firstIndex + 1; i < lastIndex && i < desendantsCount; i++)
            {
                // Rows between the first and last are fully inside the viewport vertically. The i
                // < desendantsCount guard stops the loop at the array end when lastIndex runs past
                // it.
                XNodePair child = desendants[i];
                child.Control.Visibility = Visibility.Visible;
                child.Track.Visibility = Visibility.Visible;

                ArrangeNodeEffectWithClip_OnlyClipTrack(i, ref child, finalSize, tickAreaHeight,
                    scrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth,
                    nodeMargin, nodeHeight, rangeData);
            }

            // lastIndex is past the end when the viewport reaches beyond the last row. The rows
            // after firstIndex have then all been handled by the loop, and there is no bottom row
            // to clip.
            if (lastIndex >= desendants.Length) { return; }
            if (firstIndex == lastIndex) { return; }

            XNodePair child1 = desendants[lastIndex];
            child1.Control.Visibility = Visibility.Visible;
            child1.Track.Visibility = Visibility.Visible;
            // The bottom row is clipped to the part above the viewport's lower edge.
            ArrangeNodeEffectWithClip_ClipBottomBound(lastIndex, ref child1, finalSize, viewportHeight, tickAreaHeight,
                scrollerVerticalOffset, scrollerVerticalWidth, scrollerHorizontalHeight, informationAreaWidth, nodeMargin, nodeHeight, rangeData);

            // 处理无需显示的下方外部节点
            for (var i = lastIndex + 1; i < desendantsCount; i++)
            {
                // Rows below the viewport are collapsed, so any row shown by an earlier pass is
                // hidden again.
                desendants[i].Control.Visibility = Visibility.Collapsed;
                desendants[i].Track.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Arranges a row that is fully visible vertically. Its Y position comes from its index in
        /// the uniform stride, shifted up by the scroll offset and down below the tick header. Its
        /// X position and width come from its time range mapped onto the tick area. Only the track
        /// may need a horizontal clip, when its time range sticks out of the view range.
        /// </summary>
        private void ArrangeNodeEffectWithClip_OnlyClipTrack(int index, ref XNodePair pair, Size finalSize, double tickAreaHeight,
            double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth,
            double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {
            // HACK: 使用ActualWidth会导致数值越来越小
            double tickAreaWidth = GetTickAreaWidth(finalSize.Width, informationAreaWidth, scrollerVerticalWidth);
            XNode child = pair.Node;
            // For example, with margin 6, height 30, index 3, offset 50 and tickAreaHeight 40: 36
            // * 3 - 50 + 40 = 98.
            double currentY = (nodeMargin + nodeHeight) * index - scrollerVerticalOffset + tickAreaHeight;
            double currentX = 0;
            XEffectControl panel = pair.Control;
            XEffectTrack track = pair.Track;

            TimeRangeData innerRangeData = child.GetTimeRangeData();
            // GetTickPos is negative for a range that starts before the view, so the track begins
            // to the left of the tick area. Its clip then hides that part.
            double trackX = informationAreaWidth + GetTickPos(innerRangeData.Start, rangeData, tickAreaWidth);
            double trackWidth = GetTickWidth(innerRangeData, rangeData, tickAreaWidth);
            if (IsTrackClipped(innerRangeData, rangeData))
            {
                if (IsTrackOutOfClip(innerRangeData, rangeData))
                {
                    // A track wholly outside the view range is hidden. Its clip is reset so it
                    // does not carry over to later arranges.
                    track.Clip = null;
                    track.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // The clip rect is in the track's own coordinates and keeps only the slice
                    // inside the view range.
                    Rect trackRect = GetTrackClipRect(innerRangeData, rangeData, tickAreaWidth, nodeHeight);
                    track.Clip = new RectangleGeometry(trackRect);
                    track.Visibility = Visibility.Visible;

                }
            }
            else
            {
                // A Clip stays on the element between arranges, so a track that is fully in range
                // has it removed. Otherwise a crop from an earlier pass would linger.
                track.Clip = null;
                track.Visibility = Visibility.Visible;
            }

            // The panel may have been the top or bottom row in an earlier pass, and this row is
            // now fully visible, so its vertical clip is cleared.
            panel.Clip = null;
            // The 0.1 floor keeps both arrange widths positive when the info area is zero or the
            // track maps to no width.
            informationAreaWidth = Math.Max(0.1, informationAreaWidth);
            trackWidth = Math.Max(0.1, trackWidth);
            // Math.Max passes NaN through, and a zero view span makes the division in GetTickWidth
            // non-finite. Either kind of non-finite width falls back to the full panel width.
            if (double.IsInfinity(trackWidth))
            {
                trackWidth = finalSize.Width;
            }
            if (double.IsNaN(trackWidth))
            {
                trackWidth = finalSize.Width;
            }
            track.Width = trackWidth;
            // The info panel always starts at x 0 and spans the info area. Both elements share
            // currentY and get the full row height, and any partial visibility is done by Clip,
            // not by a smaller rect.
            panel.Arrange(new Rect(currentX, currentY, informationAreaWidth, nodeHeight));
            track.Arrange(new Rect(trackX, currentY, trackWidth, nodeHeight));
        }



        /// <summary>
        /// Arranges the row cut by the top edge of the viewport. top is how many pixels of the row
        /// are scrolled above that edge, and panelHeight is what remains below it. For example,
        /// with stride 36, index 2, offset 80 and nodeHeight 30: top = 80 - 72 = 8, and panelHeight
        /// = 22. The row is still arranged at full height, and the clips start at y = top so only
        /// the lower 22 pixels show.
        /// </summary>
        private void ArrangeNodeEffectWithClip_ClipTopBound(int index, ref XNodePair pair, Size finalSize, double tickAreaHeight,
            double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth,
            double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {
            // HACK: 使用ActualWidth会导致数值越来越小
            double tickAreaWidth = GetTickAreaWidth(finalSize.Width, informationAreaWidth, scrollerVerticalWidth);
            XNode child = pair.Node;
            double nodeHeightCache = (nodeMargin + nodeHeight);

            double currentY = nodeHeightCache * index - scrollerVerticalOffset + tickAreaHeight;
            double currentX = 0;
            XEffectControl panel = pair.Control;
            XEffectTrack track = pair.Track;

            TimeRangeData innerRangeData = child.GetTimeRangeData();
            double trackX = informationAreaWidth + GetTickPos(innerRangeData.Start, rangeData, tickAreaWidth);
            double trackWidth = GetTickWidth(innerRangeData, rangeData, tickAreaWidth);

            double top = scrollerVerticalOffset - nodeHeightCache * index;
            double panelHeight = nodeHeight - top;
            // When the offset lands in the margin gap after the row, top is at least nodeHeight
            // and nothing of the row is visible, so both parts are collapsed.
            if (panelHeight > 0)
            {
                if (IsTrackClipped(innerRangeData, rangeData))
                {
                    if (IsTrackOutOfClip(innerRangeData, rangeData))
                    {
                        track.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Rect trackRect = GetTrackClipRect(innerRangeData, rangeData, tickAreaWidth, nodeHeight);
                        // Keeps the horizontal crop from GetTrackClipRect but replaces its
                        // vertical extent with the visible band.
                        trackRect = new Rect(trackRect.X, top, trackRect.Width, panelHeight);
                        track.Clip = new RectangleGeometry(trackRect);
                        track.Visibility = Visibility.Visible;

                    }
                }
                else
                {
                    // The track lies fully inside the view range, so only the vertical band is
                    // cut, over the whole track width.
                    track.Clip = new RectangleGeometry(new Rect(0, top, trackWidth, panelHeight));
                    track.Visibility = Visibility.Visible;
                }

                // The info panel gets the same vertical band, so the panel and the track stay
                // aligned.
                panel.Clip = new RectangleGeometry(new Rect(0, top, informationAreaWidth, panelHeight));
                informationAreaWidth = Math.Max(0.1, informationAreaWidth);
                trackWidth = Math.Max(0.1, trackWidth);
                if (double.IsInfinity(trackWidth))
                {
                    trackWidth = finalSize.Width;
                }

                if (double.IsNaN(trackWidth))
                {
                    trackWidth = finalSize.Width;
                }
                track.Width = trackWidth;
                panel.Visibility = Visibility.Visible;
                panel.Arrange(new Rect(currentX, currentY, informationAreaWidth, nodeHeight));

                track.Arrange(new Rect(trackX, currentY, trackWidth, nodeHeight));
            }
            else
            {
                panel.Visibility = Visibility.Collapsed;
                track.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Arranges the row cut by the bottom edge of the viewport. panelHeight is the distance
        /// from the row's top to the viewport's lower edge. For example, with stride 36, index 5,
        /// offset 80 and viewportHeight 120: 80 + 120 - 180 = 20 visible pixels. The clips start at
        /// 0, so the top of the row is kept. Visibility of the panel is set by the caller, not
        /// here.
        /// </summary>
        private void ArrangeNodeEffectWithClip_ClipBottomBound(int index, ref XNodePair pair, Size finalSize, double viewportHeight, double tickAreaHeight,
            double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth,
            double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {

            // HACK: 使用ActualWidth会导致数值越来越小
            double tickAreaWidth = GetTickAreaWidth(finalSize.Width, informationAreaWidth, scrollerVerticalWidth);
            XNode child = pair.Node;
            double nodeHeightCache = (nodeMargin + nodeHeight);

            double currentY = nodeHeightCache * index - scrollerVerticalOffset + tickAreaHeight;
            double currentX = 0;
            XEffectControl panel = pair.Control;
            XEffectTrack track = pair.Track;

            TimeRangeData innerRangeData = child.GetTimeRangeData();
            double trackStartX = informationAreaWidth + GetTickPos(innerRangeData.Start, rangeData, tickAreaWidth);
            double trackWidth = GetTickWidth(innerRangeData, rangeData, tickAreaWidth);

            int top = 0;
            double panelHeight = scrollerVerticalOffset + viewportHeight - nodeHeightCache * index;
            if (IsTrackClipped(innerRangeData, rangeData))
            {
                if (IsTrackOutOfClip(innerRangeData, rangeData))
                {
                    track.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Rect rect = GetTrackClipRect(innerRangeData, rangeData, tickAreaWidth, nodeHeight);
                    // Keeps the horizontal crop but limits the height to the part above the
                    // viewport bottom.
                    rect = new Rect(rect.X, top, rect.Width, panelHeight);
                    track.Clip = new RectangleGeometry(rect);
                    track.Visibility = Visibility.Visible;
                }
            }
            else
            {
                track.Clip = new RectangleGeometry(new Rect(0, top, trackWidth, panelHeight));
                track.Visibility = Visibility.Visible;
            }
            // The info panel is cut at the same height as the track.
            panel.Clip = new RectangleGeometry(new Rect(0, top, informationAreaWidth, panelHeight));

            informationAreaWidth = Math.Max(0.1, informationAreaWidth);
            trackWidth = Math.Max(0.1, trackWidth);
            if (double.IsInfinity(trackWidth))
            {
                trackWidth = finalSize.Width;
            }

            if (double.IsNaN(trackWidth))
            {
                trackWidth = finalSize.Width;
            }
            track.Width = trackWidth;
            panel.Arrange(new Rect(currentX, currentY, informationAreaWidth, nodeHeight));
            track.Arrange(new Rect(trackStartX, currentY, trackWidth, nodeHeight));
        }

        /// <summary>
        /// Arranges the single row that covers the whole viewport. The clip band starts at itemTop,
        /// the same value as top in ClipTopBound, and is viewportHeight tall, so both ends are cut
        /// at once. The row's node must be an XEffect: the as cast gives null otherwise, and the
        /// later GetTimeRangeData calls would then throw.
        /// </summary>
        private void ArrangeNodeEffectWithClip_ClipBothBound(int index, ref XNodePair pair, Size finalSize, double viewportHeight, double tickAreaHeight,
            double scrollerVerticalOffset, double scrollerVerticalWidth, double scrollerHorizontalHeight, double informationAreaWidth,
            double nodeMargin, double nodeHeight, TimeRangeData rangeData)
        {

            // HACK: 使用ActualWidth会导致数值越来越小
            double tickAreaWidth = GetTickAreaWidth(finalSize.Width, informationAreaWidth, scrollerVerticalWidth);
            XEffect child = (pair.Node as XEffect);
            double nodeHeightCache = (nodeMargin + nodeHeight);

            double currentY = nodeHeightCache * index - scrollerVerticalOffset + tickAreaHeight;
            double currentX = 0;
            XEffectControl panel = pair.Control;
            XEffectTrack track = pair.Track;

            double trackStartX = informationAreaWidth + GetTickPos(child.GetTimeRangeData().Start, rangeData, tickAreaWidth);
            double trackWidth = GetTickWidth(child.GetTimeRangeData(), rangeData, tickAreaWidth);

            // For example, with stride 36, index 1, offset 40 and viewportHeight 20, itemTop = 4,
            // so pixels 4 to 24 of the row are shown.
            double itemTop = scrollerVerticalOffset - nodeHeightCache * index;
            double panelHeight = viewportHeight;
            if (panelHeight > 0)
            {
                if (IsTrackClipped(child.GetTimeRangeData(), rangeData))
                {
                    if (IsTrackOutOfClip(child.GetTimeRangeData(), rangeData))
                    {
                        track.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Rect rect = GetTrackClipRect(child.GetTimeRangeData(), rangeData, tickAreaWidth, nodeHeight);
                        // The horizontal crop is kept and the vertical extent is set to the
                        // visible band.
                        rect = new Rect(rect.X, itemTop, rect.Width, panelHeight);
                        track.Clip = new RectangleGeometry(rect);
                        track.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    track.Clip = new RectangleGeometry(new Rect(0, itemTop, trackWidth, panelHeight));
                    track.Visibility = Visibility.Visible;
                }
                // The info panel gets the same band as the track.
                panel.Clip = new RectangleGeometry(new Rect(0, itemTop, informationAreaWidth, panelHeight));

                informationAreaWidth = Math.Max(0.1, informationAreaWidth);
                trackWidth = Math.Max(0.1, trackWidth);
                if (double.IsInfinity(trackWidth))
                {
                    trackWidth = finalSize.Width;
                }

                if (double.IsNaN(trackWidth))
                {
                    trackWidth = finalSize.Width;
                }
                track.Width = trackWidth;
                panel.Visibility = Visibility.Visible;
                panel.Arrange(new Rect(currentX, currentY, informationAreaWidth, nodeHeight));
                track.Arrange(new Rect(trackStartX, currentY, trackWidth, nodeHeight));
            }
            else
            {
                panel.Visibility = Visibility.Collapsed;
                track.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Flattens the top-level pairs into display order. Each pair is followed by its children
        /// when it is an expanded group. The children of a collapsed group are hidden here and left
        /// out, so row indices skip them. For example, [A (expanded group with a1, a2), B] gives
        /// [A, a1, a2, B]. Only one level of children is read.
        /// </summary>
        private XNodePair[] GetDesendants(List<XNodePair> pairs)
        {
            List<XNodePair> desendants = new List<XNodePair>();
            int count = pairs.Count;
            for (int i = 0; i < count; i++)
            {
                XNodePair child = pairs[i];
                desendants.Add(child);
                if (child.Node is XGroup)
                {
                    XGroup node = child.Node as XGroup;
                    int childrenCount = child.Children.Count;
                    if (!node.IsExtend)
                    {
                        for (int j = 0; j < childrenCount; j++)
                        {
                            XNodePair childInfo = child.Children[j];
                            childInfo.Track.Visibility = Visibility.Collapsed;
                            childInfo.Control.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < childrenCount; j++)
                        {
                            XNodePair childInfo = child.Children[j];
                            desendants.Add(childInfo);
                        }
                    }
                }
            }

            return desendants.ToArray();
        }

        /// <summary>
        /// Builds an int array that follows the row order of GetDesendants. A group row gets minus
        /// its UID, each child of an expanded group gets the group's UID, and a row that is not a
        /// group gets -1. For example, an expanded group with UID 7 and two children, followed by a
        /// plain row, gives [-7, 7, 7, -1].
        /// </summary>
        private int[] GetDesendantTypes(List<XNodePair> pairs)
        {
            List<int> desendants = new List<int>();
            int count = pairs.Count;
            for (int i = 0; i < count; i++)
            {
                XNodePair child = pairs[i];
                if (child.Node is XGroup)
                {
                    desendants.Add(-child.Node.UID);
                    XGroup node = child.Node as XGroup;
                    int childrenCount = child.Children.Count;
                    if (node.IsExtend)
                    {
                        for (int j = 0; j < childrenCount; j++)
                        {
                            desendants.Add(child.Node.UID);
                        }
                    }
                }
                else
                {
                    desendants.Add(-1);
                }
            }

            return desendants.ToArray();
        }

        /// <summary>
        /// 获取基本刻度区域的宽度
        /// </summary>
        /// <param name="controlWidth">控件总宽度</param>
        /// <param name="informationAreaWidth">信息区域宽度</param>
        /// <param name="scrollerVerticalWidth">垂直滚动条宽度</param>
        /// <returns>基础刻度区域宽度</returns>
        private double GetTickAreaWidth(double controlWidth, double informationAreaWidth, double scrollerVerticalWidth)
        {
            // The width is taken from the arrange size rather than ActualWidth. For example, 800 -
            // 200 - 17 = 583 pixels for time ticks.
            return controlWidth - informationAreaWidth - scrollerVerticalWidth;
        }


        /// <summary>
        /// 获取时间轮廓长度，不包括左边编辑区域以及右侧滚动条区域
        /// </summary>
        /// <param name="time">基础刻度</param>
        /// <param name="tickRangeData">刻度区域的时间范围</param>
        /// <param name="tickWidth">刻度区域在UI中的宽度</param>
        /// <returns></returns>
        private double GetTickLen(double time, TimeRangeData tickRangeData, double tickWidth)
        {
            double seconds = tickRangeData.End - tickRangeData.Start;
            double stride = time;
            double width = tickWidth;
            return stride * width / seconds;
        }

        /// <summary>
        /// Converts an absolute time to an X offset from the tick area's left edge. For example,
        /// with a view of 5 to 15 over 500 px, time 8 maps to 3 * 500 / 10 = 150. Times before the
        /// view start give negative offsets, and times after the end give offsets beyond the width.
        /// </summary>
        private double GetTickPos(double time, TimeRangeData tickRangeData, double tickWidth)
        {
            // 刻度的范围
            double totalTick = tickRangeData.End - tickRangeData.Start;

            double targetTick = time - tickRangeData.Start;
            double totalWidth = tickWidth;

            return targetTick * totalWidth / totalTick;
        }

        /// <summary>
        /// Converts a time range to a pixel width. A range with a start but no end (End is NaN)
        /// takes the whole tick width. A zero-length range, or one with an unknown start or unknown
        /// view bounds, gets a fixed 12 pixels. Any other range is scaled: for example, 6 to 9 in a
        /// view of 5 to 15 over 500 px gives 3 * 500 / 10 = 150.
        /// </summary>
        private double GetTickWidth(TimeRangeData innerRangeData, TimeRangeData tickRangeData, double tickWidth)
        {
            if (double.IsNaN(innerRangeData.End) && !double.IsNaN(innerRangeData.Start))
            {
                return tickWidth;
            }
            if (innerRangeData.Start == innerRangeData.End || double.IsNaN(innerRangeData.Start) || double.IsNaN(tickRangeData.End) || double.IsNaN(tickRangeData.Start))
            {
                return 12;
            }
            // 刻度的范围
            double totalTick = tickRangeData.End - tickRangeData.Start;
            // 刻度范围中时间的范围
            double rangeWidth = innerRangeData.End - innerRangeData.Start;
            double totalWidth = tickWidth;
            return rangeWidth * totalWidth / totalTick;
        }

        /// <summary>
        /// 是否有部分裁切的
        /// </summary>
        /// <param name="innerRangeData"></param>
        /// <param name="tickRangeData"></param>
        /// <returns></returns>
        private bool IsTrackClipped(TimeRangeData innerRangeData, TimeRangeData tickRangeData)
        {
            if (innerRangeData.Start < tickRangeData.Start) { return true; }
            if (innerRangeData.End > tickRangeData.End) { return true; }
            return false;
        }
        /// <summary>
        /// True only when the range lies wholly before or after the view. A range that ends exactly
        /// at the view start still counts as touching it.
        /// </summary>
        private bool IsTrackOutOfClip(TimeRangeData innerRangeData, TimeRangeData tickRangeData)
        {
            if (innerRangeData.End < tickRangeData.Start) { return true; }
            if (innerRangeData.Start > tickRangeData.End) { return true; }
            return false;
        }

        /// <summary>
        /// Returns the visible slice in the track's own coordinates. The width is that of the range
        /// intersected with the view. rectX is the pixel length of the part before the view start,
        /// which moves the clip right by what lies left of the tick area. For example, with a view
        /// of 5 to 15 over 500 px and a track of 3 to 8: the track sits at -100, rectX is 100, and
        /// the width is 150, so the clip covers tick pixels 0 to 150.
        /// </summary>
        private Rect GetTrackClipRect(TimeRangeData innerRangeData, TimeRangeData tickRangeData, double tickWidth, double nodeHeight)
        {
            TimeRangeData trackData = default(TimeRangeData);
            trackData.Start = Math.Max(innerRangeData.Start, tickRangeData.Start);
            trackData.End = Math.Min(innerRangeData.End, tickRangeData.End);
            double trackWidth = GetTickWidth(trackData, tickRangeData, tickWidth);

            double distance = Math.Abs(innerRangeData.Start - tickRangeData.Start);
            double rectX = GetTickLen(distance, tickRangeData, tickWidth);

            // A range cut on both sides uses both the start offset and the width of the full view.
            if (innerRangeData.Start < tickRangeData.Start && innerRangeData.End > tickRangeData.End)
            {
                return new Rect(rectX, 0, trackWidth, nodeHeight);
            }
            else if (innerRangeData.End > tickRangeData.End)
            {
                // A range that starts inside the view and ends after it keeps its left edge, so
                // the clip starts at 0.
                return new Rect(0, 0, trackWidth, nodeHeight);
            }
            else
            {
                // The remaining case is a range that starts before the view and ends inside it,
                // which is offset by the hidden part.
                return new Rect(rectX, 0, trackWidth, nodeHeight);
            }
        }

        /// <summary>
        /// Routes dependency property changes to their handlers before base handling runs. Both
        /// placeholders share one handler, which gets the old and new elements.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == InformationStyleProperty)
            {
                OnInformationStyleChanged(e.NewValue as Style);
            }
            else if (e.Property == PlaceHolder1Property)
            {
                this.OnPlaceHolderChanged(e.OldValue as FrameworkElement, e.NewValue as FrameworkElement);
            }
            else if (e.Property == PlaceHolder2Property)
            {
                this.OnPlaceHolderChanged(e.OldValue as FrameworkElement, e.NewValue as FrameworkElement);
            }
            else if (e.Property == AllowChangeInformationWidthProperty)
            {
                this.OnAllowChangeInformationWidthChanged((bool)e.NewValue);
            }
            else if (e.Property == SelectionRangeDataProperty)
            {
                TimeRangeData? newData = e.NewValue as TimeRangeData?;
                if (newData != null)
                {
                    string data = newData.Value.ToString();
                }
            }
            else if (e.Property == ViewRangeDataProperty)
            {
                // Tags are laid out again at once against the current actual size, so their
                // positions follow the new view range.
                ArrangeTagPanel(new Size(this.ActualWidth, this.ActualHeight));
            }
            base.OnPropertyChanged(e);
        }

        private void LoadAutoAbsorb()
        {

        }

        /// <summary>
        /// Replaces the snap candidates with times given by the caller, without scanning the rows.
        /// </summary>
        private void UpdateAbsorbPointsInclude(double[] includePos)
        {
            _tempAbsorbPoints = includePos;
        }
        /// <summary>
        /// Rebuilds the snap candidates: the current time, the start and end of each visible row,
        /// and the tags that are in view. The array is cleared first, so an early return leaves the
        /// lookups returning false. _tempDesendants is refreshed here as well. Rows whose UID
        /// appears in ignoreUID add nothing, and a null list excludes none.
        /// </summary>
        private void UpdateAbsorbPoints(int[] ignoreUID)
        {
            _tempAbsorbPoints = null;
            if (_sequence == null) { return; }
            _tempDesendants = GetDesendants(_pairs);

            // The height available to rows is the control height minus twice TickAreaHeight and
            // minus the horizontal scrollbar.
            double tickAreaHeight = this.ActualHeight - TickAreaHeight * 2 - ScrollerHorizontalHeight;
            double scrollerVerticalOffset = GetValidScrollerVerticalOffset();

            // The visible index range is clamped to real rows. The row spacing passed here is the
            // literal 6, not a property.
            int firstIndex = Math.Max(0, GetScrollerFirstIndex(scrollerVerticalOffset, 6, NodeHeight));
            int lastIndex = GetScrollerLastIndex(scrollerVerticalOffset, tickAreaHeight, 6, NodeHeight);
            lastIndex = Math.Min(lastIndex, _tempDesendants.Length - 1);
            // An empty row list, or a range past its end, leaves the candidates null.
            if (firstIndex > lastIndex)
            {
                return;
            }
            List<double> temp = new List<double>((lastIndex - firstIndex + 5) * 2);
            // The current time is a candidate only while it lies inside the view range.
            if (this.ViewRangeData.IsContain(CurrentTime))
            {
                temp.Add(CurrentTime);
            }
            for (int i = firstIndex; i <= lastIndex; i++)
            {
                XNodePair child = _tempDesendants[i];
                if (ignoreUID == null || !ignoreUID.Contains(child.Node.UID))
                {
                    TimeRangeData rangeData = child.Node.GetTimeRangeData();
                    temp.Add(rangeData.Start);
                    temp.Add(rangeData.End);

                }
            }

            foreach (XTagItem tagItem in _tagsLayer)
            {
                double tick = tagItem.CurrentTick;
                if (this.ViewRangeData.IsContain(tick))
                {
                    temp.Add(tick);
                }
            }

            this._tempAbsorbPoints = temp.ToArray();
            // ToArray has already copied the values, so clearing the list does not affect
            // _tempAbsorbPoints.
            temp.Clear();
        }

        /// <summary>
        /// Pairs both the start and the end of the dragged range with every candidate, and picks
        /// the pair with the smallest Result; on a tie the earliest wins. Both times are converted
        /// with GetTickLen, so the threshold is in screen pixels. For example, at 50 px/s, Current
        /// 4.1 and Target 4.0 are 5 px apart, and this snaps when AutoAbsorbDistance is over 5.
        /// tickPair is filled even when false is returned.
        /// </summary>
        private bool TryGetClosestAutoAbsorbTick(TimeRangeData currentData, double activeWidth, TimeRangeData rangeData, out TickTickPair tickPair)
        {
            tickPair = default;
            if (_tempAbsorbPoints == null) { return false; }

            TickTickPair[] pairs = new TickTickPair[_tempAbsorbPoints.Length * 2];
            {
                int count = _tempAbsorbPoints.Length;
                for (int i = 0; i < count; i++)
                {
                    pairs[2 * i] = new TickTickPair(currentData.Start, _tempAbsorbPoints[i]);
                    pairs[2 * i + 1] = new TickTickPair(currentData.End, _tempAbsorbPoints[i]);
                }
            }

            int valueChoseIndex = 0;
            double minValue = double.MaxValue;
            for (int i = 0; i < pairs.Length; i++)
            {
                if (minValue > pairs[i].Result)
                {
                    minValue = pairs[i].Result;
                    valueChoseIndex = i;
                }
            }

            // With no candidates the pair array is empty, index 0 fails this bound check, and
            // false is returned.
            if (valueChoseIndex < 0 || valueChoseIndex >= pairs.Length) { return false; }
            tickPair = pairs[valueChoseIndex];

            double a = GetTickLen(tickPair.Current, rangeData, activeWidth);
            double b = GetTickLen(tickPair.Target, rangeData, activeWidth);
            bool check = Math.Abs(a - b) < AutoAbsorbDistance;
            return check;
        }
        /// <summary>
        /// Same search as the range overload, but only for one time. It builds one pair per
        /// candidate and applies the same pixel threshold against AutoAbsorbDistance.
        /// </summary>
        private bool TryGetClosestAutoAbsorbTick(double currentTick, double activeWidth, TimeRangeData rangeData, out TickTickPair tickPair)
        {
            tickPair = default;
            if (_tempAbsorbPoints == null) { return false; }

            TickTickPair[] pairs = new TickTickPair[_tempAbsorbPoints.Length];
            {
                int count = _tempAbsorbPoints.Length;
                for (int i = 0; i < count; i++)
                {
                    pairs[i] = new TickTickPair(currentTick, _tempAbsorbPoints[i]);
                }
            }

            int valueChoseIndex = 0;
            double minValue = double.MaxValue;
            for (int i = 0; i < pairs.Length; i++)
            {
                if (minValue > pairs[i].Result)
                {
                    minValue = pairs[i].Result;
                    valueChoseIndex = i;
                }
            }

            if (valueChoseIndex < 0 || valueChoseIndex >= pairs.Length) { return false; }
            tickPair = pairs[valueChoseIndex];

            double a = GetTickLen(tickPair.Current, rangeData, activeWidth);
            double b = GetTickLen(tickPair.Target, rangeData, activeWidth);
            return Math.Abs(a - b) < AutoAbsorbDistance;
        }

        private void LoadBackgroundImage()
        {
            // The white border is created first. Below it, the image and the media element start
            // collapsed until a wallpaper is loaded.
            this._trueBackgroundBorder = new Border()
            {
                Background = Brushes.White,
            };
            _backgroundLayer.Add(this._trueBackgroundBorder);
            // Each element is registered as a visual child of the panel and added to
            // _backgroundLayer.
            base.AddVisualChild(this._trueBackgroundBorder);

            this._image = new Image() { Visibility = Visibility.Collapsed };
            this._image.Stretch = Stretch.Fill;
            this._image.StretchDirection = StretchDirection.Both;
            this._image.HorizontalAlignment = HorizontalAlignment.Stretch;
            this._image.VerticalAlignment = VerticalAlignment.Stretch;
            _backgroundLayer.Add(this._image);
            base.AddVisualChild(this._image);


            this._mediaElement = new MediaElement() { Visibility = Visibility.Collapsed };
            // Manual behavior means playback only runs when code calls Play, and MediaEnded
            // restarts it.
            this._mediaElement.LoadedBehavior = MediaState.Manual;
            this._mediaElement.IsMuted = true;
            this._mediaElement.Stretch = Stretch.UniformToFill;
            this._mediaElement.HorizontalAlignment = HorizontalAlignment.Stretch;
            this._mediaElement.VerticalAlignment = VerticalAlignment.Stretch;
            this._mediaElement.MediaEnded += _mediaElement_MediaEnded;
            // The video's natural size is only known after it opens, so opening triggers a new
            // background arrange.
            this._mediaElement.MediaOpened += this._mediaElement_MediaOpened;
            _backgroundLayer.Add(_mediaElement);
            base.AddVisualChild(_mediaElement);
        }

        private void _mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Now that NaturalVideoWidth and NaturalVideoHeight are available, the video can be
            // scaled to cover the panel.
            this.ArrangeBackgroundImage(new Size(this.ActualWidth, this.ActualHeight));
        }


        private void _mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Stop and then Play restarts from the beginning, which loops the muted video.
            this._mediaElement.Stop();
            this._mediaElement.Play();
        }

        /// <summary>
        /// Scales the wallpaper so it covers the whole panel while keeping its aspect ratio, then
        /// crops what overflows. The scale axis is the one with the larger ratio. For example, a
        /// 1920 by 1080 video in 800 by 600: 600/1080 is more than 800/1920, so it becomes 1066.67
        /// by 600. It is then arranged at x -266.67, and the clip starts at 266.67 in its own
        /// coordinates, so screen pixels 0 to 800 show its right part.
        /// </summary>
        private void ArrangeBackgroundImage(Size finalSize)
        {
            _trueBackgroundBorder.Arrange(new Rect(finalSize));

            double controlWidth = finalSize.Width;
            double controlHeight = finalSize.Height;
            double tickAreaHeight = TickAreaHeight;
            double scrollerHorizontalHeight = ScrollerHorizontalHeight;

            double panelActualWidth = controlWidth - this.ScrollerVerticalWidth;
            switch (this._wallpaperType)
            {
                case WallpaperType.None:
                    break;
                case WallpaperType.Video:
                    if (_mediaElement == null)
                        break;

                    // With no source, the element just fills the panel and is clipped to it.
                    if (this._mediaElement.Source == null)
                    {
                        this._mediaElement.Arrange(new Rect(finalSize));
                        _mediaElement.Clip = new RectangleGeometry(new Rect(finalSize));
                        return;
                    }
                    double availableWidth = finalSize.Width;
                    double availableHeight = finalSize.Height;
                    double mediaHeight = this._mediaElement.NaturalVideoHeight;
                    double mediaWidth = this._mediaElement.NaturalVideoWidth;

                    double desiredMediaHeight = mediaHeight;
                    double desiredMediaWidth = mediaWidth;
                    double edgeMediaHeight = 0;
                    double edgeMediaWidth = 0;

                    double mediaOffsetX = 0;
                    double mediaOffsetY = 0;
                    double rectOffsetX = 0;
                    double rectOffsetY = 0;
                    if (availableHeight / mediaHeight > availableWidth / mediaWidth)
                    {
                        desiredMediaHeight = availableHeight;
                        desiredMediaWidth = (mediaWidth) * availableHeight / mediaHeight;

                        edgeMediaWidth = desiredMediaWidth - availableWidth;
                        // The element is moved left by the overflow, and the clip is moved right
                        // by the same amount so that it lines up with the panel.
                        rectOffsetX = -edgeMediaWidth;
                        mediaOffsetX = edgeMediaWidth;
                    }
                    else
                    {
                        desiredMediaWidth = availableWidth;
                        desiredMediaHeight = mediaHeight * availableWidth / mediaWidth;

                        edgeMediaHeight = desiredMediaHeight - availableHeight;
                        rectOffsetY = -edgeMediaHeight;
                        mediaOffsetY = edgeMediaHeight;
                    }
                    // A zero natural size can make the scale NaN, as with 0 by 0. The method then
                    // returns before Width and Height are set.
                    if (double.IsNaN(desiredMediaHeight))
                    {
                        return;
                    }
                    if (double.IsNaN(desiredMediaWidth))
                    {
                        return;
                    }
                    _mediaElement.Height = desiredMediaHeight;
                    _mediaElement.Width = desiredMediaWidth;
                    this._mediaElement.Arrange(new Rect(rectOffsetX, rectOffsetY, desiredMediaWidth, desiredMediaHeight));
                    _mediaElement.Clip = new RectangleGeometry(new Rect(mediaOffsetX, mediaOffsetY, finalSize.Width, finalSize.Height));
                    break;
                case WallpaperType.Image:
                    availableWidth = finalSize.Width;
                    availableHeight = finalSize.Height;
                    if (this._image.Source == null)
                    {
                        _image.Arrange(new Rect(finalSize));
                        _image.Clip = new RectangleGeometry(new Rect(finalSize));
                        return;
                    }
                    // BitmapSource Width and Height are in device-independent units, which match
                    // the arrange size.
                    mediaHeight = this._image.Source.Height;
                    mediaWidth = this._image.Source.Width;

                    desiredMediaHeight = mediaHeight;
                    desiredMediaWidth = mediaWidth;
                    edgeMediaHeight = 0;
                    edgeMediaWidth = 0;

                    mediaOffsetX = 0;
                    mediaOffsetY = 0;
                    rectOffsetX = 0;
                    rectOffsetY = 0;
                    if (availableHeight / mediaHeight > availableWidth / mediaWidth)
                    {
                        // 图片过宽，需要裁切
                        desiredMediaHeight = availableHeight;
                        desiredMediaWidth = mediaWidth * availableHeight / mediaHeight;

                        edgeMediaWidth = desiredMediaWidth - availableWidth;
                        rectOffsetX = -edgeMediaWidth;
                        mediaOffsetX = edgeMediaWidth;
                    }
                    else
                    {
                        // 图片过高
                        desiredMediaWidth = availableWidth;
                        desiredMediaHeight = mediaHeight * availableWidth / mediaWidth;

                        edgeMediaHeight = desiredMediaHeight - availableHeight;
                        rectOffsetY = -edgeMediaHeight;
                        mediaOffsetY = edgeMediaHeight;
                    }
                    // The explicit size, together with Stretch.Fill, keeps the computed aspect
                    // ratio.
                    _image.Height = desiredMediaHeight;
                    _image.Width = desiredMediaWidth;
                    this._image.Arrange(new Rect(rectOffsetX, rectOffsetY, desiredMediaWidth, desiredMediaHeight));
                    _image.Clip = new RectangleGeometry(new Rect(mediaOffsetX, mediaOffsetY, finalSize.Width, finalSize.Height));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the image wallpaper is affected; the video element keeps its opacity.
        /// </summary>
        public void SetWallpaperOpacity(double opacity)
        {
            _image.Opacity = opacity;
        }

        /// <summary>
        /// Chooses the loader by file extension, ignoring case: .mp4 is a video, .jpg and .png are
        /// still images, and .gif is animated. A null URI, a missing file or any other extension
        /// returns without changing the current wallpaper. The file check uses LocalPath.
        /// </summary>
        public void LoadWallpaper(Uri wallpaperUri)
        {
            if (wallpaperUri == null) { return; }
            string wallpaperPath = wallpaperUri.LocalPath;
            if (!File.Exists(wallpaperPath)) { return; }
            bool isVideo = wallpaperPath.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase);
            bool isImage = wallpaperPath.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase);
            if (isVideo)
            {
                AddWallpaperVideo(wallpaperUri);
                return;
            }
            if (isImage)
            {
                AddWallpaperImage(wallpaperUri);
                return;
            }
            bool isPNG = wallpaperPath.EndsWith(".png", StringComparison.OrdinalIgnoreCase);
            if (isPNG)
            {
                AddWallpaperImage(wallpaperUri);
                return;
            }
            bool isGIF = wallpaperPath.EndsWith(".gif", StringComparison.OrdinalIgnoreCase);
            if (isGIF)
            {
                AddWallpaperGIF(wallpaperUri);
                return;
            }
        }
        public void ClearWallpaper()
        {
            // The animated source is cleared before the static one, so WpfAnimatedGif stops
            // driving the image. The wallpaper type and element visibility are left as they are,
            // and ArrangeBackgroundImage then takes its no-source branch.
            ImageBehavior.SetAnimatedSource(this._image, null);
            this._image.Source = null;
            this._mediaElement.Source = null;
            this._image.UpdateLayout();
            this._mediaElement.UpdateLayout();
        }
        /// <summary>
        /// The static Source shows a still frame first. ImageBehavior.SetAnimatedSource then plays
        /// the GIF's frames on the same Image, so the GIF is laid out with the image path. As for a
        /// still image, a previous video is cleared and collapsed.
        /// </summary>
        public void AddWallpaperGIF(Uri wallpaperUri)
        {
            _wallpaperType = WallpaperType.Image;

            this._image.Source = new System.Windows.Media.Imaging.BitmapImage(wallpaperUri);
            this._mediaElement.Source = null;
            this._mediaElement.Visibility = Visibility.Collapsed;
            this._image.Visibility = Visibility.Visible;

            ImageBehavior.SetAnimatedSource(this._image, new System.Windows.Media.Imaging.BitmapImage(wallpaperUri));
        }

        /// <summary>
        /// Clearing and collapsing the media element keeps a previous video from drawing over or
        /// under the image, and clearing the animated source stops a previous GIF driving it.
        /// </summary>
        public void AddWallpaperImage(Uri wallpaperUri)
        {
            _wallpaperType = WallpaperType.Image;

            ImageBehavior.SetAnimatedSource(this._image, null);
            this._image.Source = new System.Windows.Media.Imaging.BitmapImage(wallpaperUri);
            this._mediaElement.Source = null;
            this._mediaElement.Visibility = Visibility.Collapsed;

            this._image.Visibility = Visibility.Visible;
        }
    }
}
