/*
 * Implements the interactive layer of a timeline panel: a three-thumb horizontal scroller, wheel
 * zoom, pan and vertical scroll, a resizable information column, row selection and drag-to-reorder
 * of rows. The scroller thumbs and the wheel rewrite ViewRangeData, and that range is then read
 * back when the scroller is arranged. A row drag starts in Control_XDragStarted, which snapshots
 * the flattened rows, fixes the selection and starts a 33 ms timer plus a background auto-scroll
 * thread. Each timer tick marshals to the UI thread and either updates the insert marker through
 * Control_XDragDelta or, once the button is up, applies the move to _sequence and raises
 * OnOrderChanged. LoadHorizontalScroller and LoadInteractivePanel must run before the Arrange
 * methods, because those arrange the children the loaders create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorriTro.TimeAxis
{
    public partial class XInteractivePanel : System.Windows.Controls.Panel
    {


        #region Horizontal Scroller



        /// <summary>
        /// Builds the scroller from three Thumbs: a body with the main style and two square end
        /// handles with the default style, taken from the assembly's theme dictionary. All three
        /// share the start and completion handlers but each has its own DragDelta. They are
        /// registered in _topMostLayer and as visual children, which ArrangeHorizontalScroller
        /// relies on when it positions them.
        /// </summary>
        private void LoadHorizontalScroller()
        {
            Uri uri = new Uri("pack://application:,,,/TorriTro.TimeAxis;component/Themes/XInteractivePanel_HorizontalScroller.xaml");
            ResourceDictionary remoteResources = new ResourceDictionary() { Source = uri };
            string ss1 = $"FB_{nameof(XInteractivePanel)}_HorizontalScroller_DefaultStyle";
            string ss2 = $"FB_{nameof(XInteractivePanel)}_HorizontalScroller_MainStyle";
            Style dss = remoteResources[ss1] as Style;
            Style dss2 = remoteResources[ss2] as Style;

            _horiMainThumb = new Thumb()
            {
                Style = dss2
            };
            _horiLeftThumb = new Thumb()
            {
                Style = dss
            };
            _horiRightThumb = new Thumb()
            {
                Style = dss
            };

            _horiLeftThumb.DragStarted += _horiThumb_DragStart;
            _horiRightThumb.DragStarted += _horiThumb_DragStart;
            _horiMainThumb.DragStarted += _horiThumb_DragStart;

            _horiLeftThumb.DragDelta += _horiLeftThumb_DragDelta;
            _horiRightThumb.DragDelta += _horiRightThumb_DragDelta;
            _horiMainThumb.DragDelta += _horiMainThumb_DragDelta;

            _horiLeftThumb.DragCompleted += _horiThumb_DragCompleted;
            _horiRightThumb.DragCompleted += _horiThumb_DragCompleted;
            _horiMainThumb.DragCompleted += _horiThumb_DragCompleted;

            _topMostLayer.Add(_horiMainThumb);
            _topMostLayer.Add(_horiLeftThumb);
            _topMostLayer.Add(_horiRightThumb);
            AddVisualChild(_horiMainThumb);
            AddVisualChild(_horiLeftThumb);
            AddVisualChild(_horiRightThumb);
        }


        /// <summary>
        /// Captures the mouse and freezes the track scale for the whole drag. GetMaxDuration
        /// includes ViewRangeData.End, so without the snapshot the scale would change while a
        /// handle pushes the end outward. It also records how far the grab point lies from the view
        /// start. Example: the view starts at 2 and the pointer is at tick 3, so the main delta is
        /// 1. Pointer ticks later in the drag are then shifted back by 1, which keeps the grab
        /// point under the pointer.
        /// </summary>
        private void _horiThumb_DragStart(object sender, EventArgs e)
        {
            Thumb thumb = sender as Thumb;
            if (thumb == null)
                return;

            thumb.CaptureMouse();

            _horizontalScroller_TempDuration = GetMaxDuration();

            Point p2 = Mouse.GetPosition(_horiMainThumb);

            _startMouseDownPosition = Mouse.GetPosition(this);

            _horizontalScroller_StartTick = GetHorizontalScrollerTickPos(_startMouseDownPosition, _horizontalScroller_TempDuration);

            _horizontalScroller_MainDelta = _horizontalScroller_StartTick - ViewRangeData.Start;
        }


        private void _horiThumb_DragCompleted(object sender, EventArgs e)
        {
            Thumb thumb = sender as Thumb;
            if (thumb == null)
                return;

            thumb.ReleaseMouseCapture();
        }

        /// <summary>
        /// Slides the whole view without changing its width. The new start is the pointer tick
        /// minus the grab offset, floored at zero, and the end is that start plus the old width.
        /// Example: width 3, offset 1, pointer at tick 6 gives a view of 5 to 8.
        /// </summary>
        private void _horiMainThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double duration = _horizontalScroller_TempDuration;

            Point p2 = Mouse.GetPosition(this);

            double newStart = GetHorizontalScrollerTickPos(p2, duration);

            double oldLeft = ViewRangeData.End - ViewRangeData.Start;

            newStart = Math.Max(0, newStart - _horizontalScroller_MainDelta);

            double newEnd = newStart + oldLeft;

            this.ViewRangeData = new TimeRangeData(newStart, newEnd);
        }

        /// <summary>
        /// Moves only the end. The pointer tick is already clamped to the frozen duration, and the
        /// end is kept at least 0.1 after the start so the range never collapses or inverts.
        /// </summary>
        private void _horiRightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double duration = _horizontalScroller_TempDuration;

            Point p2 = Mouse.GetPosition(this);

            double newEnd = GetHorizontalScrollerTickPos(p2, duration);

            double oldStart = ViewRangeData.Start;

            newEnd = Math.Max(newEnd, oldStart + 0.1);

            this.ViewRangeData = new TimeRangeData(oldStart, newEnd);
        }

        /// <summary>
        /// Moves only the start, keeping it at least 0.1 before the current end, mirroring the
        /// right handle.
        /// </summary>
        private void _horiLeftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double duration = _horizontalScroller_TempDuration;

            Point p2 = Mouse.GetPosition(this);

            double newStart = GetHorizontalScrollerTickPos(p2, duration);

            double oldEnd = ViewRangeData.End;

            newStart = Math.Min(newStart, oldEnd - 0.1);

            this.ViewRangeData = new TimeRangeData(newStart, oldEnd);
        }


        /// <summary>
        /// Maps a pointer X to a tick. The track begins half a handle past the information column
        /// and is as long as the panel width minus the column, the vertical scroller and one
        /// handle. The position is clamped to the track and scaled linearly to 0..duration.
        /// Example: width 1000, column 120, vertical scroller 20, handle 20 gives a track from 130
        /// with length 840. Then x = 550 gives 420/840 of a duration of 10, which is 5.
        /// </summary>
        private double GetHorizontalScrollerTickPos(Point point, double duration)
        {
            double width = ScrollerHorizontalHeight;

            double left1 = InformationAreaWidth + width / 2;

            double totalWidth = this.ActualWidth;

            double vrw = this.ScrollerVerticalWidth;

            double l2 = width / 2;

            double totalValidLength = this.ActualWidth - InformationAreaWidth - ScrollerVerticalWidth - width;

            double bar_pos = point.X - left1;

            bar_pos = Math.Min(Math.Max(0, bar_pos), totalValidLength);

            return (duration * bar_pos) / totalValidLength;
        }

        /// <summary>
        /// Positions the handles so that their centers follow the same mapping as
        /// GetHorizontalScrollerTickPos. A handle's left edge is InformationAreaWidth plus fraction
        /// times track length, so its center is left1 plus that amount. Example: width 1000, column
        /// 120, scrollers 20, duration 10, view 2..5 gives a track of 840. The left handle goes at
        /// 288, the right at 540, and the body at 298 with width 252, spanning handle center to
        /// handle center.
        /// </summary>
        private void ArrangeHorizontalScroller(Size finalSize)
        {
            double totalWidth = (finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth);

            double totalValidLength = totalWidth;

            double ScrollerHeight = ScrollerHorizontalHeight;

            double y1 = finalSize.Height - ScrollerHeight;

            double w = ScrollerHeight;

            double left2 = totalValidLength - w;

            double left1 = InformationAreaWidth + w / 2;

            double duration = GetMaxDuration();

            // When the track has negative length, nothing is arranged and the thumbs keep their
            // previous layout.
            if (left2 < 0)//框太小
                return;

            // Lays the body over the whole track first, so it still has a layout when the span
            // below cannot be computed.
            _horiMainThumb.Arrange(new Rect(left1, y1, left2, ScrollerHeight));

            // The view is expressed as fractions of the longest duration, clamped to 0..1, so
            // handles stay on the track even for a view outside the content.
            double scaie_start = Math.Max(0, ViewRangeData.Start / duration);

            double scaie_end = Math.Min(1, ViewRangeData.End / duration);

            double pos = scaie_start * left2 + InformationAreaWidth;

            double pos2 = scaie_end * left2 + InformationAreaWidth;

            double l2 = (scaie_end - scaie_start) * left2;

            _horiLeftThumb.Arrange(new Rect(pos, y1, this.ScrollerHorizontalHeight, ScrollerHorizontalHeight));

            _horiRightThumb.Arrange(new Rect(pos2, y1, this.ScrollerHorizontalHeight, ScrollerHorizontalHeight));

            // The body is re-arranged to the selected span only when the span length is a valid,
            // non-negative number; otherwise the full-track layout from above remains.
            if (!(double.IsNaN(l2) || l2 < 0))
                _horiMainThumb.Arrange(new Rect(pos + w / 2, y1, l2, ScrollerHorizontalHeight));
        }



        /// <summary>
        /// Returns the longest extent to show: the larger of Duration, every node's end in
        /// _sequence.Nodes, and the current view end. Only the nodes directly in the list are
        /// scanned. Math.Max propagates NaN, so a single NaN end makes the whole result NaN, and
        /// that case falls back to Duration.
        /// </summary>
        private double GetMaxDuration()
        {
            XSequence XSequence = _sequence;

            int len = XSequence.Nodes.Count;

            double max_duration = this.Duration;

            for (int i = 0; i < len; i++)
            {
                XNode node = XSequence.Nodes[i];

                max_duration = Math.Max(max_duration, node.GetTimeRangeData().End);
            }

            max_duration = Math.Max(max_duration, ViewRangeData.End);

            if (double.IsNaN(max_duration))
                return this.Duration;

            return max_duration;
        }


        /// <summary>
        /// Wheel input is ignored during other mouse interactions and for a zero delta, which would
        /// otherwise divide by zero in the sign calculations. Left Ctrl zooms, left Shift pans and
        /// a plain wheel scrolls the rows vertically. Only the left modifier keys are checked.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (_currentMouseState != MouseDownStateEnum.Normal)
                return;
            if (e.Delta == 0)
                return;





            if (Keyboard.IsKeyDown(Key.LeftCtrl))//scale
            {
                // Uses only the sign of the delta. One notch up (for example a delta of +120)
                // shortens the view by 0.1, zooming in, while the start stays fixed. The length
                // never goes below MinInterval. This branch returns before base.OnMouseWheel,
                // unlike the other two.
                int plus_minus = e.Delta / Math.Abs(e.Delta);

                double new_duration = Math.Max(MinInterval, ViewRangeData.GetDuration() - plus_minus * 0.1);

                this.ViewRangeData = TimeRangeData.FromDelayDuration(ViewRangeData.Start,
                    new_duration);
                return;
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift))//move
            {
                double max_duration = GetMaxDuration();

                double duration = ViewRangeData.End - ViewRangeData.Start;

                // Wheel up moves the view 0.1 earlier and wheel down moves it 0.1 later. The start
                // is kept within 0 and the maximum duration minus the view width, so the view
                // never runs past the content end.
                double new_start = -e.Delta / Math.Abs(e.Delta) * 0.1 + ViewRangeData.Start;

                new_start = Math.Min(Math.Max(0, new_start), max_duration - duration);

                double new_end = new_start + duration;

                this.ViewRangeData = new TimeRangeData(new_start, new_end);
            }
            else//scroll
            {
                // The visible row area is the height minus the tick strip and the horizontal
                // scroller. Each notch moves 26 units, capped so the offset does not go past the
                // total row height minus the visible height.
                double valid_height = this.ActualHeight - ScrollerHorizontalHeight - this.TickAreaHeight;

                double total_height = GetSequenceVisualTotalHeight(ref _sequence, 6, NodeHeight);

                double new_offset = ScrollerVerticalOffset - e.Delta / Math.Abs(e.Delta) * 26;

                new_offset = Math.Min(Math.Max(0, new_offset), total_height - valid_height);

                ScrollerVerticalOffset = new_offset;
            }

            base.OnMouseWheel(e);
        }



        #endregion







        #region InformationPanel

        /// <summary>
        /// Raised once a splitter drag finishes, carrying the final column width rather than each
        /// intermediate width.
        /// </summary>
        public event EventHandler<double> OnInformationPanelWidthChanged;

        /// <summary>
        /// Raised after a drag-and-drop has reordered nodes in _sequence and UpdateSequence has
        /// run.
        /// </summary>
        public event EventHandler OnOrderChanged;

        public bool AllowChangeInformationWidth
        {
            get { return (bool)GetValue(AllowChangeInformationWidthProperty); }
            set { SetValue(AllowChangeInformationWidthProperty, value); }
        }


        /// <summary>
        /// Creates the column's background border and splitter, and prepares the drag machinery
        /// without starting it: the auto-scroll thread is left unstarted and the timer is not
        /// enabled. Control_XDragStarted later starts both.
        /// </summary>
        private void LoadInteractivePanel()
        {
            Uri uri = new Uri("pack://application:,,,/TorriTro.TimeAxis;component/Themes/XInteractivePanel_InformationPanel.xaml");
            ResourceDictionary remoteResources = new ResourceDictionary() { Source = uri };
            string thumbStyle = $"FB_{nameof(XInteractivePanel)}_InformationPanel_ThumbStyle";
            // A transparent rather than null background makes the border hit-testable, so clicks
            // on empty parts of the column reach the handler that clears the selection.
            _backgroundInformationBorder = new Border()
            {
                Background = Brushes.Transparent,
            };
            _backgroundLayer.Add(_backgroundInformationBorder);
            AddVisualChild(_backgroundInformationBorder);
            _informationSpliter = new GridSplitter()
            {
                Style = remoteResources[thumbStyle] as Style,
            };
            _verticalSelectionRangeLayer.Add(_informationSpliter);
            AddVisualChild(_informationSpliter);

            _informationSpliter.DragDelta += _informationSpliter_DragDelta;
            _informationSpliter.DragCompleted += _informationSpliter_DragCompleted;

            _backgroundInformationBorder.MouseLeftButtonDown += _backgroundInformationBorder_MouseLeftButtonDown;


            _tempInformationControlUpdateMouseThread = new Thread(InformationControlUpdateMouseThreadMethod);
            _tempInformationControlUpdateMouseThreadCancellationTokenSource = new System.Threading.CancellationTokenSource();
            // The token starts out cancelled, so the thread loop would exit at once if it ran
            // before a drag. Control_XDragStarted swaps in a fresh token before starting or
            // resuming the thread.
            _tempInformationControlUpdateMouseThreadCancellationTokenSource.Cancel();
            _tempInformationControlUpdateMouseThreadAbortFlag = false;

            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
            // Timer_Callback marshals its work to the UI dispatcher.
            _tempInformationControlDragDeltaTimer = new System.Timers.Timer();
            _tempInformationControlDragDeltaTimer.Interval = 33;
            _tempInformationControlDragDeltaTimer.Elapsed += Timer_Callback;


        }

        /// <summary>
        /// Auto-scroll loop for row dragging. Each pass stops on the abort flag or on a missing or
        /// cancelled token. Otherwise it asynchronously asks the UI thread to scroll. The rows
        /// scroll up by AutoScrollUnit while the pointer is above the bottom of the tick strip, and
        /// down while it is below the top of the horizontal scroller. The offset up is floored at
        /// zero. Each pass then sleeps TempUpdateMouseThreadInterval.
        /// </summary>
        private void InformationControlUpdateMouseThreadMethod()
        {
            while (true)
            {
                if (_tempInformationControlUpdateMouseThreadAbortFlag)
                    return;

                if (_tempInformationControlUpdateMouseThreadCancellationTokenSource == null ||
                    _tempInformationControlUpdateMouseThreadCancellationTokenSource.IsCancellationRequested)
                    return;

                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Returning here only ends this pass; the loop keeps polling until the token
                    // is cancelled or the abort flag is set.
                    if (Mouse.LeftButton != MouseButtonState.Pressed)
                        return;

                    Point p = Mouse.GetPosition(this);

                    if (p.Y < this.TickAreaHeight)
                    {
                        this.ScrollerVerticalOffset = Math.Max(0, this.ScrollerVerticalOffset - AutoScrollUnit);
                    }
                    else if (p.Y > this.ActualHeight - this.ScrollerHorizontalHeight)
                    {
                        this.ScrollerVerticalOffset = Math.Max(0, this.ScrollerVerticalOffset + AutoScrollUnit);
                    }
                });

                System.Threading.Thread.Sleep(TempUpdateMouseThreadInterval);
            }
        }

        private void _informationSpliter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Reports the width that _informationSpliter_DragDelta last stored.
            OnInformationPanelWidthChanged?.Invoke(this, InformationAreaWidth);
        }

        private void _informationSpliter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The width follows the pointer's absolute X rather than the splitter's reported
            // change, clamped to 60..180. InvalidateArrange then re-lays the splitter, the
            // background and every other child that depends on the column width.
            Point p = Mouse.GetPosition(this);

            this.InformationAreaWidth = Math.Min(Math.Max(60, p.X), 180);

            InvalidateArrange();
        }


        private void _backgroundInformationBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking empty column space clears the row selection.
            this.EffectRange = null;
        }


        private void ArrangeInteractivePanel(Size finalSize)
        {
            // Centers the splitter on the column's right edge over the full height. The background
            // covers the column except the bottom strip beside the horizontal scroller.
            _informationSpliter.Arrange(new Rect(InformationAreaWidth - _informationSpliter.Width / 2, 0, _informationSpliter.Width, finalSize.Height));
            _backgroundInformationBorder.Arrange(new Rect(0, 0, InformationAreaWidth, finalSize.Height - this.ScrollerHorizontalHeight));
        }




        /// <summary>
        /// Hides the insert marker and also arranges it as a 1×1 rectangle off the top-left corner,
        /// so no stale position stays laid out.
        /// </summary>
        private void Control_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _moveInsertFrame.Visibility = Visibility.Collapsed;

            _moveInsertFrame.Arrange(new Rect(-5, -5, 1, 1));
        }



        /// <summary>
        /// Ends a row drag. Cancelling the token makes the auto-scroll loop exit at its next check.
        /// Nothing moves unless Control_XDragDelta left a valid insert index and a selection
        /// exists. The move kind comes from _tempEffectRangeUnityValue: Normal reorders top-level
        /// rows, GroupChild reorders inside one group, and any other value returns before
        /// UpdateSequence and OnOrderChanged.
        /// </summary>
        private void Control_XDragCompleted(object sender, EventArgs e)
        {
            _tempInformationControlUpdateMouseThreadCancellationTokenSource?.Cancel();
            (sender as FrameworkElement)?.ReleaseMouseCapture();
            if (_tempTargetInsertIndex == null)
                return;
            if (EffectRange == null)
                return;

            switch (_tempEffectRangeUnityValue)
            {
                case EffectRangeUnityEnum.Normal:
                    SequenceMoveNormal();
                    break;
                case EffectRangeUnityEnum.GroupChild:
                    SequenceMoveChild();
                    break;
                default:
                    return;
            }

            UpdateSequence();

            // When the drag ends from Timer_Callback, e is null, so handlers must not rely on the
            // event arguments.
            OnOrderChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Reorders top-level nodes. It walks the drag-start row snapshot, collecting selected
        /// nodes in row order and remembering the last unselected row before the target as the
        /// anchor. Rows of an expanded group's children are skipped by advancing i past them.
        /// Example: rows A, G (expanded, 2 children), c1, c2, B, C with B selected and target 2. A
        /// and then G become the anchor, i jumps to 3, and B is found at 4. B is then placed right
        /// after G.
        /// </summary>
        private void SequenceMoveNormal()
        {
            int TargetIndex = _tempTargetInsertIndex.Value;

            List<XNode> listToBeMoved = new List<XNode>();

            XNodePair[] descendantPairs = _tempDesendants;

            int len = descendantPairs.Length;

            XNode frontNode = null;

            // A target at or past the last visible row means append, and then the anchor is
            // ignored.
            bool isAppend = TargetIndex >= _sequence.GetSequenceVisualCount();

            for (int i = 0; i < len; i++)
            {
                XNode node = descendantPairs[i].Node;

                if (EffectRange.Contains(node.UID))
                {
                    listToBeMoved.Add(node);
                }
                else if (i < TargetIndex)
                {
                    frontNode = node;
                }

                if (descendantPairs[i].Children.Count != 0)  //group extend
                {
                    if (descendantPairs[i].Node is XGroup && (descendantPairs[i].Node as XGroup).IsExtend)
                        i = i + descendantPairs[i].Children.Count;
                }

            }//foreach-i

            if (isAppend)
            {
                SequenceAppend(ref _sequence, listToBeMoved);

                return;
            }

            // No unselected row before the target means the selection goes to the very start of
            // the list.
            if (frontNode == null)  //move to the top
            {
                SequenceMoveTo(ref _sequence, listToBeMoved, null);
                return;
            }

            SequenceMoveTo(ref _sequence, listToBeMoved, frontNode);
        }

        /// <summary>
        /// Reorders children inside the group whose UID is _tempEffectRangeUnityGroupUID. The group
        /// is the first unselected row with that UID that is an XGroup. After it, each unselected
        /// effect row before the target becomes the anchor. Example: rows G, e1, e2, e3 with e1
        /// selected and target 3. G is found, e1 is collected and e2 becomes the anchor, so G's
        /// children become e2, e1, e3.
        /// </summary>
        private void SequenceMoveChild()
        {
            int TargetIndex = _tempTargetInsertIndex.Value;

            List<XNode> listToBeMoved = new List<XNode>();

            XNodePair[] descendantPairs = _tempDesendants;

            int len = descendantPairs.Length;

            XEffect frontNode = null;

            bool isAppend = TargetIndex >= _sequence.GetSequenceVisualCount();

            XGroup g = null;
            bool foundG = false;

            for (int i = 0; i < len; i++)
            {
                XNode node = descendantPairs[i].Node;

                if (EffectRange.Contains(node.UID))
                {
                    listToBeMoved.Add(node);

                }
                else
                {


                    if (node.UID == _tempEffectRangeUnityGroupUID && !foundG)
                    {
                        if (node is XGroup)
                        {
                            foundG = true;

                            g = node as XGroup;
                        }
                    }

                    // Effect rows before the group are ignored, so the anchor always comes from
                    // rows after the group row.
                    if (foundG && (i < TargetIndex))
                        if (node is XEffect)
                            frontNode = node as XEffect;

                }//if-else 


            }//foreach-i

            if (isAppend)
            {
                SequenceAppendChild(g, listToBeMoved);

                return;
            }

            if (frontNode == null)
            {
                SequenceMoveToChild(g, listToBeMoved, null);
                return;
            }

            SequenceMoveToChild(g, listToBeMoved, frontNode);
        }



        /// <summary>
        /// Removes all moved nodes first, then looks up the anchor's index in the shortened list.
        /// The anchor is never selected, so it survives the removal. The nodes are inserted right
        /// after the anchor, or at 0 without an anchor, keeping their row order.
        /// </summary>
        private void SequenceMoveTo(ref XSequence sequence, IEnumerable<XNode> tobeMoved, XNode frontNode)
        {
            foreach (var node in tobeMoved)
            {
                sequence.Nodes.Remove(node);
            }//foreach

            int index = 0;

            if (frontNode != null)
                index = sequence.Nodes.IndexOf(frontNode) + 1;

            sequence.Nodes.InsertRange(index, tobeMoved);
        }

        /// <summary>
        /// Removing before AddRange prevents duplicates, so the moved nodes end up once each at the
        /// end, in row order.
        /// </summary>
        private void SequenceAppend(ref XSequence sequence, IEnumerable<XNode> tobeMoved)
        {
            foreach (var node in tobeMoved)
            {
                sequence.Nodes.Remove(node);
            }//foreach

            sequence.Nodes.AddRange(tobeMoved);
        }


        /// <summary>
        /// Same remove-then-insert scheme as SequenceMoveTo, but on the group's Children. Only
        /// XEffect items are moved; anything else in the list is left where it is.
        /// </summary>
        private void SequenceMoveToChild(XGroup group, IEnumerable<XNode> tobeMoved, XEffect frontNode)
        {
            foreach (var node in tobeMoved)
            {
                if (node is XEffect)
                {
                    group.Children.Remove(node as XEffect);
                }
            }//foreach

            int index = 0;

            if (frontNode != null)
                index = group.Children.IndexOf(frontNode) + 1;

            group.Children.InsertRange(index, tobeMoved.OfType<XEffect>());
        }

        private void SequenceAppendChild(XGroup group, IEnumerable<XNode> tobeMoved)
        {
            foreach (var node in tobeMoved)
            {
                if (node is XEffect)
                {
                    group.Children.Remove(node as XEffect);
                }
            }//foreach

            group.Children.AddRange(tobeMoved.OfType<XEffect>());
        }



        /// <summary>
        /// Starts a row drag. It resets the insert index, then fixes the selection and snapshots
        /// through the core method, and remembers the dragged control for the timer. The token must
        /// be replaced before the thread starts or resumes, or the loop would see the old cancelled
        /// token and exit at once. The thread is resumed if suspended, started if never run, and
        /// replaced by a new thread if it has stopped.
        /// </summary>
        private void Control_XDragStarted(object sender, EventArgs e)
        {
            _tempTargetInsertIndex = null;

            FrameworkElement control = sender as FrameworkElement;
            if (control == null)
                return;


            Control_XDragStartedCore(control);


            _tempInformationControlDragDeltaStartControl = control;

            _tempInformationControlUpdateMouseThreadCancellationTokenSource.Dispose();
            _tempInformationControlUpdateMouseThreadCancellationTokenSource = new CancellationTokenSource();

            if (_tempInformationControlUpdateMouseThread.ThreadState == System.Threading.ThreadState.Suspended)
            {
                _tempInformationControlUpdateMouseThread.Resume();
            }
            else if (_tempInformationControlUpdateMouseThread.ThreadState == System.Threading.ThreadState.Unstarted)
            {
                _tempInformationControlUpdateMouseThread.Start();
            }
            else if (_tempInformationControlUpdateMouseThread.ThreadState == System.Threading.ThreadState.Stopped)
            {
                _tempInformationControlUpdateMouseThread = new Thread(InformationControlUpdateMouseThreadMethod);
                _tempInformationControlUpdateMouseThread.Start();
            }


            LaunchDragControl();
        }

        /// <summary>
        /// Captures the mouse so drag input stays with the row. It then snapshots the flattened
        /// rows and their type codes, which Control_XDragDelta and the move methods index by row.
        /// Dragging a row that is already selected keeps the whole multi-selection; dragging any
        /// other row replaces the selection with that row alone.
        /// </summary>
        private void Control_XDragStartedCore(FrameworkElement control)
        {
            control.CaptureMouse();

            XNode node = control.DataContext as XNode;
            if (node == null)
                return;

            _tempDesendants = GetDesendants(_pairs);
            _tempDesendantTypes = GetDesendantTypes(_pairs);

            int UID = node.UID;

            if (EffectRange == null)
            {
                EffectRange = new int[] { UID };
            }
            else
            {
                if (EffectRange.Contains(UID))
                    return;

                EffectRange = new int[] { UID };
            }
        }

        /// <summary>
        /// From here the timer drives the drag, calling Timer_Callback every 33 ms until the button
        /// is released or the abort flag is set.
        /// </summary>
        private void LaunchDragControl()
        {
            _tempInformationControlDragDeltaTimer.Start();
            _tempInformationControlDragDeltaTimer.Enabled = true;
        }



        /// <summary>
        /// Left Ctrl toggles the clicked row in the selection, left Shift selects the span from the
        /// anchor to the clicked row, and a plain click selects only that row. The time range of
        /// the selection is then recomputed.
        /// </summary>
        private void Control_XClicked(object sender, EventArgs e)
        {
            FrameworkElement control = sender as FrameworkElement;
            if (control == null)
                return;

            XNode node = control.DataContext as XNode;
            if (node == null)
                return;

            int UID = node.UID;

            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                EffectRange = CreateAppendEffectRange(EffectRange, UID);
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift))
            {
                EffectRange = CreateSerialEffectRange(EffectRange, UID);
            }
            else
            {
                EffectRange = new int[] { UID };
            }

            UpdateSelectionRangeData();
        }


        /// <summary>
        /// A right click keeps the current selection when the row's UID, or its negation, is
        /// already in it. Otherwise the selection becomes that row alone. Unlike a left click, this
        /// does not recompute SelectionRangeData.
        /// </summary>
        private void Control_XRightButtonDown(object sender, EventArgs e)
        {
            FrameworkElement control = sender as FrameworkElement;
            if (control == null)
                return;

            XNode node = control.DataContext as XNode;
            if (node == null)
                return;

            int UID = node.UID;

            if (EffectRange == null)
            {
                EffectRange = new int[] { UID };
            }
            else
            {
                if (EffectRange.Contains(UID) || EffectRange.Contains(-UID))
                    return;

                EffectRange = new int[] { UID };
            }
        }

        /// <summary>
        /// Shuts down the drag machinery. The abort flag makes both the thread loop and
        /// Timer_Callback bail out, and the timer is stopped directly as well. A suspended thread
        /// is resumed and an unstarted one is started only so that it can read the flag and return.
        /// The caller then blocks until the thread reports Stopped.
        /// </summary>
        public void ReleaseInformationControlUpdateMouseThread()
        {
            _tempInformationControlUpdateMouseThreadAbortFlag = true;

            _tempInformationControlDragDeltaTimer.Stop();
            _tempInformationControlDragDeltaTimer.Enabled = false;

            if (_tempInformationControlUpdateMouseThread.ThreadState == System.Threading.ThreadState.Suspended)
            {
                _tempInformationControlUpdateMouseThread.Resume();
            }
            else if (_tempInformationControlUpdateMouseThread.ThreadState == System.Threading.ThreadState.Unstarted)
            {
                _tempInformationControlUpdateMouseThread.Start();
            }

            _tempInformationControlUpdateMouseThread.Join();
        }


        /// <summary>
        /// Recomputes the selected time span. It clears SelectionRangeData and re-arranges when
        /// nothing is selected or no rows exist. Otherwise it refreshes the _tempDesendants
        /// snapshot as a side effect and combines the ranges of the selected nodes with
        /// XNode.GetNodesRange.
        /// </summary>
        public void UpdateSelectionRangeData()
        {
            if (EffectRange == null)
            {
                SelectionRangeData = null;
                InvalidateArrange();
                return;
            }


            _tempDesendants = GetDesendants(_pairs);
            if (_tempDesendants == null)
            {
                SelectionRangeData = null;
                InvalidateArrange();
                return;
            }

            if (EffectRange == null)
            {
                SelectionRangeData = null;
                InvalidateArrange();
                return;
            }

            XNode[] nodes = _sequence.GetNodesGroupChildNotTogether(EffectRange);

            SelectionRangeData = XNode.GetNodesRange(nodes);
        }

        /// <summary>
        /// Runs on a thread-pool thread every 33 ms while a drag is active, and does all UI work
        /// through the dispatcher. While the left button is held, it repeats the drag update for
        /// the control stored at drag start. The first tick that sees the button up stops the
        /// timer, hides the marker and applies the move. Completion therefore lags the release by
        /// up to one interval.
        /// </summary>
        private void Timer_Callback(object sender, EventArgs eventArgs)
        {
            if (_tempInformationControlUpdateMouseThreadAbortFlag)
            {
                _tempInformationControlDragDeltaTimer.Stop();
                _tempInformationControlDragDeltaTimer.Enabled = false;
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    Control_XDragDelta(_tempInformationControlDragDeltaStartControl, null);
                }
                else
                {
                    _tempInformationControlDragDeltaTimer.Stop();
                    _tempInformationControlDragDeltaTimer.Enabled = false;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Control_DragCompleted(_tempInformationControlDragDeltaStartControl, null);
                        Control_XDragCompleted(_tempInformationControlDragDeltaStartControl, null);
                    });

                }
            });

        }

        /// <summary>
        /// Computes where the dragged rows would land and shows the insert marker there. It only
        /// does this for a Normal or GroupChild selection and when the dragged row itself is
        /// selected. The pointer's Y plus the scroll offset, less the tick strip and 13, is turned
        /// into a row index with GetIndexByOffset, plus one. The result is capped at the row count.
        /// </summary>
        private void Control_XDragDelta(object sender, EventArgs e)
        {
            if (_tempEffectRangeUnityValue == EffectRangeUnityEnum.Unknown)
                return;

            if (_tempEffectRangeUnityValue == EffectRangeUnityEnum.Mixed)
                return;

            FrameworkElement control = sender as FrameworkElement;
            if (control == null)
                return;

            XNode node = control.DataContext as XNode;
            if (node == null)
                return;

            if (EffectRange == null)
                return;

            if (!EffectRange.Contains(node.UID))
                return;




            double TickAreaHeight = this.TickAreaHeight;
            double ScrollerHeight = this.ScrollerHorizontalHeight;
            double renderHeight = this.ActualHeight;


            double ScrollerVerticalOffset = this.GetValidScrollerVerticalOffset();


            Point p = Mouse.GetPosition(this);
            int index = this.GetIndexByOffset(p.Y + ScrollerVerticalOffset - this.TickAreaHeight - 13, 6, NodeHeight) + 1;

            index = Math.Min(index, _tempDesendants.Length);

            // Indexes strictly between the first and last position are checked against the
            // drag-start type codes; 0 and the row count always pass. Normal drags are rejected
            // where the code at the index is positive. Group-child drags are rejected unless the
            // absolute code of the row above equals the group UID. A rejected index clears the
            // target and hides the marker.
            if (index < _tempDesendants.Length && index > 0)
            {
                if (_tempEffectRangeUnityValue == EffectRangeUnityEnum.Normal)
                {
                    if (_tempDesendantTypes[index] > 0)
                    {
                        _tempTargetInsertIndex = null;
                        _moveInsertFrame.Arrange(new Rect(-5, -5, 1, 1));
                        _moveInsertFrame.Visibility = Visibility.Collapsed;
                        return;
                    }
                }
                else if (_tempEffectRangeUnityValue == EffectRangeUnityEnum.GroupChild)
                {
                    if (Math.Abs(_tempDesendantTypes[index - 1]) != _tempEffectRangeUnityGroupUID)
                    {
                        _tempTargetInsertIndex = null;
                        _moveInsertFrame.Arrange(new Rect(-5, -5, 1, 1));
                        _moveInsertFrame.Visibility = Visibility.Collapsed;
                        return;
                    }
                }

            }



            // Converts the index back to a Y at a 26-unit row pitch. Example: index 3, tick strip
            // 30 and offset 0 gives 78 + 30 − 3 = 105, and the marker is centered vertically on
            // that line.
            double p2 = index * 26.0 + this.TickAreaHeight - 3 - ScrollerVerticalOffset;


            double barWidth = this._moveInsertFrame.Height;


            // Outside the area between the tick strip and the horizontal scroller, the marker is
            // hidden. The index is still recorded, so dropping there still moves the rows.
            if (p2 < TickAreaHeight || p2 + barWidth > renderHeight - ScrollerHeight)
            {
                this._moveInsertFrame.Visibility = Visibility.Collapsed;
            }
            else
            {
                this._moveInsertFrame.Visibility = Visibility.Visible;
            }


            _moveInsertFrame.Arrange(new Rect(0, p2 - barWidth / 2, InformationAreaWidth, barWidth));


            _tempTargetInsertIndex = index;

        }


        private void Control_DragDelta(object sender, DragDeltaEventArgs e)
        {
        }



        private void Control_DragStarted(object sender, DragStartedEventArgs e)
        {

        }





        /// <summary>
        /// Builds a Shift range. The first element of the old selection is the anchor, and the
        /// result holds every row between the anchor and the clicked row in the drag snapshot
        /// order, inclusive. It falls back to just the clicked row when the old selection is empty
        /// or either row is not found. Example: rows A..E, old [D], click B. Indices 3 and 1
        /// collect B, C, D, which is reversed to D, C, B so that D stays first as the anchor.
        /// </summary>
        private int[] CreateSerialEffectRange(int[] oldEffectRange, int newUid)
        {
            if (oldEffectRange == null)
                return new int[] { newUid };

            if (oldEffectRange.Length == 0)
                return new int[] { newUid };

            XNodePair[] pairs = GetDesendants(_pairs);

            int len = pairs.Length;

            XNodePair pair1 = pairs.FirstOrDefault(p => p.Node.UID == oldEffectRange[0]);
            if (pair1 == null)
                return new int[] { newUid };

            XNodePair pair2 = pairs.FirstOrDefault(p => p.Node.UID == newUid);
            if (pair2 == null)
                return new int[] { newUid };

            int index_start = Array.IndexOf(pairs, pair1);
            int index_end = Array.IndexOf(pairs, pair2);

            int index_min = Math.Min(index_start, index_end);
            int index_max = Math.Max(index_end, index_start);


            List<int> result = new List<int>(index_max - index_min + 1);

            for (int i = index_min; i <= index_max; i++)
            {
                result.Add(pairs[i].Node.UID);
            }//for-i

            if (index_start > index_end)
                result.Reverse();

            int[] r = result.ToArray();

            result.Clear();

            return r;
        }

        /// <summary>
        /// Toggles one UID in the selection. Example: [3, 5] with 5 clicked gives [3], and with 7
        /// clicked gives [3, 5, 7]. Removing the first element makes the next one the Shift anchor.
        /// Removing the only element leaves an empty array, which the next Ctrl or Shift click
        /// treats like no selection.
        /// </summary>
        private int[] CreateAppendEffectRange(int[] oldEffectRange, int newUid)
        {
            if (oldEffectRange == null)
                return new int[] { newUid };

            if (oldEffectRange.Length == 0)
                return new int[] { newUid };

            List<int> uids = new List<int>(oldEffectRange);

            if (uids.Contains(newUid))
            {
                uids.Remove(newUid);
            }
            else
            {
                uids.Add(newUid);
            }


            int[] r = uids.ToArray();

            uids.Clear();

            return r;
        }



        public void SetBackgroundInformationBorderBrush(Brush brush)
        {
            _backgroundInformationBorder.Background = brush;
        }

        public void SetBackgroundInformationBorderOpacity(double opacity)
        {
            _backgroundInformationBorder.Opacity = opacity;
        }

        /// <summary>
        /// The argument means locked, so true disables the splitter.
        /// </summary>
        public void SetInformationPanelSplitterLocked(bool isEnable)
        {
            _informationSpliter.IsEnabled = !isEnable;
        }



        #endregion



        #region UPft

        public FrameworkElement PlaceHolder1
        {
            get { return (FrameworkElement)GetValue(PlaceHolder1Property); }
            set { SetValue(PlaceHolder1Property, value); }
        }

        public FrameworkElement PlaceHolder2
        {
            get { return (FrameworkElement)GetValue(PlaceHolder2Property); }
            set { SetValue(PlaceHolder2Property, value); }
        }

        /// <summary>
        /// Moves the placeholder between visual children. An element can have only one visual
        /// parent, so the old one is removed from the layer and the visual tree before the new one
        /// is added; otherwise the old element would stay attached to this panel.
        /// </summary>
        private void OnPlaceHolderChanged(FrameworkElement oldVisual, FrameworkElement newVisual)
        {
            if (oldVisual != null)
            {
                _topMostLayer.Remove(oldVisual);
                RemoveVisualChild(oldVisual);
            }

            if (newVisual != null)
            {
                _topMostLayer.Add(newVisual);
                AddVisualChild(newVisual);
            }
        }

        /// <summary>
        /// Fills the two corners of the information column. PlaceHolder1 takes the top cell beside
        /// the tick strip and PlaceHolder2 the bottom cell beside the horizontal scroller. Width
        /// and Height are assigned explicitly, overriding any size set on the elements, so they
        /// always match the column and strip sizes.
        /// </summary>
        private void ArrangePlaceHolder(Size finalSize)
        {

            if (PlaceHolder1 != null)
            {
                PlaceHolder1.Width = this.InformationAreaWidth;
                PlaceHolder1.Height = this.TickAreaHeight;
                PlaceHolder1.Arrange(new Rect(0, 0, InformationAreaWidth,
                    this.TickAreaHeight));
            }

            if (PlaceHolder2 != null)
            {
                PlaceHolder2.Width = this.InformationAreaWidth;
                PlaceHolder2.Height = this.ScrollerHorizontalHeight;
                PlaceHolder2.Arrange(new Rect(0, finalSize.Height - this.ScrollerHorizontalHeight,
                    InformationAreaWidth, this.ScrollerHorizontalHeight));
            }

        }

        #endregion






        #region Selection Event



        public event EventHandler<XNode[]> OnSelectionChanged;

        public event EventHandler<TimeRangeData?> OnStartSelectionChanged;

        public event EventHandler<TimeRangeData?> OnEndSelectionChanged;

        public event EventHandler<TimeRangeData?> OnMainSelectionChanged;
        #endregion








    }
}
