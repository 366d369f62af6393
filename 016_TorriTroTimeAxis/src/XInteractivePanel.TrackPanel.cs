/*
 * Holds the interactive parts of a timeline panel: a track background, a transparent layer that
 * catches the mouse, a vertical scroller thumb, a tick header and tag markers. Each part is built
 * by a Load method, added to a layer list and registered as a visual child, then placed by its own
 * Arrange method. Pressing on the trigger layer records the start point and scroll offset, and
 * moving draws a selection frame. Releasing turns the frame into node UIDs in EffectRange.
 * Dragging a track shifts the selected time range, snaps it to absorb ticks and raises
 * OnMainSelectionChanged. The state of a frame drag lives in _eventCancellationTokenSource: when
 * cancelled, no drag is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Threading;
using System.Xml.Linq;

namespace TorriTro.TimeAxis {
	public partial class XInteractivePanel : Panel {

		#region "Control Event Handler"
		public event EventHandler<XNode> OnMouseEnterControl;
		public event EventHandler OnMouseLeaveControl;

		#region Track Panel

		/// <summary>
		/// Builds two full-size borders over the track area. The background one is disabled, so it
		/// takes no hits. The trigger one has a transparent, non-null background, so it receives
		/// the mouse handlers that drive frame selection. It also creates the click queue for
		/// double clicks and the delay invoker used for the mouse-leave report.
		/// </summary>
		private void LoadTrackPanel() {
			//背景用来显示范围内ticks
			_backgroundTrackPanel = new Border() {
				Background = Brushes.Transparent,
				IsEnabled = false
			};
			_backgroundLayer.Add(_backgroundTrackPanel);
			AddVisualChild(_backgroundTrackPanel);

			//触发层用来捕获鼠标点击事件
			_triggerTrackPanel = new Border() {
				Background = Brushes.Transparent
			};
			_tickLayer.Add(_triggerTrackPanel);
			AddVisualChild(_triggerTrackPanel);

			_triggerTrackPanel.MouseLeftButtonDown += _triggerTrackPanel_MouseLeftButtonDown;
			_triggerTrackPanel.MouseRightButtonDown += _triggerTrackPanel_MouseRightButtonDown;
			_triggerTrackPanel.MouseLeftButtonUp += _triggerTrackPanel_MouseLeftButtonUp;
			_triggerTrackPanel.MouseMove += _triggerTrackPanel_MouseMove;

			_clickQueue = new ClickQuene();
			_clickQueue.OnDoubleClick += _clickQueue_OnDoubleClick;

			_delayMessageInvoker = new DelayMessageInvoker();
			_delayMessageInvoker.OnTime += _delayMessageInvoker_OnTime;
		}

		/// <summary>
		/// Only XEffectControl senders are reported. The enter event fires at once, and the delay
		/// timer is restarted so that a pending leave is re-evaluated later.
		/// </summary>
		private void Control_XMouseEnter(object sender, EventArgs e) {
			XEffectControl ctl = sender as XEffectControl;
			if(ctl == null) {
				return;
			}
			_mouseEnterLeave = MouseEnterLeaveEnum.Enter;
			OnMouseEnterControl?.Invoke(this, ctl.DataContext as XNode);
			_mouseEnterLeave = MouseEnterLeaveEnum.Enter;
			_delayMessageInvoker.Start(DateTime.Now, sender);
		}
		/// <summary>
		/// Leave is not reported here. It sets the state to Leave and restarts the timer, so moving
		/// straight onto another control (which sets Enter again) suppresses the leave report.
		/// </summary>
		private void Control_XMouseLeave(object sender, EventArgs e) {
			_delayMessageInvoker.Start(DateTime.Now, sender);
			_mouseEnterLeave = MouseEnterLeaveEnum.Leave;
		}
		/// <summary>
		/// Raises the leave event only if no enter happened since the last leave when the delay
		/// invoker fires.
		/// </summary>
		private void _delayMessageInvoker_OnTime(object sender, EventArgs e) {
			if(_mouseEnterLeave == MouseEnterLeaveEnum.Leave) {
				OnMouseLeaveControl?.Invoke(this, EventArgs.Empty);
			}
		}




		/// <summary>
		/// Finds the largest UID among top-level nodes and the direct children of XGroup nodes, so
		/// GenerateUID continues after it. Example: nodes with UIDs 3 and 7, where group 7 holds
		/// child 12, give _uidSource 13. A missing sequence, missing node list or empty list yields
		/// 1.
		/// </summary>
		private void ResetUIDGenerator() {
			if(_sequence == null) {
				_uidSource = 1;
				return;
			}
			if(_sequence.Nodes == null) {
				_uidSource = 1;
				return;
			}
			var count = _sequence.Nodes.Count;
			int curMax = 0;
			for(int i = 0; i < count; i++) {
				var node = _sequence.Nodes[i];
				curMax = Math.Max(curMax, node.UID);
				if(node is XGroup) {
					var group = (XGroup)node;
					var effectCount = group.Children.Count;
					for(int j = 0; j < effectCount; j++) {
						var effect = group.Children[j];
						curMax = Math.Max(curMax, effect.UID);
					}
				}
			}
			_uidSource = curMax + 1;
		}
		/// <summary>
		/// Post-increment: returns the current value and advances the counter, so ResetUIDGenerator
		/// must run first after the sequence changes.
		/// </summary>
		private int GenerateUID() {
			return _uidSource++;
		}



		#endregion

		#region Vertical Scroller
		/// <summary>
		/// Loads the thumb style from the assembly's theme dictionary by key. The thumb goes on the
		/// top-most layer so it is drawn over the tracks.
		/// </summary>
		private void LoadVerticalScroller() {
			var src = new Uri("pack://application:,,,/TorriTro.TimeAxis;component/Themes/XInteractivePanel_VerticalScroller.xaml");
			var resourceDict = new ResourceDictionary() { Source = src };
			var sid = "FB_XInteractivePanel_VerticalScroller_DefaultStyle";
			Style style = resourceDict[sid] as Style;
			_verticalThumb = new Thumb() {
				Style = style
			};

			_verticalThumb.DragStarted += _verticalThumb_DragStarted;
			_verticalThumb.DragDelta += _verticalThumb_DragDelta;
			_topMostLayer.Add(_verticalThumb);
			AddVisualChild(_verticalThumb);
		}

		/// <summary>
		/// Captures the geometry once per drag: viewport height, total content height, the clamped
		/// starting offset, and where inside the thumb the mouse grabbed it. DragDelta reuses these
		/// values.
		/// </summary>
		private void _verticalThumb_DragStarted(object sender, DragStartedEventArgs e) {
			_verticalScroller_ViewportHeight = ActualHeight - ScrollerHorizontalHeight - TickAreaHeight;
			_verticalScroller_TempHeight = GetSequenceVisualTotalHeight(ref _sequence, 6, NodeHeight);
			_verticalScroller_StartOffset = GetValidScrollerVerticalOffset();
			_verticalScroller_StartPoint = Mouse.GetPosition(this);

			var pos = Mouse.GetPosition(sender as Thumb);
			_verticalScroller_Delta = pos.Y;
		}

		/// <summary>
		/// mainDelta is the thumb's top relative to the track, which keeps the grab point under the
		/// mouse. factor is viewport/total, so mov_t equals the free travel of the thumb. Example:
		/// viewport 300, content 600 gives factor 0.5 and mov_t 150; a mainDelta of 75 gives t 0.5
		/// and an offset of 0.5*300 = 150. The offset is not clamped here; readers clamp it through
		/// GetValidScrollerVerticalOffset and ArrangeVerticalScroller.
		/// </summary>
		private void _verticalThumb_DragDelta(object sender, DragDeltaEventArgs e) {
			var now = Mouse.GetPosition(this);
			var mainDelta = now.Y - TickAreaHeight - _verticalScroller_Delta;

			var factor = _verticalScroller_ViewportHeight / _verticalScroller_TempHeight;

			double gap = _verticalScroller_ViewportHeight;
			double barIndicatorHeight = _verticalScroller_ViewportHeight;
			double mov_t = (1 - factor) * _verticalScroller_ViewportHeight;
			var t = mainDelta / mov_t;
			var d = (_verticalScroller_TempHeight - _verticalScroller_ViewportHeight) * mainDelta / _verticalScroller_ViewportHeight;
			ScrollerVerticalOffset = t * (_verticalScroller_TempHeight - _verticalScroller_ViewportHeight);
		}

		/// <summary>
		/// The thumb is hidden when all content fits. Otherwise its height is proportional to
		/// viewport/total and its top follows offset/maxOffset. Example: content 600, viewport 300,
		/// offset 150 gives height 150, t 0.5, top = TickAreaHeight + 75.
		/// </summary>
		private void ArrangeVerticalScroller(Size finalSize) {
			var width = ScrollerVerticalWidth;
			var maxHeight = finalSize.Height - TickAreaHeight - ScrollerHorizontalHeight;
			var pos = finalSize.Width - width;

			double scrollerVerticalOffset = ScrollerVerticalOffset;
			double totalHeight = GetSequenceVisualTotalHeight(ref _sequence, 6, NodeHeight);
			double viewportHeight = finalSize.Height - TickAreaHeight - ScrollerHorizontalHeight;
			if(viewportHeight >= totalHeight) {
				_verticalThumb.Visibility = Visibility.Hidden;
			} else {
				var maxValat = totalHeight - viewportHeight;
				scrollerVerticalOffset = Math.Max(0, Math.Min(scrollerVerticalOffset, maxValat));
				double height = viewportHeight / totalHeight * maxHeight;
				double t = scrollerVerticalOffset / maxValat;
				if(t < 0) {
					_verticalThumb.Visibility = Visibility.Hidden;
				} else {
					double compos = TickAreaHeight + t * (maxHeight - height);
					_verticalThumb.Visibility = Visibility.Visible;
					_verticalThumb.Arrange(new Rect(pos, compos, width, height));
				}
			}
		}


		#endregion

		#region TickPanel
		/// <summary>
		/// Bound to the header's BorderBrush in LoadTickPanel, so changing it restyles the header.
		/// </summary>
		public SolidColorBrush TickPanelBrush {
			get { return (SolidColorBrush)GetValue(TickPanelBrushProperty); }
			set { SetValue(TickPanelBrushProperty, value); }
		}
		/// <summary>
		/// Bound to the header's Foreground, which colours the tick labels.
		/// </summary>
		public SolidColorBrush TickPanelForegroundBrush {
			get { return (SolidColorBrush)GetValue(TickPanelForegroundBrushProperty); }
			set { SetValue(TickPanelForegroundBrushProperty, value); }
		}

		/// <summary>
		/// Creates the header tick panel on the tick layer. Its hard-coded black border is replaced
		/// by the TickPanelBrush binding set below.
		/// </summary>
		private void LoadTickPanel() {
			_tickPanelHead = new XInteractivePanel_TickPanel(isHeader: true);
			_tickPanelHead.BorderBrush = Brushes.Black;
			_tickPanelHead.BorderThickness = new Thickness(1);
			_tickLayer.Add(_tickPanelHead);
			_tickPanelHead.FontSize = 10;
			AddVisualChild(_tickPanelHead);
			//绑定属性
			_tickPanelHead.SetBinding(Control.BorderBrushProperty, new Binding(TickPanelBrushProperty.Name) { Source = this });
			_tickPanelHead.SetBinding(Control.ForegroundProperty, new Binding(TickPanelForegroundBrushProperty.Name) { Source = this });
		}
		/// <summary>
		/// The header spans the width between the information area and the vertical scroller,
		/// starting at ThumbAxisOffset. It gets the view range and re-adjusts its tick spacing for
		/// that span and width before arranging. A negative width (panel narrower than the side
		/// areas) skips the layout.
		/// </summary>
		private void ArrangeTickPanel(Size finalSize) {
			var height = TickAreaHeight - ThumbAxisOffset;
			var width = finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth;
			if(width < 0) {
				return;
			}
			_tickPanelHead.TimeRange = ViewRangeData;
			_tickPanelHead.AutoAdjust(ViewRangeData.End - ViewRangeData.Start, width);
			_tickPanelHead.Arrange(new Rect(InformationAreaWidth, ThumbAxisOffset, width, height));
			// The clip is in the header's own coordinates, so its content never draws outside its
			// box.
			_tickPanelHead.Clip = new RectangleGeometry(new Rect(0, 0, width, height));
		}
		#endregion


		#region Selection Event Handler

		/// <summary>
		/// A double click on the trigger layer selects every top-level node of the sequence by UID.
		/// </summary>
		private void _clickQueue_OnDoubleClick(object sender, EventArgs e) {
			EffectRange = _sequence.Nodes.Select(n => n.UID).ToArray();
			UpdateSelectionRangeData();
		}

		#region Main Selection Dragging
		/// <summary>
		/// Clicking a track selects only that node, unless it is already in the selection, in which
		/// case the multi-selection is kept so it can be dragged as a whole.
		/// </summary>
		private void Track_Click(object sender, RoutedEventArgs e) {
			//选择控件
			var track = sender as XEffectTrack;
			if(track == null) {
				return;
			}
			var node = track.DataContext as XNode;
			if(node == null) {
				return;
			}
			if(EffectRange == null) {
				EffectRange = new int[] { node.UID };
			} else {
				if(!EffectRange.Contains(node.UID)) {
					EffectRange = new int[] { node.UID };
				}
			}
			UpdateSelectionRangeData();
		}

		/// <summary>
		/// Marks the drag area as Main before any early return. A positive selection duration below
		/// MinInterval blocks moving, while a zero duration is allowed. Moves outside the track
		/// area's horizontal span are ignored.
		/// </summary>
		private void Track_DragDelta(object sender, DragDeltaEventArgs e) {
			tempSelectionRangeUpdateDragOutAreaType = DragOutAreaType.Main;
			if(SelectionRangeData == null) {
				return;
			}
			if(_tempSelectionControlNodeDuration < MinInterval) {
				if(_tempSelectionControlNodeDuration != 0) {
					return;
				}
			}
			var pos = Mouse.GetPosition(this);
			var x = pos.X - InformationAreaWidth;
			var totalWidth = ActualWidth - InformationAreaWidth - ScrollerVerticalWidth;
			if(x <= 0 || x >= totalWidth) {
				return;
			}

			// Subtracting the grab offset from the drag start makes the earliest selected node's
			// start follow the mouse, not the node's left edge.
			var mainDelta = x - _horizontalScroller_MainDelta;
			var startSecond = GetTickByLen(mainDelta, totalWidth, ViewRangeData);
			//相对滚动时的偏差
			var t = Math.Max(0, startSecond);
			var endSecond = t + _tempSelectionControlNodeDuration;
			var duration = ViewRangeData.End - ViewRangeData.Start;
			var sdc = new TimeRangeData() { Start = t, End = endSecond };
			// When a snap target is found, the duration is kept and the range is shifted. If the
			// matched point is the start, the start moves onto Target. Otherwise the end moves
			// onto Target. Example: range 2..5 whose end matches target 6 becomes 3..6.
			if(TryGetClosestAutoAbsorbTick(sdc, (double)totalWidth, ViewRangeData, out var matchedPair)) {
				sdc.Start = Math.Max(0, sdc.Start);
				//开始
				if(sdc.Start == matchedPair.Current) {
					sdc = new TimeRangeData() { Start = matchedPair.Target, End = sdc.GetDuration() + matchedPair.Target };
				}
				//结束
				else {
					sdc = new TimeRangeData() { Start = matchedPair.Target - sdc.GetDuration(), End = matchedPair.Target };
				}
			}
			UpdateTempSelectionControlNodes(sdc);
			SelectionRangeData = sdc;
			OnMainSelectionChanged?.Invoke(this, sdc);
		}

		/// <summary>
		/// On release, reports the selected UIDs as grouped by the sequence's
		/// GetNodesGroupChildNotTogether. Nothing is raised if no track node or selection exists.
		/// </summary>
		private void Track_DragCompleted(object sender, DragCompletedEventArgs e) {
			var track = sender as XEffectTrack;
			if(track == null) {
				return;
			}
			var node = track.DataContext as XNode;
			if(node == null) {
				return;
			}
			var range = EffectRange;
			if(range == null) {
				return;
			}
			var uids = _sequence.GetNodesGroupChildNotTogether(range);

			OnSelectionChanged?.Invoke(this, uids);
		}

		/// <summary>
		/// The descendant list is refreshed first, because the grab-offset and min-node lookups
		/// below depend on it. A node already in the range, as its UID or its negated UID, keeps
		/// the multi-selection.
		/// </summary>
		private void Track_DragStarted(object sender, DragStartedEventArgs e) {
			var mainPos = Mouse.GetPosition(this);
			_tempDesendants = GetDesendants(_pairs);
			var track = sender as XEffectTrack;
			if(track == null) {
				return;
			}
			var node = track.DataContext as XNode;
			if(node == null) {
				return;
			}
			if(EffectRange == null) {
				EffectRange = new int[] { node.UID };
			} else {
				if(!EffectRange.Contains(node.UID) && !EffectRange.Contains(-node.UID)) {
					EffectRange = new int[] { node.UID };
				}
			}
			UpdateSelectionRangeData();
			var totalWidth = ActualWidth;
			var x = InformationAreaWidth;
			var scrolerX = ScrollerVerticalWidth;
			// The order matters: the selection range data, the grab offset, the temporary drag
			// nodes and the absorb points must all reflect the final EffectRange before the first
			// DragDelta.
			_horizontalScroller_MainDelta = GetHorizontalScrollerMainDelta(EffectRange);
			LoadTempSelectionControlNodes();
			UpdateAbsorbPoints(EffectRange.ToArray());
		}

		/// <summary>
		/// Returns the mouse X inside the track of the selected node that starts earliest, or 0
		/// when any input is missing.
		/// </summary>
		private double GetHorizontalScrollerMainDelta(int[] effectRange) {
			if(effectRange == null) {
				return 0;
			}
			if(effectRange.Length == 0) {
				return 0;
			}
			if(_tempDesendants == null) {
				return 0;
			}
			if(_tempDesendants.Length == 0) {
				return 0;
			}
			var minNode = GetHorizontalScrollerMainDeltaMinNode(_tempDesendants, effectRange);
			if(minNode == null) {
				return 0;
			}
			if(minNode.Track == null) {
				return 0;
			}
			return Mouse.GetPosition(minNode.Track).X;
		}

		/// <summary>
		/// Matches range entries by absolute UID, so negated entries still find their node. The
		/// node with the smallest start tick wins, and ties keep the first one found.
		/// </summary>
		private XNodePair GetHorizontalScrollerMainDeltaMinNode(XNodePair[] desendants, int[] effectRange) {
			if(desendants == null) {
				return null;
			}
			if(desendants.Length == 0) {
				return null;
			}
			if(effectRange == null) {
				return null;
			}
			if(effectRange.Length == 0) {
				return null;
			}
			XNodePair minNode = null;
			double minValat = double.MaxValue;
			foreach(var uid in effectRange) {
				var node = desendants.FirstOrDefault(n => n.Node.UID == Math.Abs(uid));
				if(node != null) {
					var start = node.Node.GetTimeRangeData().Start;
					if(minValat > start) {
						minValat = start;
						minNode = node;
					}
				}
			}
			return minNode;
		}

		#endregion
		#endregion

		#region Mouse State

		/// <summary>
		/// Does nothing unless a left press started a frame drag (token not cancelled) and the
		/// press was not a double click. The start point is passed with the scroll offset from the
		/// press, so the frame stays anchored to the content while scrolling.
		/// </summary>
		private void _triggerTrackPanel_MouseMove(object sender, MouseEventArgs e) {
			if(_eventCancellationTokenSource.IsCancellationRequested) {
				return;
			}
			if(_clickQueue.IsDoubleClick) {
				return;
			}
			var pos = e.GetPosition(this);
			SelectRectRange(MouseDownStateEnum.Moving, _startMouseDownPosition, _startScrollerVerticalOffset, pos, GetValidScrollerVerticalOffset());
		}

		/// <summary>
		/// Capture is released before the checks so the mouse is always freed. Cancelling the token
		/// ends the drag, so later moves are ignored. The frame is then hidden and parked
		/// off-screen.
		/// </summary>
		private void _triggerTrackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			var panel = sender as FrameworkElement;
			if(panel == null) {
				return;
			}
			panel.ReleaseMouseCapture();

			if(_eventCancellationTokenSource.IsCancellationRequested) {
				return;
			}
			_eventCancellationTokenSource.Cancel();

			if(_clickQueue.IsDoubleClick) {
				return;
			}
			var pos = e.GetPosition(this);
			SelectRectRange(MouseDownStateEnum.Done, _startMouseDownPosition, _startScrollerVerticalOffset, pos, GetValidScrollerVerticalOffset());
			_selectionFrame.Visibility = Visibility.Hidden;
			_selectionFrame.Arrange(new Rect(-1, -1, 1, 1));
		}

		/// <summary>
		/// Starts in the cancelled state, so mouse moves before the first left press draw no frame.
		/// </summary>
		private void LoadEventCancellationTokenSource() {
			_eventCancellationTokenSource.Cancel();
		}

		/// <summary>
		/// Right press aborts a frame drag: no selection is computed, and the frame is hidden.
		/// </summary>
		private void _triggerTrackPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
			var panel = sender as FrameworkElement;
			if(panel == null) {
				return;
			}
			panel.ReleaseMouseCapture();

			if(_eventCancellationTokenSource.IsCancellationRequested) {
				return;
			}
			_eventCancellationTokenSource.Cancel();

			_selectionFrame.Visibility = Visibility.Hidden;
			_selectionFrame.Arrange(new Rect(-1, -1, 1, 1));
		}

		/// <summary>
		/// Each press replaces the token with a fresh, uncancelled one, which enables MouseMove and
		/// MouseLeftButtonUp. It also records the position for double-click detection and the
		/// scroll offset at the press.
		/// </summary>
		private void _triggerTrackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			var panel = sender as FrameworkElement;
			if(panel == null) {
				return;
			}
			panel.CaptureMouse();

			if(_eventCancellationTokenSource != null) {
				_eventCancellationTokenSource.Dispose();
			}
			_eventCancellationTokenSource = new CancellationTokenSource();

			var pos = e.GetPosition(this);
			_clickQueue.UpdateDoubleClick(pos);
			_startMouseDownPosition = pos;
			_tempMouseIsMoved = false;
			_startScrollerVerticalOffset = GetValidScrollerVerticalOffset();
		}


		/// <summary>
		/// Background and trigger layers share one rectangle from ThumbAxisOffset down to the
		/// horizontal scroller, so every click on the tracks reaches the trigger layer.
		/// </summary>
		private void ArrangeTrackPanel(Size finalSize) {
			var width = finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth;
			if(width < 0) {
				return;
			}

			var height = finalSize.Height - ThumbAxisOffset - ScrollerHorizontalHeight;
			_backgroundTrackPanel.Arrange(new Rect(InformationAreaWidth, ThumbAxisOffset, width, height));
			_triggerTrackPanel.Arrange(new Rect(InformationAreaWidth, ThumbAxisOffset, width, height));
		}


		/// <summary>
		/// The Moving state only draws and clips the frame. The Done state maps the frame to rows
		/// and ticks and replaces EffectRange.
		/// </summary>
		private void SelectRectRange(MouseDownStateEnum state, Point start, double startOffset, Point current, double currentOffset) {

			double tickAreaHeight = ThumbAxisOffset;
			double scrollerHorizontalHeight = ScrollerHorizontalHeight;
			double viewHeight = this.ActualHeight - tickAreaHeight - scrollerHorizontalHeight;
			double h_ctl = InformationAreaWidth;
			double w_scroller = ScrollerVerticalWidth;
			double viewWidth = this.ActualWidth - h_ctl - w_scroller;

			// Shifts the start point by the scroll change since the press, keeping the frame's
			// origin on the same content row.
			start = new Point(start.X, start.Y + startOffset - currentOffset);
			current = new Point(current.X, current.Y);

			//矩形
			if(state == MouseDownStateEnum.Moving) {
				//...移动矩形
				Rect rect = new Rect(h_ctl, tickAreaHeight, viewWidth, viewHeight);
				Rect rect2 = new Rect(start, current);
				if(rect.Contains(rect2)) {
					_selectionFrame.Clip = null;
				} else {
					// The clip is expressed in the frame's own coordinates: each edge that sticks
					// out of the view rectangle is cut back to it.
					var clipLeft = rect2.Left < rect.Left ? rect.Left - rect2.Left : 0;
					var clipTop = rect2.Top < rect.Top ? rect.Top - rect2.Top : 0;
					var clipWidth = rect2.Right > rect.Right ? rect.Right - Math.Max(rect2.Left, rect.Left) : rect2.Width;
					var clipHeight = rect2.Bottom > rect.Bottom ? rect.Bottom - Math.Max(rect2.Top, rect.Top) : rect2.Height;
					Rect clipRect = new Rect(clipLeft, clipTop, clipWidth, clipHeight);
					_selectionFrame.Clip = new RectangleGeometry(clipRect);
				}
				_selectionFrame.Visibility = Visibility.Visible;
				//...move and resize
				_selectionFrame.Arrange(rect2);

				return;
			} else if(state == MouseDownStateEnum.Done) {
				tickAreaHeight = TickAreaHeight;

				// Converts both Y values to content offsets below the tick area, so rows can be
				// found regardless of scrolling.
				var absoluteOffsetStart = currentOffset + start.Y - tickAreaHeight;
				var absoluteOffsetEnd = currentOffset + current.Y - tickAreaHeight;
				var rectStart = Math.Min(absoluteOffsetStart, absoluteOffsetEnd);
				var rectEnd = Math.Max(absoluteOffsetStart, absoluteOffsetEnd);
				int indexStart = GetIndexByOffset(absoluteOffsetStart, 6, NodeHeight);
				int indexEnd = GetIndexByOffset(absoluteOffsetEnd, 6, NodeHeight);
				if(indexStart > indexEnd) {
					var t = indexEnd;
					indexEnd = indexStart;
					indexStart = t;
				}

				// width holds the right edge relative to the track area, not a span. End is
				// therefore computed from that edge, the same way Start is from the left.
				var x = Math.Min(start.X, current.X) - h_ctl;
				var width = Math.Max(start.X, current.X) - h_ctl;

				TimeRangeData timeRangeData = new TimeRangeData();
				var duration = ViewRangeData.End - ViewRangeData.Start;
				_tempDesendants = GetDesendants(_pairs);
				timeRangeData.Start = (x / viewWidth) * duration + ViewRangeData.Start;
				timeRangeData.End = (width / viewWidth) * duration + ViewRangeData.Start;
				List<int> indexes = new List<int>(Math.Abs(indexEnd - indexStart) + 1);
				if(_tempDesendants != null) {
					// Only rows lying wholly inside the frame's vertical span and having a time
					// range wholly inside the frame's ticks are selected. Negative indexes are
					// skipped, and the loop stops past the last row.
					for(int i = indexStart; i <= indexEnd; i++) {
						if(i >= 0) {
							if(i >= _tempDesendants.Length) {
								break;
							}
							if(IsIndexInSelectionFrameRange(rectStart, rectEnd, i, 6, NodeHeight)) {
								//当前节点
								XNodePair pair = _tempDesendants[i];
								TimeRangeData timeRange = pair.Node.GetTimeRangeData();
								if(timeRangeData.IsContain(timeRange)) {
									indexes.Add(pair.Node.UID);
								}
							}
						}
					}
				}
				// The frame result replaces the selection; it is not merged with the previous one.
				EffectRange = indexes.ToArray();
				indexes.Clear();
				PrivateSelectionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private event EventHandler PrivateSelectionChanged;

		/// <summary>
		/// The row top works out to index*(height+margin). Example: height 24, margin 6, index 3
		/// gives row 90..114, which is selected only if start &lt; 90 and end &gt; 114.
		/// </summary>
		private bool IsIndexInSelectionFrameRange(double startOffset, double endOffset, int index, double nodeMargin, double nodeHeight) {
			var nh_m = nodeHeight + nodeMargin;
			var rs = index * nh_m - nodeMargin / 2 + nodeMargin / 2;
			var re = rs + nodeHeight;
			return rs > startOffset && re < endOffset;
		}

		/// <summary>
		/// Adds half a margin before dividing, so a point in the gap above a row counts as that
		/// row. Example: height 24, margin 6, offset 100 gives floor(103/30) = 3.
		/// </summary>
		private int GetIndexByOffset(double offset, double nodeMargin, double nodeHeight) {
			var nh_m = nodeMargin + nodeHeight;
			offset += nodeMargin / 2;
			var sf = Math.Floor(offset / nh_m);
			return (int)sf;
		}


		/// <summary>
		/// Returns -1 for any index outside the descendant list, including when no list exists.
		/// </summary>
		private int GetTempVisibleUID(int index) {
			if(index < 0) {
				return -1;
			}
			if(_tempDesendants == null) {
				return -1;
			}
			if(index >= _tempDesendants.Length) {
				return -1;
			}
			return _tempDesendants[index].Node.UID;
		}

		/// <summary>
		/// Uses the same row mapping as GetIndexByOffset, with the parameters in the opposite
		/// order.
		/// </summary>
		private int GetVisibleNodeIndexByOffset(double offset, double nodeHeight, double nodeMargin) {
			var nh_m = nodeHeight + nodeMargin;
			offset += nodeMargin / 2;
			var sf = Math.Floor(offset / nh_m);
			return (int)sf;
		}

		/// <summary>
		/// Append mode toggles entries. Example: current {1,2} with new {2,3} gives {1,3}. Without
		/// append, the new range is returned as is.
		/// </summary>
		private int[] CreateNewEffectRange(int[] newRange, bool isAppend) {
			if(!isAppend) {
				return newRange;
			}
			if(EffectRange == null) {
				return newRange;
			}
			if(newRange == null) {
				return EffectRange;
			}

			List<int> sets = new List<int>(EffectRange);
			foreach(var n in newRange) {
				if(sets.Contains(n)) {
					sets.Remove(n);
				} else {
					sets.Add(n);
				}
			}
			return sets.ToArray();
		}

		/// <summary>
		/// Clamps the stored offset to 0..(content − viewport), and returns 0 when all content
		/// fits. Example: content 600, viewport 300, stored 400 gives 300.
		/// </summary>
		private double GetValidScrollerVerticalOffset() {
			double tickAreaHeight = TickAreaHeight;
			double scrollerHorizontalHeight = ScrollerHorizontalHeight;
			double viewportHeight = ActualHeight - tickAreaHeight - scrollerHorizontalHeight;
			double totalHeight = GetSequenceVisualTotalHeight(ref _sequence, 6, NodeHeight);
			double effectiveLength = totalHeight - viewportHeight;
			if(totalHeight < viewportHeight) {
				return 0;
			}
			double offset = ScrollerVerticalOffset;
			return Math.Max(0, Math.Min(offset, effectiveLength));
		}


		#endregion

		#region XTag
		/// <summary>
		/// Removing a newly created delegate still detaches the handler, because delegates compare
		/// equal by target and method.
		/// </summary>
		private void DisposeTag(XTagItem item) {
			item.XDragStarted -= new EventHandler<EventArgs>(Tag_XDragStarted);
			item.XDragDelta -= new EventHandler<EventArgs>(Tag_XDragDelta);
			item.XDragCompleted -= new EventHandler<EventArgs>(Tag_XDragCompleted);
		}

		/// <summary>
		/// Takes the tag off the layer list and out of the visual tree, and detaches its drag
		/// handlers so the panel no longer reacts to it.
		/// </summary>
		public void RemoveTag(XTagItem tagItem) {
			if(tagItem == null) {
				return;
			}
			var contains = _tagsLayer.Remove(tagItem);
			RemoveVisualChild(tagItem);
			DisposeTag(tagItem);
		}

		/// <summary>
		/// Lays out all tags at once so the new one appears. Handlers are attached after layout, so
		/// the first arrange raises no drag events.
		/// </summary>
		public void AddTag(double tick, string content) {
			var item = CreateTag();
			item.CurrentTick = tick;
			item.Content = content;
			_tagsLayer.Add(item);
			AddVisualChild(item);
			UpdateTag();
			//注册事件
			item.XDragStarted += new EventHandler<EventArgs>(Tag_XDragStarted);
			item.XDragDelta += new EventHandler<EventArgs>(Tag_XDragDelta);
			item.XDragCompleted += new EventHandler<EventArgs>(Tag_XDragCompleted);
		}

		/// <summary>
		/// Returns the live layer list itself, so callers see later additions and removals.
		/// </summary>
		public IEnumerable<XTagItem> GetTags() {
			return _tagsLayer;
		}


		private void Tag_XDragCompleted(object sender, EventArgs e) {
			OnTagPosUpdated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Computes the tick from the mouse position, clamped at the left edge of the track area,
		/// and places the tag at that pixel directly instead of converting the tick back.
		/// OnTagPosUpdated follows on completion.
		/// </summary>
		private void Tag_XDragDelta(object sender, EventArgs e) {
			var xTag = sender as XTagItem;
			if(xTag == null) {
				return;
			}
			var totalWidth = ActualWidth - ScrollerVerticalWidth - InformationAreaWidth;
			var timeRange = ViewRangeData;
			var mainPos = Mouse.GetPosition(this);
			var x = Math.Max(0, mainPos.X - InformationAreaWidth);
			var tick = GetTickByLen(x, totalWidth, timeRange);
			xTag.CurrentTick = tick;
			double thumbBottom = ThumbAxisOffset;
			ArrangeTagItem(xTag, x, ViewRangeData, totalWidth, thumbBottom);

		}

		private void Tag_XDragStarted(object sender, EventArgs e) {

		}

		/// <summary>
		/// Detaches and removes every tag from the visual tree before clearing the list, since
		/// removing inside the loop would modify the list being enumerated.
		/// </summary>
		public void ClearTag() {
			foreach(var tag in _tagsLayer) {
				RemoveVisualChild(tag);
				DisposeTag(tag);
			}
			_tagsLayer.Clear();
		}

		public void UpdateTag() {
			ArrangeTagPanel(new Size(ActualWidth, ActualHeight));
		}

		/// <summary>
		/// Each tag is placed from its own tick within the current view range, so this must run
		/// after the range or size changes.
		/// </summary>
		private void ArrangeTagPanel(Size finalSize) {
			//获取整体数据
			double thumbBottom = ThumbAxisOffset;
			var totalWidth = finalSize.Width - ScrollerVerticalWidth - InformationAreaWidth;
			var timeRange = ViewRangeData;
			//绘制每一个项
			foreach(var item in _tagsLayer) {
				ArrangeTagItem(item, timeRange, totalWidth, thumbBottom);
			}
		}

		/// <summary>
		/// A tag is centred on its tick's pixel and stands 26 high just above ThumbAxisOffset. A
		/// tick outside the track width parks the tag at (-30,-30) with a 1×1 clip, which hides it
		/// without removing it.
		/// </summary>
		private void ArrangeTagItem(XTagItem tagItem, TimeRangeData viewRangeData, double tickAreaWidth, double thumbBottom) {
			var tick = tagItem.CurrentTick;
			var pos = GetTickPos(tick, viewRangeData, tickAreaWidth);
			if(tickAreaWidth < 0) {
				return;
			}
			if(pos < 0 || pos >= tickAreaWidth) {
				tagItem.Clip = new RectangleGeometry(new Rect(-30, -30, 1, 1));
				tagItem.Arrange(new Rect(-30, -30, 1, 1));
				return;
			}
			tagItem.Clip = null;
			var width = tagItem.Width;
			var height = 26;

			var x = InformationAreaWidth + pos - width / 2;
			var y = thumbBottom - height;
			tagItem.Arrange(new Rect(x, y, width, height));
		}

		/// <summary>
		/// Same placement as the tick-based overload, but takes the pixel position already computed
		/// by a drag.
		/// </summary>
		private void ArrangeTagItem(XTagItem tagItem, double pos, TimeRangeData viewRangeData, double tickAreaWidth, double thumbBottom) {
			if(tickAreaWidth < 0) {
				return;
			}
			if(pos < 0 || pos >= tickAreaWidth) {
				tagItem.Clip = new RectangleGeometry(new Rect(-30, -30, 1, 1));
				tagItem.Arrange(new Rect(-30, -30, 1, 1));
				return;
			}
			tagItem.Clip = null;
			var width = tagItem.Width;
			var height = 26;

			var x = InformationAreaWidth + pos - width / 2;
			var y = thumbBottom - height;
			tagItem.Arrange(new Rect(x, y, width, height));
		}
		#endregion

		/// <summary>
		/// Non-positive intervals are ignored, so the header never gets a zero or negative tick
		/// step.
		/// </summary>
		public void SetInterval(double interval) {
			if(interval <= 0) { return; }
			_tickPanelHead.TickInterval = interval;
		}
		#endregion

		/// <summary>
		/// The splitter may not exist yet when the setting changes, hence the null check.
		/// </summary>
		private void OnAllowChangeInformationWidthChanged(bool value) {
			if(_informationSpliter != null) {
				_informationSpliter.IsEnabled = value;
			}
		}

		public event EventHandler OnInformationDoubleClick;

		/// <summary>
		/// Forwards the original sender, not this panel, so handlers see which control was
		/// double-clicked.
		/// </summary>
		private void Control_XDoubleClicked(object sender, EventArgs e) {
			OnInformationDoubleClick?.Invoke(sender, e);
		}
	}
}
