/*
 * A vertical list of timeline blocks, one per row, each placed horizontally by mapping its
 * StartTime and EndTime onto the range from StartPoint to EndPoint. Left presses on blocks drive
 * plain, Ctrl and Shift selection, which is kept in _selectedItems. A vertical drag of any block
 * shows a thin indicator between rows and, on release, moves every selected block to the gap under
 * the mouse. Row order is the order of _items, which also sets the visual child order, and overlay
 * visuals such as the indicator come last so they paint above the blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorriTro.TimeAxis
{
    public class InteractivePanel : DuoSlider
    {
        private List<TimePanelItem> _items = new List<TimePanelItem>();

        private List<System.Windows.Media.Visual> _overVisuals = new List<System.Windows.Media.Visual>();

        private System.Windows.Controls.Border _selectBorder = new Border();

        private FrameworkElement _dragIndicator = new Border();

        /// <summary>
        /// A left press sets _isPressed and a release clears it; any mouse move while it is set
        /// marks _isDrag.
        /// </summary>
        private bool _isPressed, _isDrag;

        /// <summary>
        /// Anchor and current end of a Shift range; plain and Ctrl clicks move both to the clicked
        /// block.
        /// </summary>
        private TimePanelItem _shiftStartItem, _shiftEndItem;

        private int _startIndex = -1;

        public static readonly DependencyProperty EffectStyleProperty = DependencyProperty.Register("EffectStyle",
            typeof(Style), typeof(InteractivePanel), new PropertyMetadata(null));

        public Style EffectStyle
        {
            get => (Style)GetValue(EffectStyleProperty);
            set => SetValue(EffectStyleProperty, value);
        }

        /// <summary>
        /// Row height and row gap in device-independent units. The defaults 30 and 5 put row i's
        /// top at i times 35.
        /// </summary>
        public double BlockHeight
        {
            get;
            set;
        } = 30;

        public double LineSpace
        {
            get;
            set;
        } = 5;

        private List<TimePanelItem> _selectedItems = new List<TimePanelItem>();

        public IEnumerable<TimePanelItem> SelectedItems => _selectedItems;

        public InteractivePanel()
        {
            _selectBorder = new Border { BorderThickness = new Thickness(1), BorderBrush = System.Windows.Media.Brushes.Black, Background = null };
            _dragIndicator = new Border() { Background = System.Windows.Media.Brushes.Black };

            Duration = TimeSpan.FromSeconds(5);
            EndPoint = TimeSpan.FromSeconds(3);

            _items = new List<TimePanelItem>();

            for (int i = 0; i < 10; i++)
            {
                AddItem(new TimePanelItem { Content = i });
            }

            AddOverItem(_selectBorder);
            AddOverItem(_dragIndicator);
            _dragIndicator.Visibility = Visibility.Hidden;

            _border.MouseLeftButtonDown += _border_MouseLeftButtonDown;
        }

        /// <summary>
        /// A press on the background clears the selection but keeps the Shift anchor, so a later
        /// Shift-click still ranges from the last anchored block.
        /// </summary>
        private void _border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            foreach (var item in _selectedItems)
            {
                item.IsSelected = false;
            }
            _selectedItems.Clear();
        }

        /// <summary>
        /// A press on a block that is already selected changes nothing, so pressing one member of a
        /// multi-selection keeps the whole group for a following drag. Only the left Ctrl and Shift
        /// keys are checked; with the right-hand keys the press acts as a plain click.
        /// </summary>
        private void Item_OnClick(object sender, EventArgs e)
        {
            if (_isDrag) return;
            var hitItem = sender as TimePanelItem;
            if (_selectedItems.Contains(hitItem)) return;
            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                CtrlSelect(hitItem);
                return;
            }
            if (Keyboard.IsKeyDown(Key.LeftShift))
            {
                ShiftSelect(hitItem);
                return;
            }
            RegularSelect(hitItem);
        }

        // 增选
        private void CtrlSelect(TimePanelItem currentItem)
        {
            if (!_selectedItems.Contains(currentItem))
            {
                currentItem.IsSelected = true;
                _selectedItems.Add(currentItem);
            }
            _shiftStartItem = currentItem;
            _shiftEndItem = currentItem;
        }

        // 连选
        private void ShiftSelect(TimePanelItem currentItem)
        {
            if (_items.Contains(_shiftStartItem) && _items.Contains(currentItem))
            {
                if (_shiftEndItem == currentItem) return;
                foreach (var item in _selectedItems)
                {
                    item.IsSelected = false;
                }
                _selectedItems.Clear();
                var startIndex = _items.IndexOf(_shiftStartItem);
                var endIndex = _items.IndexOf(currentItem);
                var min = Math.Min(startIndex, endIndex);
                var max = Math.Max(startIndex, endIndex);
                for (int i = min; i <= max; i++)
                {
                    _items[i].IsSelected = true;
                    _selectedItems.Add(_items[i]);
                }
                _shiftEndItem = currentItem;
            }
            else
            {
                RegularSelect(currentItem);
            }
        }

        // 普通选择
        private void RegularSelect(TimePanelItem currentItem)
        {
            foreach (var item in _selectedItems)
            {
                item.IsSelected = false;
            }
            _selectedItems.Clear();
            _selectedItems.Add(currentItem);
            currentItem.IsSelected = true;
            _shiftStartItem = currentItem;
            _shiftEndItem = currentItem;
        }

        #region 拖拽
        /// <summary>
        /// Runs for every drag phase. The indicator is a 2-unit-high bar centred in the gap above
        /// the hit row. Example with defaults: hit row 1 gives 35 minus 2.5 = 32.5, midway between
        /// row 0's bottom at 30 and row 1's top at 35; row 0 uses the top edge 0. If the hit row at
        /// Complete equals the row at Start, no reorder happens.
        /// </summary>
        private void Item_OnVerticalDrag(object sender, TimePanelVerticalDragArguments e)
        {
            var pos = Mouse.GetPosition(this);
            var hitIndex = GetCurrentHitItemIndex(pos);
            var dropIndicatorLeft = hitIndex * (BlockHeight + LineSpace) - (hitIndex == 0 ? 0 : LineSpace / 2);

            _dragIndicator.Arrange(new Rect(0, dropIndicatorLeft - 1, this.DesiredSize.Width, 2));
            // Invalidating queues a layout pass, which after a Complete places the blocks by their
            // reordered list positions.
            this.InvalidateArrange();

            if (e.State == DragState.Start)
            {
                _startIndex = hitIndex;
            }
            else if (e.State == DragState.Complete)
            {
                if (hitIndex != _startIndex)
                {
                    Resort(hitIndex);
                }
                _startIndex = -1;
                _dragIndicator.Visibility = Visibility.Hidden;
            }
            else if (_dragIndicator.Visibility != Visibility.Visible)
            {
                _dragIndicator.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 调整当前选中的item到对应的序号处
        /// </summary>
        /// <param name="index"></param>
        private void Resort(int index)
        {
            if (index <= 0)
            {
                ResortToFirst();
            }
            else if (index >= _items.Count)
            {
                ResortToTail();
            }
            else
            {
                var head = _items.Take(index).Where(i => !_selectedItems.Contains(i)).ToArray();
                var tail = _items.Skip(index).Where(i => !_selectedItems.Contains(i)).ToArray();
                var moved = _selectedItems.OrderBy(i => _items.IndexOf(i)).ToArray();
                _items.Clear();
                _items.AddRange(head);
                _items.AddRange(moved);
                _items.AddRange(tail);
            }
        }

        /// <summary>
        /// 调整当前选中的item到最前
        /// </summary>
        private void ResortToFirst()
        {
            var otherItems = _items.Where(i => !_selectedItems.Contains(i)).ToArray();
            var moved = _selectedItems.OrderBy(i => _items.IndexOf(i)).ToArray();
            _items.Clear();
            _items.AddRange(moved);
            _items.AddRange(otherItems);
        }

        /// <summary>
        /// 调整当前选中的item到最后
        /// </summary>
        private void ResortToTail()
        {
            var otherItems = _items.Where(i => !_selectedItems.Contains(i)).ToArray();
            var moved = _selectedItems.OrderBy(i => _items.IndexOf(i)).ToArray();
            _items.Clear();
            _items.AddRange(otherItems);
            _items.AddRange(moved);
        }
        #endregion

        #region 布局
        /// <summary>
        /// Children run base visuals first, then blocks, then overlays; GetVisualChild maps a flat
        /// index across these three lists in that order.
        /// </summary>
        protected override int VisualChildrenCount => _visuals.Count + _items.Count + _overVisuals.Count;

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            if (index < _visuals.Count)
            {
                return _visuals[index];
            }
            else
            {
                index -= _visuals.Count;
                if (index < _items.Count)
                {
                    return _items[index];
                }
                else
                {
                    index -= _items.Count;
                    return _overVisuals[index];
                }
            }
        }

        /// <summary>
        /// Under an unbounded height, such as in a vertical StackPanel, the height is derived from
        /// the rows: n blocks take n times BlockHeight plus n minus 1 gaps. Example: 10 blocks with
        /// defaults give 300 + 45 = 345.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (double.IsInfinity(constraint.Height))
            {
                var height = BlockHeight * _items.Count;
                if (_items.Count > 0)
                {
                    height += LineSpace * (_items.Count - 1);
                }
                constraint = new Size(constraint.Width, height);
            }
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _border.Arrange(new Rect(arrangeBounds));
            for (int i = 0; i < _items.Count; i++)
            {
                ArrangeItem(i, arrangeBounds);
            }
            base.ArrangeOverride(arrangeBounds);
            return arrangeBounds;
        }

        /// <summary>
        /// As a preview override, this runs before the blocks under the mouse see the press.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            _isDrag = false;
            _isPressed = true;
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            _isDrag = false;
            _isPressed = false;
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Any movement while pressed counts as a drag; there is no minimum distance.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_isPressed)
            {
                _isDrag = true;
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Maps a y coordinate to a row, where every row after the first also claims the gap above
        /// it. With defaults, row 0 covers 0 to 30, row 1 covers 30 to 65 and row 2 covers 65 to
        /// 100, and a shared boundary goes to the lower index. A y at or above the top gives 0, and
        /// one past the last row gives _items.Count, which Resort treats as the end.
        /// </summary>
        public int GetCurrentHitItemIndex(Point point)
        {
            var half = point.Y;
            var maxLength = _items.Count;

            if (half <= 0)
            {
                return 0;
            }

            for (int i = 0; i < maxLength; i++)
            {
                var actionStartIndex = i * (BlockHeight + LineSpace) - (i == 0 ? 0 : LineSpace);
                var actionLength = BlockHeight + (i == 0 ? 0 : LineSpace);
                if (half >= actionStartIndex && half <= actionStartIndex + actionLength)
                {
                    return i;
                }
            }
            return maxLength;
        }

        /// <summary>
        /// The block's width is its duration's share of the visible range, and its left edge is its
        /// start offset's share. A block starting before StartPoint is clamped to left 0 without
        /// being shortened. Example: range 0 to 3 s, panel width 300 and a block from 1 to 2 s give
        /// left 100 and width 100. EndPoint must lie after StartPoint, since the visible duration
        /// is the divisor.
        /// </summary>
        public void ArrangeItem(int i, Size arrangeBounds)
        {
            var item = _items[i];

            var top = i * (BlockHeight + LineSpace);
            var width = arrangeBounds.Width;
            var height = BlockHeight;
            var left = 0D;
            var startTime = StartPoint;
            var duration = (EndPoint - startTime).TotalSeconds;

            width = (item.EndTime - item.StartTime).TotalSeconds / duration * arrangeBounds.Width;
            var start = (item.StartTime - startTime).TotalSeconds / duration;
            if (start < 0)
            {
                start = 0;
            }
            left = start * arrangeBounds.Width;
            item.Arrange(new Rect(left, top, width, height));
        }
        #endregion

        public void Clear()
        {
            foreach (var item in _items)
            {
                item.IsSelected = false;
                item.OnVerticalDrag -= Item_OnVerticalDrag;
                item.OnClick -= Item_OnClick;
                base.RemoveVisualChild(item);
            }
            _items.Clear();
            _selectedItems.Clear();
        }

        /// <summary>
        /// Blocks become visual children of the panel and report clicks and vertical drags to it;
        /// their horizontal and edge drags are not subscribed here.
        /// </summary>
        private void AddItem(TimePanelItem item)
        {
            _items.Add(item);
            base.AddVisualChild(item);
            item.OnVerticalDrag += Item_OnVerticalDrag;
            item.OnClick += Item_OnClick;
        }

        private void AddOverItem(Visual visual)
        {
            _overVisuals.Add(visual);
            base.AddVisualChild(visual);
        }
    }
}
