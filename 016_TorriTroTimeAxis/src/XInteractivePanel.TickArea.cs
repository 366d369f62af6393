/*
 * Drives the interactive parts of a timeline panel: a video wallpaper, the current-time controls
 * in the tick strip, highlight frames over selected effects, and separators around expanded
 * groups. Every pointer position in the tick strip is turned into a tick by GetTickByLen against
 * ViewRangeData. Clicks set CurrentTime directly. Thumb drags also snap to absorb points and wake
 * a background thread that scrolls the view while the pointer is outside the strip. Setting
 * EffectRange filters the requested UIDs against the sequence, builds one Border per surviving
 * UID, and the arrange pass later places each over its visible row. UpdateGroupSpliters must run
 * before ArrangeGroupSpliterLayer so the separator controls line up with the recorded row indexes.
 */
namespace TorriTro.TimeAxis
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using WpfAnimatedGif;
    using ThreadState = System.Threading.ThreadState;

    public partial class XInteractivePanel : Panel
    {   
        #region wallpaper
        public void AddWallpaperVideo(Uri wallpaperUri)
        {
            // Records the mode, then clears and hides the image so that only the media element
            // shows; playback starts at once rather than waiting for a later call.
            _wallpaperType = WallpaperType.Video;

            _mediaElement.Source = wallpaperUri;
            _image.Source = null;

            _image.Visibility = Visibility.Collapsed;
            _mediaElement.Visibility = Visibility.Visible;
            _mediaElement.Play();
        }
        #endregion

        #region current time setter control
        public void SetTickAreaBackground(Brush brush)
        {
            // The border only exists after LoadCurrentTimeControl has run, so earlier calls are
            // silently ignored.
            if (_tickAreaBorder1 == null)
            {
                return;
            }
            _tickAreaBorder1.Background = brush;
        }

        public void SetTickAreaOpacity(double opacity)
        {
            // Same guard as the background setter: a no-op until the tick-area border has been
            // created.
            if (_tickAreaBorder1 == null)
            {
                return;
            }
            _tickAreaBorder1.Opacity = opacity;
        }

        public double CurrentTime
        {
            // Plain dependency-property wrapper; the drag, click and auto-scroll paths all write
            // through this setter.
            get { return (double)GetValue(CurrentTimeProperty); }
            set { SetValue(CurrentTimeProperty, value); }
        }
        public bool LockCurrentTime
        {
            get { return (bool)GetValue(LockCurrentTimeProperty); }
            set { SetValue(LockCurrentTimeProperty, value); }
        }
        public event EventHandler<double> OnCurrentTimeChanged;
        public event EventHandler<double> OnTickAreaRightClick;

        /// <summary>
        /// Builds the two thumbs from the theme dictionary and the tick-area border, puts each into
        /// its drawing layer and registers it as a visual child, then wires the drag and mouse
        /// handlers. Both thumbs share the same three drag handlers, so dragging either one behaves
        /// identically. The auto-scroll thread is only created here; it is started lazily by the
        /// first drag.
        /// </summary>
        private void LoadCurrentTimeControl()
        {
            Uri controlUri = new Uri("pack://application:,,,/TorriTro.TimeAxis;component/Themes/XInteractivePanel_CurrentTimeControl.xaml");
            ResourceDictionary res = new ResourceDictionary() { Source = controlUri };
            string thumbRes = "FB_XInteractivePanel_CurrentTimeControl_ThumbStyle";
            string handlerRes = "FB_XInteractivePanel_CurrentTimeControl_HandlerStyle";
            Style thumbStyle = res[thumbRes] as Style;
            Style handlerStyle = res[handlerRes] as Style;
            _currentTimeThumb = new Thumb() { Style = thumbStyle };
            _currentTimeHandler = new Thumb() { Style = handlerStyle };
            _tickAreaBorder1 = new Border() { Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5EDFB"))};
            _secondaryMaskLayer0.Add(_currentTimeThumb);
            _verticalSelectionRangeLayer.Add(_currentTimeHandler);
            _backgroundLayer.Add(_tickAreaBorder1);
            AddVisualChild(_currentTimeThumb);
            AddVisualChild(_currentTimeHandler);
            AddVisualChild(_tickAreaBorder1);

            _currentTimeThumb.DragStarted += _currentTimeThumb_DragStarted;
            _currentTimeThumb.DragDelta += _currentTimeThumb_DragDelta; ;
            _currentTimeHandler.DragStarted += _currentTimeThumb_DragStarted;
            _currentTimeHandler.DragDelta += _currentTimeThumb_DragDelta;
            _currentTimeThumb.DragCompleted += _currentTimeThumb_DragCompleted;
            _currentTimeHandler.DragCompleted += _currentTimeThumb_DragCompleted;
            _tempCurrentTimeUpdateMouseThread = new Thread(CurrentTimeUpdateMouseThreadMethod);
            _tickAreaBorder1.MouseLeftButtonDown += _tickAreaBorder_MouseLeftButtonDown;
            _tickAreaBorder1.MouseLeftButtonUp += _tickAreaBorder_MouseLeftButtonUp;
            _tickAreaBorder1.MouseMove += _tickAreaBorder_MouseMove;
            // Both thumbs start collapsed, so only the tick-area border takes input at first;
            // ArrangeCurrentTimeControl shows them while CurrentTime is in view.
            _currentTimeThumb.Visibility = Visibility.Collapsed;
            _currentTimeHandler.Visibility = Visibility.Collapsed;
        }


        private void _tickAreaBorder1_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Border))
            {
                return;
            }
            // Converts the pointer's X into a tick the same way the left-click path does, but only
            // reports it through OnTickAreaRightClick; CurrentTime is left untouched. Negative
            // ticks, from a point left of the tick area, are clamped to 0.
            Point p = Mouse.GetPosition(this);
            double len = p.X - InformationAreaWidth;
            double width = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
            double currentTick = GetTickByLen(len, width, ViewRangeData);
            currentTick = Math.Max(0, currentTick);
            OnTickAreaRightClick?.Invoke(this, currentTick);
        }

        private void _tickAreaBorder_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only while the left button is held. Thanks to the capture taken on button-down,
            // moves still arrive when the pointer leaves the border. There is no upper clamp here,
            // so a pointer past the right edge can set a tick beyond the view's End.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            if (!(sender is Border))
            {
                return;
            }
            Point p = Mouse.GetPosition(this);
            double len = p.X - InformationAreaWidth;
            double width = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
            double currentTick = GetTickByLen(len, width, ViewRangeData);
            currentTick = Math.Max(0, currentTick);
            CurrentTime = currentTick;
            OnCurrentTimeChanged?.Invoke(this, currentTick);
        }

        private void _tickAreaBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Border border))
            {
                return;
            }
            // Releases the capture taken on button-down, then commits the final pointer position
            // as the current time.
            border.ReleaseMouseCapture();

            Point p = Mouse.GetPosition(this);
            double len = p.X - InformationAreaWidth;
            double width = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
            double currentTick = GetTickByLen(len, width, ViewRangeData);
            currentTick = Math.Max(0, currentTick);
            CurrentTime = currentTick;
            OnCurrentTimeChanged?.Invoke(this, currentTick);
        }

        private void _tickAreaBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Border border))
            {
                return;
            }
            // Capturing the mouse keeps MouseMove and MouseLeftButtonUp routed to this border even
            // if the pointer leaves it mid-drag.
            border.CaptureMouse();

            Point p = Mouse.GetPosition(this);
            double len = p.X - InformationAreaWidth;
            double width = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
            double currentTick = GetTickByLen(len, width, ViewRangeData);
            currentTick = Math.Max(0, currentTick);
            CurrentTime = currentTick;
            OnCurrentTimeChanged?.Invoke(this, currentTick);
        }

        //currentTimeUpdateMouseThread can't be abort so get a instance method to do this
        public void ReleaseTempUpdateMouseThread()
        {
            // The flag is set first so that, once the thread is resumed or started, it returns at
            // the top of its loop. If it is sleeping between scroll steps, it returns after that
            // sleep. The spin then blocks the caller until the thread reports Stopped. A stopped
            // thread is neither waiting nor Unstarted, so later drags leave it alone and
            // auto-scroll stays off afterwards.
            _tempCurrentTimeUpdateMouseThreadAbortFlag = true;
            if (_tempCurrentTimeUpdateMouseThread.ThreadState == ThreadState.WaitSleepJoin)
            {
                _tempCurrentTimeUpdateMouseThreadWake.Set();
            }
            else if (_tempCurrentTimeUpdateMouseThread.ThreadState == ThreadState.Unstarted)
            {
                _tempCurrentTimeUpdateMouseThread.Start();
            }
            do
            {
            }
            while (_tempCurrentTimeUpdateMouseThread.ThreadState != ThreadState.Stopped);
        }

        /// <summary>
        /// The worker loop runs for the thread's whole life. It parks itself on its wake event
        /// whenever there is no live drag, meaning no token source or a cancelled one, and is woken by
        /// DragStarted or ReleaseTempUpdateMouseThread. During a drag it runs one scroll step on
        /// the UI thread through the synchronous Dispatcher.Invoke, then sleeps
        /// TempUpdateMouseThreadInterval.
        /// </summary>
        private void CurrentTimeUpdateMouseThreadMethod()
        {
            while (true)
            {
                if (_tempCurrentTimeUpdateMouseThreadAbortFlag)
                {
                    return;
                }
                if (_tempCurrentTimeUpdateMouseThreadCancellationTokenSource == null || _tempCurrentTimeUpdateMouseThreadCancellationTokenSource.IsCancellationRequested)
                {
                    //pause
                    _tempCurrentTimeUpdateMouseThreadWake.WaitOne();
                }
                else
                {
                    //do auto scroll
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Point p = Mouse.GetPosition(this);
                        double len = p.X - InformationAreaWidth;
                        double width = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
                        double currentTick = GetTickByLen(len, width, ViewRangeData);
                        currentTick = Math.Min(_tempMaxDuration, Math.Max(0, currentTick));
                        // When the pointer is inside the tick area, DragDelta already tracks it,
                        // so this step does nothing.
                        if (len >= 0 && len <= width)
                        {
                            return;
                        }
                        CurrentTime = currentTick;
                        // Left of the area, the view is moved so that it starts at the clamped
                        // tick while keeping its duration. Example: view 20..30, area 600 wide,
                        // pointer 60 px to the left gives k = -0.1, tick 19, and a new view of
                        // 19..29. The next step recomputes against the new view and gives 18, so
                        // the view keeps sliding by about one tenth of its duration per interval
                        // while the pointer stays put. Near _tempMaxDuration the end is capped,
                        // which can shorten the view.
                        if (len < 0)
                        {
                            double viewDuration = ViewRangeData.GetDuration();
                            double start = Math.Max(0,currentTick - viewDuration * 0);
                            double end = Math.Min(_tempMaxDuration, start + viewDuration);
                            ViewRangeData = new TimeRangeData(start, end);
                        }
                        else if(len > width)
                        {
                            // Right of the area, the view instead ends at the clamped tick, and
                            // its start is pulled back by one view duration but never below 0.
                            double viewDuration = ViewRangeData.GetDuration();
                            double end = Math.Min(_tempMaxDuration,currentTick + viewDuration * 0);
                            double start = Math.Max(0, end - viewDuration);
                            ViewRangeData = new TimeRangeData(start, end);
                        }
                    });
                    Thread.Sleep(TempUpdateMouseThreadInterval);
                }
            }
        }

        /// <summary>
        /// Ignores pointer positions outside the tick area, which are left to the auto-scroll
        /// thread. Inside it, the tick snaps to the closest absorb point when
        /// TryGetClosestAutoAbsorbTick finds one, and is then clamped to 0.._tempMaxDuration.
        /// </summary>
        private void _currentTimeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point p = Mouse.GetPosition(this);
            double len = p.X - InformationAreaWidth;
            double width = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
            double currentTick = GetTickByLen(len, width, ViewRangeData);
            if (len < 0 || len > width)
            {
                return;
            }
            if(TryGetClosestAutoAbsorbTick(currentTick,width,ViewRangeData,out var pair))
            {
                currentTick = pair.Target;
            }
            currentTick = Math.Min(_tempMaxDuration, Math.Max(0, currentTick));
            CurrentTime = currentTick;
            OnCurrentTimeChanged?.Invoke(this, currentTick);
        }

        /*It's a math problem:
         * ActiveRange = ViewRangeData.End - ViewRangeData.Start;
         * OffsetRange = CurrentTick - ViewRangeData.Start;
         * PortionViewActiveWidth = x;
         * PortionViewOffsetWidth = offsetX
         * 
         * ActiveRange / (OffsetRange - ViewRangeData.Start) = ViewActiveWidth / PortionViewActiveWidth
         * PortionViewActiveWidth = ViewActiveWidth * (OffsetRange - ViewRangeData.Start) / ActiveRange;
        */
        public double GetTickByLen(double len, double activeWidth, TimeRangeData timeRange)
        {
            // Linear map from pixels to ticks. Example: len 150 in an active width of 600 over a
            // range of 10..50 gives k = 0.25, which maps to 0.25 * 40 + 10 = 20. A negative len
            // gives a tick before Start, and len past the width gives one after End. With an
            // active width of 0 the double division yields infinity or NaN.
            var k = len / activeWidth;
            var activeRange = timeRange.End - timeRange.Start;
            return  k * activeRange + timeRange.Start;
        }

        private void _currentTimeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (!(sender is Thumb thumb))
            {
                return;
            }
            thumb.CaptureMouse();

            // The maximum duration is cached once per drag; every clamp in DragDelta and in the
            // auto-scroll step uses this value, not a fresh one.
            _tempMaxDuration = GetMaxDuration();
            // A fresh, uncancelled token source is what lets the worker loop leave its suspended
            // branch. It is then resumed if it parked itself earlier, or started if this is the
            // first drag.
            _tempCurrentTimeUpdateMouseThreadCancellationTokenSource = new CancellationTokenSource();
            if (_tempCurrentTimeUpdateMouseThread.ThreadState == ThreadState.WaitSleepJoin)
            {
                _tempCurrentTimeUpdateMouseThreadWake.Set();
            }
            else if (_tempCurrentTimeUpdateMouseThread.ThreadState == ThreadState.Unstarted)
            {
                _tempCurrentTimeUpdateMouseThread.Start();
            }
            // When a selection range exists, its two edges are added as absorb points so the thumb
            // can snap to them during this drag.
            if (SelectionRangeData != null)
            {
                UpdateAbsorbPointsInclude(new double[] { SelectionRangeData.Value.Start, SelectionRangeData.Value.End });
            }
        }

        private void _currentTimeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (!(sender is Thumb thumb))
            {
                return;
            }
            thumb.ReleaseMouseCapture();
            // Cancelling makes the worker suspend itself on its next pass. The event is raised
            // once more with the final CurrentTime, which may have been set by snapping or
            // auto-scroll rather than by the last delta.
            _tempCurrentTimeUpdateMouseThreadCancellationTokenSource.Cancel();

            OnCurrentTimeChanged?.Invoke(this, CurrentTime);
        }

        private void ArrangeCurrentTimeControl(Size finalSize)
        {
            double thumbVerticalAxialOffset = ThumbAxisOffset;
            // The tick strip sits to the right of the information area and above the rows, with
            // height ThumbAxisOffset. The early return matters because a Rect with a negative
            // width throws, which would happen while the panel is narrower than the side areas.
            double validTickAreaWidth = finalSize.Width - ScrollerVerticalWidth-InformationAreaWidth;
            double tickPos = GetTickPos(CurrentTime, ViewRangeData, validTickAreaWidth);
            if(validTickAreaWidth<0)
            {
                return;
            }
            _tickAreaBorder1.Arrange(new Rect(InformationAreaWidth, 0, validTickAreaWidth, ThumbAxisOffset));
            // The marker shows only while CurrentTime lies in the view: its head stands in the
            // tick strip, its line runs from there down to the horizontal scroller.
            Visibility markerVisibility = tickPos >= 0 && tickPos <= validTickAreaWidth ? Visibility.Visible : Visibility.Collapsed;
            _currentTimeThumb.Visibility = markerVisibility;
            _currentTimeHandler.Visibility = markerVisibility;
            double markerX = InformationAreaWidth + tickPos;
            double lineHeight = Math.Max(0, finalSize.Height - thumbVerticalAxialOffset - ScrollerHorizontalHeight);
            _currentTimeThumb.Arrange(new Rect(markerX - _currentTimeThumb.Width / 2, 0, _currentTimeThumb.Width, thumbVerticalAxialOffset));
            _currentTimeHandler.Arrange(new Rect(markerX - _currentTimeHandler.Width / 2, thumbVerticalAxialOffset, _currentTimeHandler.Width, lineHeight));
        }

        #endregion

        public SolidColorBrush SelectFrameBackground
        {
            get { return (SolidColorBrush)GetValue(SelectFrameBackgroundProperty); }
            set { SetValue(SelectFrameBackgroundProperty, value); }
        }


        /// <summary>
        /// The setter does not store the value as given: OnEffectRangeChanged keeps only the
        /// filtered result. The getter can therefore return null, or an array with duplicates and
        /// unknown UIDs removed and negated group UIDs appended. The selection-changed event is
        /// raised on every assignment, even when nothing changes.
        /// </summary>
        public int[] EffectRange
        {
            get { return _effectRange; }
            set
            {
                OnEffectRangeChanged(value);
                OnEffectRangeSelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public event EventHandler OnEffectRangeSelectionChanged;


        /// <summary>
        /// Creates the translucent gray range frame in the vertical-selection layer and the styled
        /// move/insert marker in the top-most layer. Both start collapsed, and the marker gets an
        /// initial 1x1 rect just off the top-left corner until it is positioned for real.
        /// </summary>
        private void LoadEffectRangeSelectionFrame()
        {
            Uri controlUri = new Uri("pack://application:,,,/TorriTro.TimeAxis;component/Themes/XInteractivePanel_EffectRange.xaml");
            ResourceDictionary res = new ResourceDictionary() { Source = controlUri };
            string styleRes = "FB_XInteractivePanel_MoveInsertFrame_DefaultStyle";
            _selectionFrame = new Border() { Visibility = Visibility.Collapsed};
            _selectionFrame.BorderThickness = new Thickness(1);
            _selectionFrame.BorderBrush = Brushes.Gray;
            _selectionFrame.Background = Brushes.DarkGray;
            _selectionFrame.Opacity = 0.5;
            _verticalSelectionRangeLayer.Add(_selectionFrame);
            AddVisualChild(_selectionFrame);

            _moveInsertFrame = new Control() { Style = res[styleRes] as Style, Visibility = Visibility.Collapsed  };
            _moveInsertFrame.Arrange(new Rect(-5, -5, 1, 1));
            _topMostLayer.Add(_moveInsertFrame);
            AddVisualChild(_moveInsertFrame);
        }
        private Border CreateSelectFrame()
        {
            // The brush is read once, when the frame is created.
            return new Border() { Opacity = 0.2, Background = SelectFrameBackground };
        }
        /// <summary>
        /// LoadEffectRangeFrame always empties _horizontalSelectionRangeLayer before returning, so
        /// curFrameCount is 0 when it is read below. Afterwards exactly one new frame is built for
        /// each filtered UID, and its index in the layer matches the UID's index in _effectRange.
        /// </summary>
        private void OnEffectRangeChanged(int[] effectRange)
        {
            _effectRange = LoadEffectRangeFrame(ref _sequence, effectRange);

            int curFrameCount = _horizontalSelectionRangeLayer.Count;
            int frameCount = _effectRange == null ? 0 : _effectRange.Length;

            if (_effectRange == null)
            {
                for (int i = 0; i < curFrameCount; i++)
                {
                    Border border = _horizontalSelectionRangeLayer[i];
                    RemoveVisualChild(border);
                    DisposeFrameBorder(border);
                }
                _horizontalSelectionRangeLayer.Clear();
            }

            if (curFrameCount == frameCount)
            {
                //NOTE: 对于Visual类型，由于不在逻辑树中更新绘制指令集，因此在ArrangeOverride重写之前，必须要先调用Arrange方法，否则ArrangeOverride不会被调用，以至于ContentVisual为null导致VisualCount为0
                InvalidateArrange();
                return;
            }

            // Grow or shrink the layer to frameCount. New frames get the forwarding mouse
            // handlers, and frames removed from the end have them detached, so each layer index
            // keeps pairing with the same _effectRange index.
            if (curFrameCount < frameCount)
            {
                int addedCount = frameCount - curFrameCount;
                for (int i = 0; i < addedCount; i++)
                {
                    Border newframe = CreateSelectFrame();
                    _horizontalSelectionRangeLayer.Add(newframe);
                    AddNewFrameBorder(newframe);
                    AddVisualChild(newframe);
                }
            }
            else
            {
                int removedCount = curFrameCount - frameCount;
                for (int i = 0; i < removedCount; i++)
                {
                    var lastChild = _horizontalSelectionRangeLayer[_horizontalSelectionRangeLayer.Count - 1];
                    _horizontalSelectionRangeLayer.RemoveAt(_horizontalSelectionRangeLayer.Count - 1);
                    RemoveVisualChild(lastChild);
                    DisposeFrameBorder(lastChild);
                }
            }
            //NOTE: 对于Visual类型，由于不在逻辑树中更新绘制指令集，因此在ArrangeOverride重写之前，必须要先调用Arrange方法，否则ArrangeOverride不会被调用，以至于ContentVisual为null导致VisualCount为0
            InvalidateArrange();
        }

        /// <summary>
        /// Clicks and drags on a highlight frame are forwarded to the track panel's handlers, so
        /// pressing on a selected row acts like pressing the row beneath it. DisposeFrameBorder
        /// must detach exactly these three handlers.
        /// </summary>
        private void AddNewFrameBorder(Border border)
        {
            border.MouseLeftButtonDown += _triggerTrackPanel_MouseLeftButtonDown;
            border.MouseLeftButtonUp += _triggerTrackPanel_MouseLeftButtonUp;
            border.MouseMove += _triggerTrackPanel_MouseMove;
        }

        private void DisposeFrameBorder(Border border)
        {
            border.MouseLeftButtonDown -= _triggerTrackPanel_MouseLeftButtonDown;
            border.MouseLeftButtonUp -= _triggerTrackPanel_MouseLeftButtonUp;
            border.MouseMove -= _triggerTrackPanel_MouseMove;
        }

        private void Newframe_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private int[] LoadEffectRangeFrame(ref XSequence sequence, int[] effectRange)
        {
            // The unity value and the group UID are reset before any early return, so a null or
            // empty input leaves them as Unknown and 0.
            _tempEffectRangeUnityValue = EffectRangeUnityEnum.Unknown;
            _tempEffectRangeUnityGroupUID = 0;
            ClearEffectRangeFrame();
            if (sequence == null)
            {
                return null;
            }
            if (sequence.Nodes == null)
            {
                return null;
            }
            if (sequence.Nodes.Count == 0)
            {
                return null;
            }
            if (effectRange == null)
            {
                return null;
            }
            if (effectRange.Length == 0)
            {
                return null;
            }
            int effectCount = effectRange.Length;
            //collect uid not null effects distinctly
            List<int> validEffects = new List<int>(effectCount);
            HashSet<int> nodeSaver = new HashSet<int>(effectCount);
            Dictionary<int, int> groupMap = new Dictionary<int, int>(effectCount);
            Dictionary<int, bool> groupExtendInfo = new Dictionary<int, bool>(effectCount);//as group lock

            // groupMap encodes each UID's role: a plain top-level node maps to -1, a top-level
            // group maps to its own negated UID, and a group child maps to its parent's UID.
            // Dictionary.Add throws if the same UID appears twice anywhere in the sequence.
            int nodeCount = sequence.Nodes.Count;
            for (int i = 0; i < nodeCount; i++)
            {
                XNode node = sequence.Nodes[i];
                nodeSaver.Add(node.UID);
                if (node is XGroup)
                {
                    groupMap.Add(node.UID, -node.UID);
                    groupExtendInfo.Add(node.UID, (node as XGroup).IsExtend);
                    XGroup group = node as XGroup;
                    foreach (var effect in group.Children)
                    {
                        nodeSaver.Add(effect.UID);
                        groupMap.Add(effect.UID, group.UID);
                    }
                }
                else
                {
                    groupMap.Add(node.UID, -1);
                }
            }

            // Keeps the requested UIDs in their first-seen order, dropping negatives, UIDs not in
            // the sequence, and repeats. Example: nodes are effect 3 and collapsed group 7 with
            // children 8 and 9; a request of [8, 9, 8, -2, 42] leaves [8, 9].
            for (int i = 0; i < effectCount; i++)
            {
                int effectUID = effectRange[i];
                if (effectUID < 0)
                {
                    continue;
                }
                if (!nodeSaver.Contains(effectUID))
                {
                    continue;
                }

                if (validEffects.Contains(effectUID))
                {
                    continue;
                }
                else
                {
                    validEffects.Add(effectUID);
                }
            }
            bool existNormalEffect, existClildOfGroupEffect, existGroupEffect;
            existNormalEffect = validEffects.Any(x => groupMap[x] == -1);
            existClildOfGroupEffect = validEffects.Any(x => groupMap[x] > 0);
            existGroupEffect = validEffects.Any(x => groupMap[x] == -x);

            // Classifies the selection. Plain nodes together with group children give Mixed. Only
            // plain nodes, or only whole groups, give Normal. Children that all share one parent
            // give GroupChild and record that parent in _tempEffectRangeUnityGroupUID; children of
            // different groups give Mixed. In the example every UID maps to 7, so the result is
            // GroupChild with group 7.
            if (existNormalEffect && existClildOfGroupEffect)
            {
                _tempEffectRangeUnityValue = EffectRangeUnityEnum.Mixed;
            }
            else if (existNormalEffect)
            {
                _tempEffectRangeUnityValue = EffectRangeUnityEnum.Normal;
            }
            else if (existClildOfGroupEffect)
            {
                _tempEffectRangeUnityGroupUID = groupMap[validEffects.First<int>()];
                if (validEffects.All(x => groupMap[x] == _tempEffectRangeUnityGroupUID))
                {
                    _tempEffectRangeUnityValue = EffectRangeUnityEnum.GroupChild;
                }
                else
                {
                    _tempEffectRangeUnityValue = EffectRangeUnityEnum.Mixed;
                }
            }
            else if (existGroupEffect)
            {
                _tempEffectRangeUnityValue = EffectRangeUnityEnum.Normal;
            }
            else
            {
                _tempEffectRangeUnityValue = EffectRangeUnityEnum.Unknown;
            }


            //group auto lock
            HashSet<int> validGroups = new HashSet<int>();
            // For each selected child of a collapsed group (IsExtend false), the negated group UID
            // is added, and the HashSet keeps it only once. Appended to the result, these make the
            // collapsed group's own row highlighted; the sign is dropped again with Math.Abs when
            // frames are arranged. The example ends as [8, 9, -7].
            foreach (var item in validEffects)
            {

                if (groupMap.TryGetValue(item, out int groupUID))
                {
                    if (groupUID == -1)
                    {
                        continue;
                    }
                    if (groupUID == -item)//NOTE: -uid
                    {
                        continue;
                    }
                    if (groupUID <= 0)
                    {
                        Debug.Fail($"groupUID must > 0 but value:{groupUID}");
                        continue;
                    }
                    if (groupExtendInfo.ContainsKey(groupUID) && groupExtendInfo[groupUID] == false)
                    {
                        if (!validGroups.Contains(groupUID))
                        {
                            validGroups.Add(-groupUID);
                            continue;
                        }
                    }
                    continue;
                }

            }
            validEffects.AddRange(validGroups);
            return validEffects.ToArray();
        }

        private void ClearEffectRangeFrame()
        {
            // Removes the frames from the visual tree and empties the layer; their mouse handlers
            // are not detached here.
            int childrenCount = _horizontalSelectionRangeLayer.Count;
            for (int i = 0; i < childrenCount; i++)
            {
                Border child = _horizontalSelectionRangeLayer[i];
                RemoveVisualChild(child);
            }
            _horizontalSelectionRangeLayer.Clear();
        }

        public void SelectAll()
        {
            // Selects the UIDs of all top-level nodes, so group children are not listed
            // individually. They go through EffectRange, which filters and classifies them,
            // builds one frame each and raises OnEffectRangeSelectionChanged.
            EffectRange = SelectAllCore(_sequence);
            InvalidateArrange();
        }
        private int[] SelectAllCore(XSequence sequence)
        {
            ClearEffectRangeFrame();
            if (sequence == null)
            {
                return null;
            }
            if (sequence.Nodes == null)
            {
                return null;
            }
            int nodeCount = sequence.Nodes.Count;
            List<int> result = new List<int>(nodeCount);
            for (int i = 0; i < nodeCount; i++)
            {
                XNode node = sequence.Nodes[i];
                result.Add(node.UID);
            }
            return result.ToArray();
        }


        private void ArrangeSelectedFrames(Size finalSize,in XNodePair[] desendants)
        {
            // Frames are arranged only when the layer holds exactly one Border per _effectRange
            // entry; any other count skips the whole pass.
            if (_effectRange == null)
            {
                return;
            }
            int frameCount = _effectRange.Length;
            if (_horizontalSelectionRangeLayer.Count != frameCount)
            {
                return;
            }
            double startSpaceHeight = TickAreaHeight;
            double endSpaceHeight = ScrollerHorizontalHeight;
            double viewportHeight = finalSize.Height - startSpaceHeight - endSpaceHeight;
            double informationWidth = finalSize.Width - ScrollerVerticalWidth;
            double nodeHeight = NodeHeight;
            double nodeMargin = 6;
            double totalHeight = GetSequenceVisualTotalHeight(ref _sequence, nodeMargin, nodeHeight);
            // When the content is shorter than the viewport, the maximum offset goes negative, and
            // the outer Math.Max pulls the offset back to 0.
            double maxScrollerVerticalOffset = totalHeight - viewportHeight;
            double vOffset = Math.Max(0, Math.Min(ScrollerVerticalOffset, maxScrollerVerticalOffset));
            int firstIndex = GetScrollerFirstIndex(vOffset, nodeMargin, nodeHeight);
            int lastIndex = GetScrollerLastIndex(vOffset, viewportHeight, nodeMargin, nodeHeight);
            // Each frame finds its row by absolute UID among the visible descendants. Rows that
            // are missing or outside the first..last visible index range are collapsed instead of
            // arranged.
            for (int i = 0; i < frameCount; i++)
            {
                int uid = Math.Abs(_effectRange[i]);
                int index = GetVisibleNodeIndex(in desendants, uid);
                Border border = _horizontalSelectionRangeLayer[i];
                if (index == -1 || index < firstIndex || index > lastIndex)
                {
                    border.Visibility = Visibility.Collapsed;
                    continue;
                }
                ArrangeSelectedFrame(ref border, index, startSpaceHeight, endSpaceHeight, viewportHeight, informationWidth, vOffset, nodeHeight, nodeMargin);
            }

        }

        private void ArrangeSelectedFrame(ref Border frame, int index, double startSpaceHeight, double endSpaceHeight, double viewportHeight, double informationWidth, double scrollerVerticalOffset, double nodeHeight, double nodeMargin)
        {
            // Each row is one cell of nodeHeight plus nodeMargin, shifted up by half a margin so
            // the frame covers the gaps on both sides. Example: nodeHeight 24 and margin 6 give a
            // 30-high cell, and index 3 starts at 87.
            double cellHeight = nodeHeight + nodeMargin;
            double nodeContentTopTickAreaVerticalAxilPosY = index * cellHeight - nodeMargin / 2;
            //是否存在与viewport相交
            if (nodeContentTopTickAreaVerticalAxilPosY + cellHeight < scrollerVerticalOffset || nodeContentTopTickAreaVerticalAxilPosY > scrollerVerticalOffset + viewportHeight)
            {
                frame.Visibility = Visibility.Collapsed;
                return;
            }


            double verticalPos = startSpaceHeight + nodeContentTopTickAreaVerticalAxilPosY - scrollerVerticalOffset;

            double horizontalPos = 0;
            //裁切内容域（即NonHeader内容域）
            double width = informationWidth;
            Rect renderRect;
            // A row cut by the viewport edge is still arranged at full height, but a clip keeps
            // only the visible band. Example: top 87, offset 100, viewport 200 gives a valid top
            // of 100 and a height of min(117, 300) - 100 = 17. The frame is placed 13 above the
            // strip's bottom edge, and the clip rect starts 13 into the frame.
            if (nodeContentTopTickAreaVerticalAxilPosY < scrollerVerticalOffset || nodeContentTopTickAreaVerticalAxilPosY + cellHeight > scrollerVerticalOffset + viewportHeight)
            {
                //正在滚动到一半，血雨腥风刚开始
                double validTopPos = Math.Max(nodeContentTopTickAreaVerticalAxilPosY, scrollerVerticalOffset);
                double validHeight = Math.Min(nodeContentTopTickAreaVerticalAxilPosY + cellHeight, scrollerVerticalOffset + viewportHeight) - validTopPos;
                if (validHeight <= 0)
                {
                    frame.Visibility = Visibility.Collapsed;
                    return;
                }
                Rect contentRect = new Rect(0, Math.Abs(nodeContentTopTickAreaVerticalAxilPosY - validTopPos), width, validHeight);
                frame.Clip = new RectangleGeometry(contentRect);
            }
            else
            {
                frame.Clip = null;
            }
            renderRect = new Rect(horizontalPos, verticalPos, width, cellHeight);

            frame.Visibility = Visibility.Visible;
            frame.Arrange(renderRect);
        }

        private int GetVisibleNodeIndex(in XNodePair[] desendants, int uid)
        {
            // Searches in a circle starting just after the previous hit, so looking up UIDs in row
            // order finds each one at the first probe. Example: 5 rows with the cache at 3 and the
            // match at 1 probes 3, 4, 0, 1, returns 1 and leaves the cache at 2. Returns -1 for an
            // empty array or an absent UID.
            int count = desendants.Length;
            if (count == 0)
            {
                return -1;
            }
            int desendentsIndex = _cacheFindIndex % count;
            for (int i = 0; i < count; i++)
            {
                int validIndex = (desendentsIndex + i) % count;
                var node = desendants[validIndex];
                if (node.Node.UID == uid)
                {
                    _cacheFindIndex = (validIndex + 1) % count;
                    return validIndex;
                }
            }
            return -1;
        }

        public void ScrollToEffectRange()
        {
            if (EffectRange == null)
            {
                return;
            }
            if (EffectRange.Length == 0)
            {
                return;
            }
            //require is group expaned
            var effect = _sequence.GetDesendants(true).FirstOrDefault((n) =>
            {
                return EffectRange.Contains(Math.Abs(n.UID));
            });
            // Horizontal step: if the first matching effect starts outside the view, the view
            // keeps its duration and is moved so that the start sits mid-view, or at the left edge
            // when the start is under half a view. Example: duration 10 and start 42 give a view
            // of 42 - 5 = 37..47.
            double viewDuration = ViewRangeData.GetDuration();
            double effectStart = effect.GetTimeRangeData().Start;
            if (!ViewRangeData.IsContain(effectStart))
            {
                if (effectStart > viewDuration / 2)
                {
                    effectStart -= viewDuration / 2;
                }
                ViewRangeData = TimeRangeData.FromDelayDuration(effectStart, viewDuration);
            }
            double viewportHeight = this.ActualHeight - TickAreaHeight - ScrollerHorizontalHeight;
            double totalHeight = GetSequenceVisualTotalHeight(ref _sequence, 6, NodeHeight);
            //require is group expaned
            var nodes = _sequence.GetDesendants(false);
            int index = Array.IndexOf(nodes, effect);

            // Vertical step: the row's top relative to the current scroll. If it already lies
            // within the viewport nothing changes; otherwise the offset is set so the row's top
            // sits at mid-viewport. Example: NodeHeight 24, index 20 and viewport 300 give 600 -
            // 150 = 450.
            double vPos = index * (6 + NodeHeight) - ScrollerVerticalOffset;

            if (vPos >= 0 && vPos <= viewportHeight)
            {
                return;
            }
            ScrollerVerticalOffset = index * (6 + NodeHeight) - 0.5 * viewportHeight;
        }

        /// <summary>
        /// Records separator rows for each expanded group: the group's own row and the row just
        /// after its children, assuming the children occupy the next childrenCount rows. A group
        /// starting where the previous group's closing line sits reuses that line. Example: a group
        /// at 2 with 3 children records 2 and 6; a following group at 6 with 1 child adds only 8.
        /// The layer is then grown or shrunk from the end to hold one control per index.
        /// </summary>
        private void UpdateGroupSpliters(ref XNodePair[] pairs)
        {
            _groupSpliterIndexes.Clear();
            int pairCount = pairs.Length;
            for (int i = 0; i < pairCount; i++)
            {
                int index = i;
                var node = pairs[i].Node;
                if (node is XGroup)
                {
                    XGroup group = node as XGroup;
                    if (!group.IsExtend)
                    {
                        continue;
                    }
                    int childrenCount = group.Children.Count;
                    if ((_groupSpliterIndexes.Count == 0 ? -1 : _groupSpliterIndexes[_groupSpliterIndexes.Count - 1]) != index)
                    {
                        _groupSpliterIndexes.Add(index);
                    }
                    _groupSpliterIndexes.Add(index + childrenCount + 1);
                }
            }
            int lastCount = _groupSpliterLayer.Count;
            int indexCount = _groupSpliterIndexes.Count;
            if (lastCount == indexCount)
            {
                return;
            }

            if (lastCount < indexCount)
            {
                int dCount = indexCount - lastCount;
                for (int i = 0; i < dCount; i++)
                {
                    Control spliter = CreateGroupSpliter();
                    _groupSpliterLayer.Add(spliter);
                    AddVisualChild(spliter);
                }
            }
            else
            {
                int dCount = lastCount - indexCount;
                for (int i = 0; i < dCount; i++)
                {
                    var child = _groupSpliterLayer[_groupSpliterLayer.Count - 1];
                    _groupSpliterLayer.RemoveAt(_groupSpliterLayer.Count - 1);
                    RemoveVisualChild(child);
                }
            }

        }

        private Control CreateGroupSpliter()
        {
            // A new resource dictionary is loaded for every separator, and each one gets the
            // primary separator style.
            Uri controlUri = new Uri("pack://application:,,,/TorriTro.TimeAxis;component/Themes/XInteractivePanel_GroupSpliter.xaml");
            ResourceDictionary res = new ResourceDictionary();
            res.Source = controlUri;
            string styleRes = "FB_XInteractivePanel_GroupSpliter_PrimaryStyle";
            Style overlayStyle = res[styleRes] as Style;
            return new Control() { Style = overlayStyle };
        }

        private void ArrangeGroupSpliterLayer(Size finalSize)
        {
            // Relies on UpdateGroupSpliters having made the layer count equal the index count,
            // since both lists are indexed in step here.
            int spliterCount = _groupSpliterIndexes.Count;
            double nodeHeight = NodeHeight + 6;
            int actualButtonWidth = 0;
            double width = finalSize.Width - ScrollerVerticalWidth-actualButtonWidth;
            double scrollerVerticalOffset = GetValidScrollerVerticalOffset();
            double viewportHeight = finalSize.Height - TickAreaHeight - ScrollerHorizontalHeight - TickAreaHeight;
            for (int i = 0; i < spliterCount; i++)
            {
                int nodeIndex = _groupSpliterIndexes[i];
                var spliter = _groupSpliterLayer[i];
                //-3 is  magic number for adpting border anti-alisa
                double yOffset = TickAreaHeight + nodeIndex * nodeHeight - scrollerVerticalOffset - 3;
                bool flag = false;
                if (yOffset <= TickAreaHeight)
                {
                    flag = true;
                }
                else if (yOffset >= viewportHeight + TickAreaHeight)
                {
                    flag = true;
                }
                spliter.Visibility = (flag ? Visibility.Hidden : Visibility.Visible);
                if (flag == false)
                {
                    double height = yOffset - spliter.Height / 2;
                    Rect renderRect = new Rect(actualButtonWidth, height, width, spliter.Height);
                    spliter.Arrange(renderRect);
                }
            }
        }
    }
}
