/*
 * Shows a numeric or time value in a text box that the user can type into or change by dragging
 * across it horizontally. A semi-transparent Thumb sits over the TextBox. A press that moves less
 * than FocusRange pixels counts as a click and focuses the box, while a longer move becomes a drag
 * that maps mouse distance to a new value. When bound, the value lives in the DataContext through
 * the base class's Get/SetDataFromDataContext. UpdateToTextBox copies it into Value and into the
 * box text through a display converter chosen by SpinValueType. Typed edits are committed on focus
 * loss, and closing the host window unhooks every handler and drops both children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using IxtaVan.Theme.Utils;
using Win32 = TorriTro.TimeAxis.Win32;
using Thumb = System.Windows.Controls.Primitives.Thumb;

namespace IxtaVan.Theme.Controls.SpinControl
{
    public class SpinTextBox : BaseSpinControl
    {
        #region property
        /// <summary>
        /// Applied to the inner TextBox in OnPropertyChanged, not through a template.
        /// </summary>
        public static readonly DependencyProperty TextBoxStyleProperty = DependencyProperty.Register(
            "TextBoxStyle",
            typeof(Style),
            typeof(SpinTextBox), new PropertyMetadata(default(Style)));

        /// <summary>
        /// Applied to the covering Thumb in OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty MaskThumbStyleProperty = DependencyProperty.Register(
            "MaskThumbStyle",
            typeof(Style),
            typeof(SpinTextBox), new PropertyMetadata(default(Style)));


        public static readonly DependencyProperty AllowEmptyTextProperty = DependencyProperty.Register(
            "AllowEmptyText",
            typeof(bool),
            typeof(SpinTextBox), new PropertyMetadata(true));


        public Style TextBoxStyle
        {
            get { return (Style) GetValue(TextBoxStyleProperty); }
            set { SetValue(TextBoxStyleProperty, value); }
        }

        public Style MaskThumbStyle
        {
            get { return (Style)GetValue(MaskThumbStyleProperty); }
            set { SetValue(MaskThumbStyleProperty, value); }
        }

        public bool AllowEmptyText
        {
            get { return (bool)GetValue(AllowEmptyTextProperty); }
            set { SetValue(AllowEmptyTextProperty, value); }
        }

        /// <summary>
        /// When true, the box shows the display converter's NaN text instead of the number; any
        /// change to Value resets it to false.
        /// </summary>
        public static readonly DependencyProperty IsNaNProperty = DependencyProperty.Register(
            "IsNaN",
            typeof(bool),
            typeof(SpinTextBox), new PropertyMetadata(false));

        public bool IsNaN
        {
            get { return (bool)GetValue(IsNaNProperty); }
            set { SetValue(IsNaNProperty, value); }
        }

        /// <summary>
        /// Optional extra step on committed text, run after the display converter has parsed it and
        /// before it is read as a double.
        /// </summary>
        public SpinTextBoxAfterEditConverter AfterEditConverter { get; set; }


        #endregion
        /// <summary>
        /// Raised after both a typed edit and a completed drag; NewValue always wraps the number as
        /// seconds, even when SpinValueType is Number.
        /// </summary>
        public event EventHandler<SpinTextBoxEditCompletedArguments> OnEditCompleted;
        public event EventHandler<TimeSpan> OnDrag;
        
        /// <summary>
        /// Visual children in z-order; the Thumb is added after the TextBox, so it draws on top and
        /// gets the mouse first. Set to null on dispose.
        /// </summary>
        private List<Visual> _visuals = new List<Visual>();

        private TextBox _textBox;
        private Thumb _maskThumb;
        /// <summary>
        /// Becomes true once the drag distance reaches FocusRange; until then a press counts as a
        /// click that focuses the box.
        /// </summary>
        private bool _isDragMode;
        /// <summary>
        /// Value read from the DataContext when the drag starts; every drag value is this plus
        /// distance times DeltaFactor.
        /// </summary>
        private double _startValue;
        /// <summary>
        /// Pixels of horizontal travel needed before a press turns into a value drag.
        /// </summary>
        private const double FocusRange = 5.0;
        /// <summary>
        /// Set when the last commit came from blank text, so the box stays empty instead of showing
        /// the 0 stored for it.
        /// </summary>
        private bool _isLastEmptyString;
        private MouseWatcher _mouseWatcher;
        private double m_dvalue;

        protected SpinTextBoxDisplayTextConverter _displayTextConverter;

        /// <summary>
        /// Builds both children and wires their handlers, then waits for Loaded to hook the
        /// window's Closed event, because Window.GetWindow can find the host only then.
        /// </summary>
        public SpinTextBox()
        {
            _textBox = CreateTextBox();
            AddVisual(_textBox);

            _textBox.LostFocus += _textBox_LostFocus;
            _textBox.GotFocus += _textBox_GotFocus;
            _textBox.KeyDown += _textBox_KeyDown;

            _maskThumb = CreateMaskThumb();
            AddVisual(_maskThumb);

            _maskThumb.DragStarted += _maskThumb_DragStarted;
            _maskThumb.DragCompleted += _maskThumb_DragCompleted;
            _maskThumb.DragDelta += _maskThumb_DragDelta;

            DataContextChanged += SpinTextBox_DataContextChanged;

            _mouseWatcher = new MouseWatcher();

            Loaded += SpinTextBox_Loaded;
        }

        private void SpinTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes itself so that reloading the control never adds a second Closed
            // handler.
            Loaded -= SpinTextBox_Loaded;
            var blankWindow = Window.GetWindow(this);
            if (blankWindow == null)
            {
                return;
            }
            blankWindow.Closed += Window_Closed;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            var blankWindow = Window.GetWindow(this);
            if (blankWindow == null)
            {
                return;
            }
            blankWindow.Closed -= Window_Closed;
            // Everything is released only once the window is gone; after this the control has no
            // children and its handlers are detached.
            OnDispose();
        }

        private void OnDispose()
        {
            _textBox.LostFocus -= _textBox_LostFocus;
            _textBox.GotFocus -= _textBox_GotFocus;
            _textBox.KeyDown -= _textBox_KeyDown;

            _maskThumb.DragStarted -= _maskThumb_DragStarted;
            _maskThumb.DragCompleted -= _maskThumb_DragCompleted;
            _maskThumb.DragDelta -= _maskThumb_DragDelta;

            DataContextChanged -= SpinTextBox_DataContextChanged;

            RemoveVisual(_textBox);
            RemoveVisual(_maskThumb);
            if (DataContext is INotifyPropertyChanged oldObj)
            {
                oldObj.PropertyChanged -= DataContextPropertyChanged;
            }
            // The DataContextChanged handler was removed above, so clearing DataContext here does
            // not resubscribe or refresh anything.
            DataContext = null;

            
            _textBox = null;
            _maskThumb = null;

            _displayTextConverter = null;

            _visuals.Clear();
            _visuals = null;
        }

        private void AddVisual(Visual visual)
        {
            _visuals.Add(visual);
            AddVisualChild(visual);
        }

        private void RemoveVisual(Visual visual)
        {
            _visuals.Remove(visual);
            RemoveVisualChild(visual);
        }

        private void SpinTextBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // With binding off, the control neither listens to the new DataContext nor reads from
            // it here.
            if (!IsUseBind)
            {
                return;
            }
            UpdateDataContext(e);
        }

        private void UpdateDataContext(DependencyPropertyChangedEventArgs e)
        {
            var oldObj = e.OldValue as INotifyPropertyChanged;
            var newObj = e.NewValue as INotifyPropertyChanged;

            // Moves the PropertyChanged subscription from the old source to the new one, so only
            // the current source can refresh the box.
            ChangeSubscribleDataContext(oldObj, newObj);

            UpdateToTextBox();
        }

        /// <summary>
        /// Passing the same object for both arguments removes the handler and adds it again,
        /// leaving exactly one subscription.
        /// </summary>
        private void ChangeSubscribleDataContext(INotifyPropertyChanged oldObj, INotifyPropertyChanged newObj)
        {
            if (oldObj != null)
            {
                oldObj.PropertyChanged -= DataContextPropertyChanged;
            }

            if (newObj != null)
            {
                newObj.PropertyChanged += DataContextPropertyChanged;
            }
        }

        private void DataContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propName = e.PropertyName;
            // A null or empty name means every property changed, so the box is refreshed as well.
            if (string.IsNullOrEmpty(propName))
            {
                UpdateToTextBox();
                return;
            }
            // Only a change to the property named by PropertyPath refreshes the box; the match
            // ignores case, so "Width" and "width" both count.
            if (propName.Equals(PropertyPath, StringComparison.OrdinalIgnoreCase))
            {
                UpdateToTextBox();
            }
        }

        private void _textBox_KeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // Both Return and Escape move focus onward, which raises LostFocus and so commits the
            // typed text; Escape does not cancel the edit.
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }

        private void _textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            var text = textBox.Text;

            // Selecting all the text means the first keystroke replaces the whole value.
            textBox.SelectionStart = 0;
            textBox.SelectionLength = textBox.Text.Length;

            EnterEditMode();
        }

        private void _textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            LeaveEditMode();
        }

        private void _maskThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Captures the starting value and the screen cursor position; the mouse watcher
            // measures horizontal distance from this point.
            _startValue = GetDataFromDataContext();
            _isDragMode = false;

            Win32.GetCursorPos(out Win32.POINT pos);
            _mouseWatcher.StartMouse(MouseWatcherDragDirectionEnum.Horizontal, new Point(pos.X, pos.Y));
        }

        private void _maskThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double deltaX = _mouseWatcher.GetDistance();

            Win32.GetCursorPos(out Win32.POINT pos);
            _mouseWatcher.UpdateMouse(new Point(pos.X, pos.Y));

            // On the first move that reaches 5 pixels, the cursor is hidden and the distance is
            // set to zero so the value does not jump by the threshold.
            if (Math.Abs(deltaX) >= FocusRange && !_isDragMode)
            {
                Win32.ShowCursor(false);
                deltaX = 0;
                _isDragMode = true;
            }

            if (_isDragMode)
            {
                // Example: with a start value of 10, DeltaFactor 0.5 and a distance of 8, the new
                // value is 14, then clamped into MinValue..MaxValue.
                double newValue = _startValue + deltaX * DeltaFactor;
                newValue = Math.Max(MinValue, Math.Min(newValue, MaxValue));

                // 拖动过程中不断更新斜杆上的数据，不断更新值到DataContext
                if (DragingUpdate)
                {
                    SetDataFromDataContext(newValue);
                }

                // 仅仅更新值到textBox上，目的让TextBox上的值不断增加，后面再弹起的时候还原里面的数值
                // 注意，textbox的值实际已经改变
                SetTextBoxValue(newValue);
            }
        }

        private void _maskThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (_isDragMode)
            {
                var deltaX = _mouseWatcher.GetDistance();
                var newValue = _startValue + deltaX * DeltaFactor;

                newValue = Math.Max(MinValue, Math.Min(newValue, MaxValue));

                // A NaN result leaves the stored value untouched and only resets the watcher.
                if (double.IsNaN(newValue))
                {
                    _mouseWatcher.ResetMouse();
                    return;
                }

                // Commit order: store the value in the DataContext, refresh Value and the text
                // from it, then raise the drag-completed, lazy-change and edit-completed
                // notifications.
                _isLastEmptyString = false;
                SetDataFromDataContext(newValue);

                UpdateToTextBox();

                RaiseValueOnDragCompleted(newValue);
                RaiseLazyValueChanged(newValue);

                OnEditCompleted?.Invoke(this, new SpinTextBoxEditCompletedArguments {NewValue = TimeSpan.FromSeconds(newValue)});

                _mouseWatcher.ResetMouse();
            }
            else
            {
                // A press that never reached the drag threshold is treated as a click and starts
                // typing in the box.
                _textBox.Focus();
            }
        }

        /// <summary>
        /// Measures every child with the full constraint and passes the largest finite width and
        /// height among them to the base.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var widthConstraint = constraint.Width;
            var heightConstraint = constraint.Height;
            double width = 0.0d;
            double height = 0.0d;

            foreach (var element in _visuals.OfType<FrameworkElement>())
            {
                element.Measure(constraint);

                if (!double.IsInfinity(element.DesiredSize.Width))
                {
                    width = Math.Max(width, element.DesiredSize.Width);
                }

                if (!double.IsInfinity(element.DesiredSize.Height))
                {
                    height = Math.Max(height, element.DesiredSize.Height);
                }
            }

            if (double.IsInfinity(widthConstraint))
            {
                widthConstraint = width;
            }

            if (double.IsInfinity(heightConstraint))
            {
                heightConstraint = height;
            }

            return base.MeasureOverride(new Size(width, height));
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == PropertyPathProperty)
            {

            }
            else if (e.Property == SpinValueTypeProperty)
            {
                // The converter is recreated for the new SpinValueType, then the text is refreshed.
                _displayTextConverter = null;
                if (_displayTextConverter == null)
                {
                    var spinValue = (SpinValueEnum) e.NewValue;
                    switch (spinValue)
                    {
                        case SpinValueEnum.Number:
                            _displayTextConverter = new SpinTextBoxDisplayTextConverter();
                            break;
                        case SpinValueEnum.TimeSpan:
                            _displayTextConverter = new SpinTextBoxDisplayTimeConverter();
                            break;
                        default:
                            break;
                    }
                    
                }

                UpdateToTextBox();
            }
            else if (e.Property == ValueProperty)
            {
                IsNaN = false;
                // Keeps the last numeric value so that an IsNaN toggle can redraw without reading
                // the DataContext again.
                m_dvalue = (double)e.NewValue;
                UpdateToTextBox();
            }
            else if (e.Property == MaskThumbStyleProperty)
            {
                _maskThumb.Style = e.NewValue as Style;
            }
            else if (e.Property == TextBoxStyleProperty)
            {
                _textBox.Style = e.NewValue as Style;
            }

            else if (e.Property == IsNaNProperty)
            {
                // Redraws from m_dvalue, so the text switches between the NaN text and the number.
                SetTextBoxValue(m_dvalue);
            }
            else if (e.Property == IsUseBindProperty)
            {
                var newObj = e.NewValue;
                if (newObj is bool useBind)
                {
                    var dataContext = DataContext as INotifyPropertyChanged;
                    // Turning binding on subscribes to the current DataContext; turning it off
                    // only unsubscribes and leaves the text as it is.
                    if (useBind)
                    {
                        ChangeSubscribleDataContext(dataContext, dataContext);
                    }
                    else
                    {
                        ChangeSubscribleDataContext(dataContext, null);
                    }
                }
            }

            base.OnPropertyChanged(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Both children fill the whole area, so the Thumb fully covers the TextBox.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _textBox.Arrange(new Rect(arrangeBounds));
            _maskThumb.Arrange(new Rect(arrangeBounds));
            return base.ArrangeOverride(arrangeBounds);
        }

        /// <summary>
        /// Refreshes the text once XAML initialisation ends and asks WPF to re-evaluate
        /// SpinValueType.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            UpdateToTextBox();
            InvalidateProperty(SpinValueTypeProperty);
            
        }


        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        protected override int VisualChildrenCount => _visuals?.Count ?? 0;

        #region 操作辅助

        /// <summary>
        /// Override points for supplying a customised TextBox or Thumb; each is called once, from
        /// the constructor.
        /// </summary>
        protected virtual TextBox CreateTextBox()
        {
            return new TextBox();
        }

        protected virtual Thumb CreateMaskThumb()
        {
            return new Thumb
            {
                Opacity = 0.4,
            };
        }

        private void SetDisplayConverter(SpinTextBoxDisplayTextConverter converter)
        {
            if (converter == null)
            {
                throw new Exception("转换器不能为空");
            }

        }

        /// <summary>
        /// Picks the converter lazily from SpinValueType; for any other enum value it stays null.
        /// </summary>
        private SpinTextBoxDisplayTextConverter GetDisplayConverter()
        {
            if (_displayTextConverter == null)
            {
                switch (SpinValueType)
                {
                    case SpinValueEnum.Number:
                        _displayTextConverter = new SpinTextBoxDisplayTextConverter();
                        break;
                    case SpinValueEnum.TimeSpan:
                        _displayTextConverter = new SpinTextBoxDisplayTimeConverter();
                        break;
                    default:
                        break;
                }
            }

            return _displayTextConverter;
        }


        private void EnterEditMode()
        {
            _textBox.Focus();
            // Hiding the Thumb lets mouse clicks reach the TextBox while editing.
            _maskThumb.Visibility = Visibility.Hidden;
        }

        private void LeaveEditMode()
        {
            // Read before committing, because UpdateToTextBox rewrites the box and RawString must
            // carry exactly what the user typed.
            var rawText = _textBox.Text;

            _maskThumb.Visibility = Visibility.Visible;

            // 在输入状态下，TextBox和DataContext是分开的，我们把数值存到DataContext里面
            UpdateToDataContextSource();

            // 输入状态下是直接编辑TextBox，收到后我们只需要更新DataContext的内容就可以了
            UpdateToTextBox();

            var data = GetDataFromDataContext();
            RaiseValueOnEditCompleted(data);
            RaiseLazyValueChanged(data);
            if (!double.IsNaN(data))
            {
                OnEditCompleted?.Invoke(this, new SpinTextBoxEditCompletedArguments {NewValue = TimeSpan.FromSeconds(data), RawString = rawText});
            }
        }

        /// <summary>
        /// Reads the DataContext value into Value, then writes the box text, which stays empty
        /// after a blank commit.
        /// </summary>
        private void UpdateToTextBox()
        {
            // 从DataContext更新
            var dvalue = GetDataFromDataContext();

            SetValue(ValueProperty, dvalue);
            if (_isLastEmptyString && dvalue != 0)
            {
                _isLastEmptyString = false;
            }
            if (_isLastEmptyString)
            {
                SetTextBoxValue(string.Empty);
                return;
            }
            SetTextBoxValue(dvalue);
        }

        protected override void OnSetValue(double dvalue)
        {
            SetDataFromDataContext(dvalue);
        }

        private void SetTextBoxValue(double dvalue)
        {
            if (IsNaN)
            {
                _textBox.Text = GetDisplayConverter().GetNaN();
                return;
            }
            // Rounds to three decimals first, so 1.23456 is displayed from 1.235.
            _textBox.Text = GetDisplayConverter().Convert(Math.Round(dvalue,3));
        }

        private void SetTextBoxValue(string dvalue)
        {
            if (IsNaN)
            {
                _textBox.Text = GetDisplayConverter().GetNaN();
                return;
            }
            _textBox.Text = GetDisplayConverter().Convert(dvalue);
        }

        /// <summary>
        /// 更新到DataContext
        /// </summary>
        protected void UpdateToDataContextSource()
        {
            // The shown text is turned back through the display converter's Parse, then through
            // the optional AfterEditConverter, before it is parsed as a double.
            var text = _textBox.Text;

            // 从显示文本转换为实际数值
            text = GetDisplayConverter().Parse(text);
            if (AfterEditConverter != null)
            {
                text = AfterEditConverter.Convert(text);
            }

            // Blankness is judged on the raw box text, not the converted text; a blank box stores
            // 0 and marks the box to stay empty.
            _isLastEmptyString = string.IsNullOrWhiteSpace(_textBox.Text);

            if (_isLastEmptyString)
            {
                SetDataFromDataContext(0);
                return;
            }

            // Text that does not parse leaves the stored value unchanged, and the following
            // UpdateToTextBox puts the old value back in the box.
            if (double.TryParse(text, out double dval))
            {
                SetDataFromDataContext(dval);
            }
        }
        #endregion
    }
}
