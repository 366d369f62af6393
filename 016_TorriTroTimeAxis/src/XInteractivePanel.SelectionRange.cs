/*
 * Lets the user move or resize a time selection with four thumbs and rescales the selected nodes
 * to match. Each drag delta turns the pointer x into a time, snaps it through
 * TryGetClosestAutoAbsorbTick, and maps the nodes into the new range. The nodes are always mapped
 * from the snapshot taken at drag start, so drag start must run before any delta. While the
 * pointer is outside the track, a background thread keeps moving the selection and the view on the
 * UI dispatcher; drag completion parks it again. Arrange picks a thumb layout by how the selection
 * overflows the view. The file also restyles item labels and tag markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorriTro.TimeAxis
{
    public partial class XInteractivePanel : Panel
    {
        #region Selection Control

        /// <summary>
        /// Time span covered by the selection, or null when nothing is selected. When it is null,
        /// Arrange hides every selection thumb and parks it off-screen, and the drag handlers
        /// return at once.
        /// </summary>
        public TimeRangeData? SelectionRangeData
        {
            get { return (TimeRangeData?)GetValue(SelectionRangeDataProperty); }
            set { SetValue(SelectionRangeDataProperty, value); }
        }

        /// <summary>
        /// Builds the four selection thumbs from the theme dictionary, adds them to the vertical
        /// selection layer and as visual children, and wires their drag events. For the main thumb
        /// and the second left handler, Selection_DragStarted is subscribed before their own
        /// DragStarted handler, so the shared start work (mouse capture, node snapshot, thread
        /// wake-up) runs first. The mouse-follow thread is only created here; Selection_DragStarted
        /// or ReleaseCurrentTimeTempUpdateMouseThread starts it.
        /// </summary>
        private void LoadSelectionControl()
        {
            var resourceUri = new Uri("pack://application:,,,/TorriTro.TimeAxis;component/Themes/XInteractivePanel_SelectionControl.xaml");
            var resource = new ResourceDictionary { Source = resourceUri };

            string resourceKey_ThumbStyle = "FB_XInteractivePanel_SelectionControl_ThumbStyle";
            string resourceKey_MainStyle = "FB_XInteractivePanel_SelectionControl_MainStyle";
            string resourceKey_HandlerStyle = "FB_XInteractivePanel_SelectionControl_HandlerStyle";

            var ts = resource[resourceKey_ThumbStyle];
            var ms = resource[resourceKey_MainStyle] as Style;
            var hs = resource[resourceKey_HandlerStyle] as Style;

            // Both left handlers share the handler style and are placed at the same spot.
            // ArrangeInMinWidth shows only one of them, chosen by how wide the selection is on
            // screen.
            _mainSelectionThumb1 = new Thumb { Style = ms };
            _leftSelectionHandler = new Thumb { Style = hs };
            _rightSelectionHandler = new Thumb { Style = hs };
            _leftSelectionHandler2 = new Thumb { Style = hs };

            _verticalSelectionRangeLayer.Add(_mainSelectionThumb1);
            _verticalSelectionRangeLayer.Add(_leftSelectionHandler);
            _verticalSelectionRangeLayer.Add(_leftSelectionHandler2);
            _verticalSelectionRangeLayer.Add(_rightSelectionHandler);

            AddVisualChild(_mainSelectionThumb1);
            AddVisualChild(_leftSelectionHandler);
            AddVisualChild(_leftSelectionHandler2);
            AddVisualChild(_rightSelectionHandler);
            // Recomputes SelectionRangeData from the effect range each time the private selection
            // event fires.
            PrivateSelectionChanged += XInteractivePanel_SelectionChanged;

            _leftSelectionHandler.DragStarted += Selection_DragStarted;
            _leftSelectionHandler2.DragStarted += Selection_DragStarted;
            _rightSelectionHandler.DragStarted += Selection_DragStarted;
            _mainSelectionThumb1.DragStarted += Selection_DragStarted;
            _mainSelectionThumb1.DragStarted += _mainSelectionThumb_DragStarted;
            _leftSelectionHandler2.DragStarted += _leftSelectionHandler2_DragStarted;

            _leftSelectionHandler.DragDelta += _leftSelectionHandler_DragDelta;
            _leftSelectionHandler2.DragDelta += _leftSelectionHandler2_DragDelta;
            _rightSelectionHandler.DragDelta += _rightSelectionHandler_DragDelta;
            _mainSelectionThumb1.DragDelta += _mainSelectionThumb_DragDelta;

            _leftSelectionHandler.DragCompleted += Selection_DragCompleted;
            _rightSelectionHandler.DragCompleted += Selection_DragCompleted;
            _mainSelectionThumb1.DragCompleted += Selection_DragCompleted;
            _leftSelectionHandler2.DragCompleted += Selection_DragCompleted;

            _tempSelectionRangeUpdateMouseThread = new Thread(SelectionRangeUpdateMouseThreadMethod);
        }
        /// <summary>
        /// When the selection is too narrow on screen, ArrangeInMinWidth hides the main thumb and
        /// shows only this handler. Dragging it therefore moves the whole selection through the
        /// main-thumb logic rather than moving one edge.
        /// </summary>
        private void _leftSelectionHandler2_DragDelta(object sender, DragDeltaEventArgs e)
        {
            _mainSelectionThumb_DragDelta(sender, e);
        }

        /// <summary>
        /// Stores the pointer's x offset inside the grabbed thumb. Later deltas place the selection
        /// start at the pointer minus this offset, which keeps the grabbed point under the pointer.
        /// The current time is then added as a snap point after the effect-range points that
        /// Selection_DragStarted has already loaded.
        /// </summary>
        private void _mainSelectionThumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            var thumb = sender as Thumb;
            _horizontalScroller_MainDelta = Mouse.GetPosition(thumb).X;
            UpdateAbsorbPointsInclude(new[] { CurrentTime });
        }

        /// <summary>
        /// Makes the same grab-offset capture as the main thumb, because this handler also moves
        /// the whole selection. It runs after Selection_DragStarted, so both of its snap-point
        /// calls come after the one made there.
        /// </summary>
        private void _leftSelectionHandler2_DragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = sender as Thumb;
            _horizontalScroller_MainDelta = Mouse.GetPosition(thumb).X;
            UpdateAbsorbPointsInclude(new[] { CurrentTime });
            UpdateAbsorbPoints(EffectRange.ToArray());
        }

        /// <summary>
        /// Stops the mouse-follow thread. It sets the abort flag, then resumes the thread if it is
        /// parked or starts it if it never ran, so the loop can see the flag and return. The
        /// calling thread is held in the loop below until the worker reports Stopped.
        /// </summary>
        public void ReleaseCurrentTimeTempUpdateMouseThread()
        {
            // The flag must be set before the thread wakes. Otherwise a woken loop with no live
            // token would suspend itself again, and the wait below would never see Stopped.
            _tempSelectionRangeUpdateMouseThreadAbortFlag = true;

            switch (_tempSelectionRangeUpdateMouseThread.ThreadState)
            {
                case System.Threading.ThreadState.WaitSleepJoin:
                    _tempSelectionRangeUpdateMouseThreadWake.Set();
                    break;
                case System.Threading.ThreadState.Unstarted:
                    _tempSelectionRangeUpdateMouseThread.Start();
                    break;
                default:
                    break;
            }

            // Signalled once more in case the worker parks after the state was read above; the
            // event stays set until it waits, so it wakes, sees the flag and returns.
            _tempSelectionRangeUpdateMouseThreadWake.Set();
            do
            {

            } while (_tempSelectionRangeUpdateMouseThread.ThreadState != System.Threading.ThreadState.Stopped);
        }

        #region Selection Range Temp Update Mouse Thread

        /// <summary>
        /// Body of the mouse-follow thread. Each pass first returns if the abort flag is set. If
        /// there is no token or it is cancelled, the thread suspends itself. Otherwise, while a
        /// drag kind is recorded, it runs one step on the UI dispatcher and then sleeps
        /// TempUpdateMouseThreadInterval. Selection_DragStarted supplies a fresh token, and
        /// Selection_DragCompleted cancels it, so the next pass parks the thread.
        /// </summary>
        private void SelectionRangeUpdateMouseThreadMethod()
        {
            while (true)
            {
                if (_tempSelectionRangeUpdateMouseThreadAbortFlag)
                {
                    return;
                }
                if (_tempSelectionRangeUpdateMouseThreadCancellationTokenSource == null ||
                    _tempSelectionRangeUpdateMouseThreadCancellationTokenSource.IsCancellationRequested)
                {
                    // Parks the thread until a drag start or the release method resumes it. The
                    // continue then re-checks the abort flag before anything else.
                    _tempSelectionRangeUpdateMouseThreadWake.WaitOne();
                    continue;
                }
                // Each DragDelta handler sets the drag kind and drag completion resets it to None,
                // so a step only happens while a drag is in progress.
                if (tempSelectionRangeUpdateDragOutAreaType != DragOutAreaType.None)
                {
                    // Runs synchronously on the UI dispatcher, because the step reads the pointer,
                    // the layout sizes and dependency properties, and writes dependency
                    // properties.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        const double minMove = 0.01;
                        var mousePos = Mouse.GetPosition(this);
                        // x is the pointer position measured from the left edge of the track. w is
                        // the track width: the panel width minus the information area on the left
                        // and the vertical scroller on the right.
                        double x = mousePos.X - InformationAreaWidth;
                        double w = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
                        // While the pointer is inside the track, the DragDelta handlers do all the
                        // work; this thread acts only once the pointer leaves it.
                        if (x >= 0
                            && x <= w)
                        {
                            return;
                        }

                        double ttt = GetTickByLen(x, w, ViewRangeData);
                        double tts = SelectionRangeData.Value.Start;
                        double tte = SelectionRangeData.Value.End;
                        double vts = ViewRangeData.Start;
                        double vte = ViewRangeData.End;


                        TimeRangeData newRangeData;
                        // End handle dragged out of the track. The new end is the pointer time, at
                        // least minMove after the start and at most MaxDuration; past the right
                        // side, the view end is moved to it. If the pointer left on the left side
                        // instead, the target falls back to the view start. Example: start 10,
                        // view 0..20 and pointer left of the track give max(10.01, 0), so the end
                        // collapses to 10.01.
                        if (tempSelectionRangeUpdateDragOutAreaType == DragOutAreaType.Right)
                        {
                            if (x <= 0)
                            {
                                ttt = vts;
                            }
                            ttt = Math.Min(MaxDuration, Math.Max(tts + minMove, ttt));
                            tte = ttt;
                            if (x > 0)
                            {
                                vte = tte;
                            }
                        }
                        else if (tempSelectionRangeUpdateDragOutAreaType == DragOutAreaType.Left)
                        {
                            if (x >= w)
                            {
                                ttt = vte;
                            }
                            ttt = Math.Max(0, Math.Min(tte - minMove, ttt));
                            tts = ttt;
                            if (x < w)
                            {
                                vts = ttt;
                            }
                        }
                        else if (tempSelectionRangeUpdateDragOutAreaType == DragOutAreaType.Main)
                        {
                            // Whole selection dragged off the left side. It restarts at the
                            // pointer time (never below 0) and keeps the duration captured at drag
                            // start. The view is shifted to begin at the new start, and its width
                            // stays the same.
                            if (x <= 0)
                            {
                                var dur = _tempSelectionControlNodeDuration;
                                tts = Math.Max(0, ttt - (dur * 0));
                                tte = tts + dur;

                                var dur2 = vte - vts;
                                vts = tts;
                                vte = vts + dur2;
                            }
                            else if (x > w)
                            {
                                var dur = _tempSelectionControlNodeDuration;
                                tts += dur / 5;
                                tte = tts + dur;

                                var dur2 = vte - vts;
                                vte = tte;
                                vts = vte - dur2;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                        // The captured nodes are rescaled into the new span before the selection
                        // and view properties are written. This path raises OnMainSelectionChanged
                        // for every drag kind, whereas the DragDelta handlers pick the main, start
                        // or end event by kind.
                        newRangeData = new TimeRangeData(tts, tte);
                        UpdateTempSelectionControlNodes(newRangeData);

                        SelectionRangeData = newRangeData;
                        ViewRangeData = new TimeRangeData(vts, vte);

                        OnMainSelectionChanged?.Invoke(this, SelectionRangeData);
                    });
                }
                Thread.Sleep(TempUpdateMouseThreadInterval);
            }
        }

        #endregion

        /// <summary>
        /// Moves the whole selection with the pointer. The start is the time at pointer x minus the
        /// grab offset, clamped at 0, and the end adds the captured duration, so the length never
        /// changes. A snap can align either edge: if the matched tick is the start, the start jumps
        /// to the target; otherwise the end does and the start follows. Example: end target 12 with
        /// duration 5 gives 7..12.
        /// </summary>
        private void _mainSelectionThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Set before any early return, so the mouse-follow thread knows the drag kind even
            // when the pointer is already outside the track.
            tempSelectionRangeUpdateDragOutAreaType = DragOutAreaType.Main;
            if (!SelectionRangeData.HasValue)
            {
                return;
            }

            // A captured span shorter than MinInterval cannot be moved. A zero span is still
            // allowed, and UpdateTempSelectionControlNodes then sets every node to the new range
            // itself.
            if (_tempSelectionControlNodeDuration < MinInterval
                && _tempSelectionControlNodeDuration != 0)
            {
                return;
            }
            var mousePos = Mouse.GetPosition(this);
            double x = mousePos.X - InformationAreaWidth;
            double w = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
            // Outside the track, the mouse-follow thread moves the selection instead, so deltas
            // there are ignored.
            if (x <= 0 || x >= w)
            {
                return;
            }
            double xt = GetTickByLen(x - _horizontalScroller_MainDelta, w, ViewRangeData);
            double ts = Math.Max(0, xt);
            double te = ts + _tempSelectionControlNodeDuration;
            TimeRangeData newRangeData = new TimeRangeData(ts, te);
            if (TryGetClosestAutoAbsorbTick(newRangeData, w, ViewRangeData, out TickTickPair pair))
            {
                // The snap target is clamped at 0 before either edge is aligned to it.
                pair.Target = Math.Max(0, pair.Target);
                if (newRangeData.Start == pair.Current)
                {
                    newRangeData = new TimeRangeData(pair.Target, newRangeData.GetDuration() + pair.Target);
                }
                else
                {
                    newRangeData = new TimeRangeData(pair.Target - newRangeData.GetDuration(), pair.Target);
                }
            }
            UpdateTempSelectionControlNodes(newRangeData);

            SelectionRangeData = newRangeData;

            OnMainSelectionChanged?.Invoke(this, SelectionRangeData);
        }
        /// <summary>
        /// Moves only the end. The pointer time is clamped between start plus MinInterval and the
        /// view end, then replaced by the nearest snap target if one is in reach, clamped at 0.
        /// Example: start 4 and pointer time 3, with a MinInterval of 0.5, give end 4.5.
        /// </summary>
        private void _rightSelectionHandler_DragDelta(object sender, DragDeltaEventArgs e)
        {
            tempSelectionRangeUpdateDragOutAreaType = DragOutAreaType.Right;
            if (!SelectionRangeData.HasValue)
            {
                return;
            }
            var mousePos = Mouse.GetPosition(this);
            double x = mousePos.X - InformationAreaWidth;
            double w = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
            if (x <= 0 || x >= w)
            {
                return;
            }
            double xt = GetTickByLen(x, w, ViewRangeData);
            double ts = SelectionRangeData.Value.Start;
            double td = SelectionRangeData.Value.GetDuration();
            xt = Math.Min(ViewRangeData.End, Math.Max(ts + MinInterval, xt));

            if (TryGetClosestAutoAbsorbTick(xt, w, ViewRangeData, out TickTickPair pair))
            {
                xt = Math.Max(0, pair.Target);
            }
            TimeRangeData newRangeData = new TimeRangeData(ts, xt);
            UpdateTempSelectionControlNodes(newRangeData);
            SelectionRangeData = newRangeData;
            OnEndSelectionChanged?.Invoke(this, SelectionRangeData);
        }
        /// <summary>
        /// Moves only the start, mirroring the end handler. The pointer time is clamped between the
        /// view start and end minus MinInterval, then replaced by a snap target if one is in reach,
        /// clamped at 0. The end stays fixed, so the nodes are rescaled into a span with a new
        /// start.
        /// </summary>
        private void _leftSelectionHandler_DragDelta(object sender, DragDeltaEventArgs e)
        {
            tempSelectionRangeUpdateDragOutAreaType = DragOutAreaType.Left;
            if (!SelectionRangeData.HasValue)
            {
                return;
            }
            var mousePos = Mouse.GetPosition(this);
            double x = mousePos.X - InformationAreaWidth;
            double w = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
            if (x <= 0 || x >= w)
            {
                return;
            }
            double xt = GetTickByLen(x, w, ViewRangeData);
            double te = SelectionRangeData.Value.End;
            double td = SelectionRangeData.Value.GetDuration();
            xt = Math.Max(ViewRangeData.Start, Math.Min(te - MinInterval, xt));
            TickTickPair absorbPair = null;
            if (TryGetClosestAutoAbsorbTick(xt, w, ViewRangeData, out absorbPair))
            {
                xt = Math.Max(absorbPair.Target, 0);
            }
            TimeRangeData newRangeData = new TimeRangeData(xt, te);
            UpdateTempSelectionControlNodes(newRangeData);
            SelectionRangeData = newRangeData;

            OnStartSelectionChanged?.Invoke(this, SelectionRangeData);
        }

        #endregion

        #region Selection Event
        /// <summary>
        /// Start work shared by all four thumbs. With no effect range it returns before touching
        /// anything. Otherwise it captures the mouse so that deltas keep arriving outside the
        /// thumb, and snapshots the nodes to move. It then installs a fresh cancellation token for
        /// the thread's loop to check and wakes or starts the mouse-follow thread. Last, it loads
        /// snap points from the effect range.
        /// </summary>
        private void Selection_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (EffectRange == null)
            {
                return;
            }
            _tempSelectionControlNodes = null;
            var thumb = sender as Thumb;
            if (thumb == null)
            {
                return;
            }
            thumb.CaptureMouse();
            LoadTempSelectionControlNodes();
            _tempSelectionRangeUpdateMouseThreadCancellationTokenSource = new CancellationTokenSource();

            switch (_tempSelectionRangeUpdateMouseThread.ThreadState)
            {
                case ThreadState.WaitSleepJoin:
                    _tempSelectionRangeUpdateMouseThreadWake.Set();
                    break;
                case ThreadState.Unstarted:
                    _tempSelectionRangeUpdateMouseThread.Start();
                    break;
                default:
                    break;
            }
            UpdateAbsorbPoints(EffectRange.ToArray());
        }
        /// <summary>
        /// Ends any drag. The moved nodes are read from the snapshot before it is cleared. Then the
        /// drag kind, the captured duration and the minimum start are reset; -1 marks that no
        /// snapshot exists, and UpdateTempSelectionControlNodes rejects it. Finally the mouse
        /// capture is released, OnSelectionChanged reports the nodes (null if there was no
        /// snapshot), and the token is cancelled so the thread parks on its next pass.
        /// </summary>
        private void Selection_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            XNode[] changedNodes = null;
            if (_tempSelectionControlNodes != null)
            {
                changedNodes = _tempSelectionControlNodes
                    .Select(n => n.Item1.Node)
                    .ToArray();
            }
            tempSelectionRangeUpdateDragOutAreaType = DragOutAreaType.None;
            _tempSelectionControlNodes = null;
            _tempSelectionControlNodeDuration = 0;
            _tempSelectionControlNodeMin = -1;

            var thumb = sender as Thumb;
            if (thumb == null)
            {
                return;
            }
            thumb.ReleaseMouseCapture();

            OnSelectionChanged?.Invoke(this, changedNodes);

            _tempSelectionRangeUpdateMouseThreadCancellationTokenSource?.Cancel();
        }
        /// <summary>
        /// Derives the selection span from the effect range. Each index is mapped through
        /// GetVisibleNodeIndex into _tempDesendants, and positions outside the array are skipped.
        /// The span runs from the earliest node start to the latest node end: ranges 2..5 and 8..9
        /// give 2..9. With no effect range or no matched node the selection becomes null.
        /// </summary>
        private void XInteractivePanel_SelectionChanged(object sender, EventArgs e)
        {
            if (EffectRange == null)
            {
                SelectionRangeData = null;
                return;
            }
            // Without cached descendants no span can be derived, so the previous selection is kept
            // unchanged.
            if (_tempDesendants == null)
            {
                return;
            }
            var results = new List<TimeRangeData>(_tempDesendants.Length);

            foreach (var eIndex in EffectRange)
            {
                int nodeIndex = GetVisibleNodeIndex(_tempDesendants, eIndex);
                if (nodeIndex < 0
                    || nodeIndex >= _tempDesendants.Length)
                {
                    continue;
                }
                var node = _tempDesendants[nodeIndex];
                results.Add(node.Node.GetTimeRangeData());
            }
            if (results.Count == 0)
            {
                SelectionRangeData = null;
                return;
            }
            var analysisedStart = results.Min(r => r.Start);
            var analysisedEnd = results.Max(r => r.End);
            SelectionRangeData = new TimeRangeData(analysisedStart, analysisedEnd);
        }
        #endregion
        #region Caculate TickArea powered by Borrowed Width

        /// <summary>
        /// Picks a layout by comparing the selection with the view: clipped on both sides, only on
        /// the left, only on the right, or not clipped. With no selection, every thumb is hidden
        /// and arranged as a 1-by-1 box at (-1, -1). ArrangeInMinWidth runs last because it can
        /// hide thumbs that the chosen layout has shown.
        /// </summary>
        private void ArrangeSelectionControl(Size finalSize)
        {
            if (SelectionRangeData == null)
            {
                SetVisible(_mainSelectionThumb1, Visibility.Hidden);
                SetVisible(_leftSelectionHandler, Visibility.Hidden);
                SetVisible(_leftSelectionHandler2, Visibility.Hidden);
                SetVisible(_rightSelectionHandler, Visibility.Hidden);

                _mainSelectionThumb1.Arrange(new Rect(-1, -1, 1, 1));
                _leftSelectionHandler.Arrange(new Rect(-1, -1, 1, 1));
                _leftSelectionHandler2.Arrange(new Rect(-1, -1, 1, 1));
                _rightSelectionHandler.Arrange(new Rect(-1, -1, 1, 1));
                return;
            }
            var rangeDataValue = SelectionRangeData.Value;

            if (IsTrackClipped(rangeDataValue, ViewRangeData))
            {
                if (rangeDataValue.Start < ViewRangeData.Start && rangeDataValue.End > ViewRangeData.End)
                {
                    ArrangeSelectionControlWithBothClip(finalSize, rangeDataValue);
                }
                else if (rangeDataValue.Start < ViewRangeData.Start)
                {
                    ArrangeSelectionControlWithLeftClip(finalSize, rangeDataValue);
                }
                else if (rangeDataValue.End > ViewRangeData.End)
                {
                    ArrangeSelectionControlWithRightClip(finalSize, rangeDataValue);
                }
            }
            else
            {
                ArrangeSelectionControlNoClip(finalSize, rangeDataValue);
            }
            ArrangeInMinWidth(finalSize, rangeDataValue);
        }

        /// <summary>
        /// Chooses the grip for the selection's width on screen. When start and end are at least 13
        /// units apart, only the second left handler is hidden. Otherwise the main thumb and both
        /// edge handlers are hidden, leaving the second left handler, which moves the whole
        /// selection. This method only ever hides, so a thumb that a clip layout hid stays hidden.
        /// </summary>
        private void ArrangeInMinWidth(Size finalSize, TimeRangeData rangeDataValue)
        {
            double fullwidth = finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth;
            double starLocOffset = GetTickPos(rangeDataValue.Start, ViewRangeData, fullwidth);
            double endLocOffset = GetTickPos(rangeDataValue.End, ViewRangeData, fullwidth);
            if (Math.Abs(endLocOffset - starLocOffset) >= 13)
            {
                SetVisible(_leftSelectionHandler2, Visibility.Hidden);
            }
            else
            {
                SetVisible(_leftSelectionHandler, Visibility.Hidden);
                SetVisible(_rightSelectionHandler, Visibility.Hidden);
                SetVisible(_mainSelectionThumb1, Visibility.Hidden);
            }
        }

        /// <summary>
        /// Whole selection visible. The main thumb spans start to end in the tick strip, from
        /// ThumbAxisOffset down to just above the tick labels. Each edge handler is centred on its
        /// edge by half its width and runs from ThumbAxisOffset down to the horizontal scroller.
        /// Both left handlers get the same rect.
        /// </summary>
        private void ArrangeSelectionControlNoClip(Size finalSize, TimeRangeData rangeDataValue)
        {
            double fullwidth = finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth;

            double thumbAreaOffset = ThumbAxisOffset;
            int horizontalScrollBarHeightOffset = 0;
            double starLocOffset = GetTickPos(rangeDataValue.Start, ViewRangeData, fullwidth);
            double endLocOffset = GetTickPos(rangeDataValue.End, ViewRangeData, fullwidth);
            double handlerWidth = _leftSelectionHandler.Width;
            double shiftHeight = thumbAreaOffset + horizontalScrollBarHeightOffset;
            double trackH = finalSize.Height - ThumbAxisOffset - horizontalScrollBarHeightOffset - ScrollerHorizontalHeight;
            double totalH = finalSize.Height;
            double realScrollBarHeight = ScrollerHorizontalHeight;

            double tickWidth = GetTickWidth(rangeDataValue, ViewRangeData, fullwidth);
            double tickStartPoint = InformationAreaWidth + starLocOffset;

            SetVisible(_mainSelectionThumb1, Visibility.Visible);
            SetVisible(_leftSelectionHandler, Visibility.Visible);
            SetVisible(_leftSelectionHandler2, Visibility.Visible);
            SetVisible(_rightSelectionHandler, Visibility.Visible);
            _mainSelectionThumb1.Arrange(new Rect(tickStartPoint, ThumbAxisOffset, tickWidth, TickAreaHeight - ThumbAxisOffset - TickAreaFontOffset));
            _leftSelectionHandler.Arrange(new Rect(InformationAreaWidth + starLocOffset - handlerWidth / 2, shiftHeight, handlerWidth, trackH));
            _leftSelectionHandler2.Arrange(new Rect(InformationAreaWidth + starLocOffset - handlerWidth / 2, shiftHeight, handlerWidth, trackH));
            _rightSelectionHandler.Arrange(new Rect(InformationAreaWidth + endLocOffset - handlerWidth / 2, shiftHeight, handlerWidth, trackH));
        }

        /// <summary>
        /// Selection begins before the view. The main thumb runs from the track's left edge to the
        /// selection end, and only the right handler is shown, since the start is off-screen.
        /// Example: view 10..20 and selection 5..12 give a thumb covering 2 time units. If the
        /// visible width is not positive, every thumb is hidden.
        /// </summary>
        private void ArrangeSelectionControlWithLeftClip(Size finalSize, TimeRangeData rangeDataValue)
        {
            double fullwidth = finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth;

            double thumbAreaOffset = ThumbAxisOffset;
            int horizontalScrollBarHeightOffset = 0;
            double starLocOffset = GetTickPos(rangeDataValue.Start, ViewRangeData, fullwidth);
            double endLocOffset = GetTickPos(rangeDataValue.End, ViewRangeData, fullwidth);
            double handlerWidth = _leftSelectionHandler.Width;
            double shiftHeight = thumbAreaOffset + horizontalScrollBarHeightOffset;
            double trackH = finalSize.Height - ThumbAxisOffset - horizontalScrollBarHeightOffset - ScrollerHorizontalHeight;
            double totalH = finalSize.Height;
            double realScrollBarHeight = ScrollerHorizontalHeight;

            double tickWidth = GetTickLen(rangeDataValue.End - ViewRangeData.Start, ViewRangeData, fullwidth);
            if (tickWidth > 0)
            {
                double tickStartPoint = InformationAreaWidth;
                SetVisible(_mainSelectionThumb1, Visibility.Visible);
                SetVisible(_leftSelectionHandler, Visibility.Hidden);
                SetVisible(_leftSelectionHandler2, Visibility.Hidden);
                SetVisible(_rightSelectionHandler, Visibility.Visible);
                _mainSelectionThumb1.Arrange(new Rect(tickStartPoint, ThumbAxisOffset, tickWidth, TickAreaHeight - ThumbAxisOffset - TickAreaFontOffset));
                _rightSelectionHandler.Arrange(new Rect(InformationAreaWidth + endLocOffset - handlerWidth / 2, shiftHeight, handlerWidth, trackH));
            }
            else
            {
                SetVisible(_mainSelectionThumb1, Visibility.Hidden);
                SetVisible(_leftSelectionHandler, Visibility.Hidden);
                SetVisible(_leftSelectionHandler2, Visibility.Hidden);
                SetVisible(_rightSelectionHandler, Visibility.Hidden);
            }
        }

        /// <summary>
        /// Selection ends after the view. The main thumb runs from the start for the visible
        /// length, the view end minus the selection start, and the right handler is hidden. If that
        /// width is not positive, every thumb is hidden.
        /// </summary>
        private void ArrangeSelectionControlWithRightClip(Size finalSize, TimeRangeData rangeDataValue)
        {
            double fullwidth = finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth;

            double thumbAreaOffset = ThumbAxisOffset;
            int horizontalScrollBarHeightOffset = 0;
            double starLocOffset = GetTickPos(rangeDataValue.Start, ViewRangeData, fullwidth);
            double endLocOffset = GetTickPos(rangeDataValue.End, ViewRangeData, fullwidth);
            double handlerWidth = _leftSelectionHandler.Width;
            double shiftHeight = thumbAreaOffset + horizontalScrollBarHeightOffset;
            double trackH = finalSize.Height - ThumbAxisOffset - horizontalScrollBarHeightOffset - ScrollerHorizontalHeight;
            double totalH = finalSize.Height;
            double realScrollBarHeight = ScrollerHorizontalHeight;

            double tickWidth = GetTickLen(ViewRangeData.End - rangeDataValue.Start, ViewRangeData, fullwidth);
            double tickStartPoint = InformationAreaWidth + starLocOffset;
            if (tickWidth > 0)
            {
                SetVisible(_mainSelectionThumb1, Visibility.Visible);
                SetVisible(_leftSelectionHandler, Visibility.Visible);
                SetVisible(_leftSelectionHandler2, Visibility.Visible);
                SetVisible(_rightSelectionHandler, Visibility.Hidden);
                _mainSelectionThumb1.Arrange(new Rect(tickStartPoint, ThumbAxisOffset, tickWidth, TickAreaHeight - ThumbAxisOffset - TickAreaFontOffset));
                _leftSelectionHandler.Arrange(new Rect(InformationAreaWidth + starLocOffset - handlerWidth / 2, shiftHeight, handlerWidth, trackH));
                _leftSelectionHandler2.Arrange(new Rect(InformationAreaWidth + starLocOffset - handlerWidth / 2, shiftHeight, handlerWidth, trackH));
                _rightSelectionHandler.Arrange(new Rect(InformationAreaWidth + endLocOffset - handlerWidth / 2, shiftHeight, handlerWidth, trackH));
            }
            else
            {
                SetVisible(_mainSelectionThumb1, Visibility.Hidden);
                SetVisible(_leftSelectionHandler, Visibility.Hidden);
                SetVisible(_leftSelectionHandler2, Visibility.Hidden);
                SetVisible(_rightSelectionHandler, Visibility.Hidden);
            }
        }

        /// <summary>
        /// Selection covers the whole view. Only the main thumb is shown, stretched across the full
        /// track width; the edge handlers are hidden and left where they were last arranged.
        /// </summary>
        private void ArrangeSelectionControlWithBothClip(Size finalSize, TimeRangeData rangeDataValue)
        {
            double fullwidth = finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth;

            double thumbAreaOffset = ThumbAxisOffset;
            int horizontalScrollBarHeightOffset = 0;
            double starLocOffset = GetTickPos(rangeDataValue.Start, ViewRangeData, fullwidth);
            double endLocOffset = GetTickPos(rangeDataValue.End, ViewRangeData, fullwidth);
            double handlerWidth = _leftSelectionHandler.Width;
            double shiftHeight = thumbAreaOffset + horizontalScrollBarHeightOffset;
            double trackH = finalSize.Height - ThumbAxisOffset - horizontalScrollBarHeightOffset - ScrollerHorizontalHeight;
            double totalH = finalSize.Height;
            double realScrollBarHeight = ScrollerHorizontalHeight;

            double tickWidth = fullwidth;
            double tickStartPoint = InformationAreaWidth;
            SetVisible(_mainSelectionThumb1, Visibility.Visible);
            SetVisible(_leftSelectionHandler, Visibility.Hidden);
            SetVisible(_leftSelectionHandler2, Visibility.Hidden);
            SetVisible(_rightSelectionHandler, Visibility.Hidden);
            _mainSelectionThumb1.Arrange(new Rect(tickStartPoint, ThumbAxisOffset, tickWidth, TickAreaHeight - ThumbAxisOffset - TickAreaFontOffset));
        }

        #endregion

        #region SelectionControl Time Range Update && Absorb

        /// <summary>
        /// Snapshots the nodes that a drag will move. The descendants are refreshed from _pairs.
        /// Each node that GetNodesGroupChildNotTogether returns for the effect range is matched by
        /// reference to its pair and stored with its range at drag start; unmatched nodes are
        /// skipped. The combined range's duration, rounded to 4 decimals, and its start become the
        /// base that UpdateTempSelectionControlNodes scales from.
        /// </summary>
        private void LoadTempSelectionControlNodes()
        {
            if (EffectRange == null)
            {
                _tempSelectionControlNodes = null;
                return;
            }
            _tempDesendants = GetDesendants(_pairs);
            // With no descendants it returns before the snapshot is built, so the snapshot stays
            // null, and the base values keep whatever they held before.
            if (_tempDesendants == null)
            {
                return;
            }
            _tempSelectionControlNodes = new List<Tuple<XNodePair, TimeRangeData>>();
            var nodes = _sequence.GetNodesGroupChildNotTogether(EffectRange);
            foreach (var node in nodes)
            {
                var matched = _tempDesendants.FirstOrDefault(n => n.Node == node);
                if (matched == null)
                {
                    continue;
                }
                _tempSelectionControlNodes.Add(new Tuple<XNodePair, TimeRangeData>(matched, matched.Node.GetTimeRangeData()));
            }
            TimeRangeData rangeData = XNode.GetNodesRange(nodes);
            _tempSelectionControlNodeDuration = Math.Round(rangeData.GetDuration(),4);
            _tempSelectionControlNodeMin = rangeData.Start;
        }
        /// <summary>
        /// Maps each snapshotted node from the base span onto rangeData in proportion, always from
        /// the ranges captured at drag start, so repeated deltas do not build on each other.
        /// Example: base 10..20, node 12..15 and new range 30..50 give ratios 0.2 and 0.5, so the
        /// node becomes 34..40. It returns null without changes when there is no snapshot, when the
        /// base is non-zero but under MinInterval, or when the start marker is -1.
        /// </summary>
        private IEnumerable<TimeRangeData> UpdateTempSelectionControlNodes(TimeRangeData rangeData)
        {
            if (_tempSelectionControlNodes == null)
            {
                return null;
            }
            if (_tempSelectionControlNodeDuration < MinInterval
                && _tempSelectionControlNodeDuration != 0)
            {
                return null;
            }
            if (_tempSelectionControlNodeMin < 0)
            {
                return null;
            }
            var baseRange = rangeData.GetDuration();
            var nodeBase = _tempSelectionControlNodeDuration;
            var oldRange = _tempSelectionControlNodeMin;
            if (nodeBase != 0)
            {
                foreach (var pair in _tempSelectionControlNodes)
                {
                    XNodePair node = pair.Item1;
                    TimeRangeData nodeRange = pair.Item2;
                    var dur1 = ValueDiv(nodeRange.GetDuration(), baseRange);
                    var nodeStartRatio = ValueDiv(nodeRange.Start - oldRange, nodeBase);
                    var nodeEndRatio = ValueDiv(nodeRange.End - oldRange, nodeBase);
                    var nodeStart = rangeData.Start + ValueMulti(baseRange, nodeStartRatio);
                    var nodeEnd = rangeData.Start + ValueMulti(baseRange, nodeEndRatio);
                    var newNodeRange = new TimeRangeData(nodeStart, nodeEnd);
                    node.Node.SetTimeRangeData(newNodeRange);
                }
            }
            else
            {
                foreach (var pair in _tempSelectionControlNodes)
                {
                    pair.Item1.Node.SetTimeRangeData(rangeData);
                }
            }
            return _tempSelectionControlNodes
                .Select(n => n.Item1.Node.GetTimeRangeData())
                .ToArray();
        }

        /// <summary>
        /// Product that returns exactly 0 whenever either factor is 0.
        /// </summary>
        private static double ValueMulti(double dur, double nodeStartRatio)
        {
            if (nodeStartRatio == 0)
            {
                return 0;
            }
            if (dur == 0)
            {
                return 0;
            }
            return dur * nodeStartRatio;
        }

        /// <summary>
        /// Quotient that returns 0 for a zero numerator, so 0/0 gives 0 rather than NaN. The only
        /// caller that uses the result divides by the base span after checking that it is non-zero.
        /// </summary>
        private static double ValueDiv(double a, double b)
        {
            if (a == 0)
            {
                return 0;
            }
            return a / b;
        }
        #endregion
        #region SelectionControl Arrange Pure WPF Method

        /// <summary>
        /// Shows or hides a thumb through its Clip rather than its Visibility. Visible removes the
        /// clip, and any other value installs a fixed rectangle clip. The thumb keeps its arranged
        /// rect either way.
        /// </summary>
        private void SetVisible(FrameworkElement control, Visibility visibility)
        {
            switch (visibility)
            {
                case Visibility.Visible:
                    control.Clip = null;
                    break;
                case Visibility.Hidden:
                case Visibility.Collapsed:
                default:
                    control.Clip = new RectangleGeometry(new Rect(30, 30, 30, 30));
                    break;
            }
        }
        #endregion
        #region Refresh Nodes

        /// <summary>
        /// Style applied to every item label control in _pairs through OnInformationStyleChanged.
        /// </summary>
        public Style InformationStyle
        {

            get { return (Style)GetValue(InformationStyleProperty); }
            set { SetValue(InformationStyleProperty, value); }
        }

        /// <summary>
        /// Overwrites the Style of each pair's control with the given style, even when it is null.
        /// </summary>
        private void OnInformationStyleChanged(Style style)
        {
            foreach (var pair in _pairs)
            {
                pair.Control.Style = style;
            }
        }

        #endregion


        #region TagItem Area

        public event EventHandler OnTagPosUpdated;

        /// <summary>
        /// Style for tag markers. OnTagItemConatinerStyleChange pushes a new value to the existing
        /// tags, and CreateTag gives it to new ones.
        /// </summary>
        public Style TagItemConatinerStyle
        {

            get { return (Style)GetValue(TagItemConatinerStyleProperty); }
            set { SetValue(TagItemConatinerStyleProperty, value); }
        }


        public void LoadTagPanel()
        {

        }

        /// <summary>
        /// Property-changed callback. It ignores senders that are not this panel type, sets the new
        /// style on every tag in the tag layer (null if the value is not a Style), and then re-runs
        /// tag arrangement with the panel's current ActualWidth and ActualHeight.
        /// </summary>
        private static void OnTagItemConatinerStyleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = d as XInteractivePanel;
            if (panel == null)
            {
                return;
            }
            foreach (var tag in panel._tagsLayer)
            {
                tag.Style = e.NewValue as Style;
            }
            panel.ArrangeTagPanel(new Size(panel.ActualWidth, panel.ActualHeight));
        }

        /// <summary>
        /// Creates a tag marker already set to the current container style.
        /// </summary>
        private XTagItem CreateTag()
        {
            return new XTagItem
            {
                Style = TagItemConatinerStyle
            };
        }
        #endregion
    }
}
