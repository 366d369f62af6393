/*
 * Provides a number or time input made of a TextBox with a semi-transparent Thumb over it. A press
 * that moves less than 5 px counts as a click: it focuses the box and hides the thumb so the user
 * can type. Losing focus parses the text through the display converter, writes it back and raises
 * the completion events. A sideways drag hides the cursor once it passes 5 px and sets the value
 * to start value + distance × DeltaFactor, limited to MinValue..MaxValue, with MouseWatcher
 * supplying a distance that carries on past the screen edges. Values pass through the base class's
 * GetDataFromDataContext and SetDataFromDataContext. With IsUseBind set, the control also follows
 * the DataContext's PropertyChanged for the property named by PropertyPath.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TorriTro.TimeAxis
{
    /// <summary>
    /// 文本框显示，
    /// 默认单击就可以修改文本框内的值
    /// </summary>
    [Obsolete("已迁移到 IxtaVan.Theme 中")]
    public class SpinTextBox : BaseSpinControl
    {
        /// <summary>
        /// Pixels of movement a press must reach before it becomes a value drag; a release below
        /// this is handled as a click.
        /// </summary>
        private const double FocusRange = 5;
        // ReSharper disable once InconsistentNaming
        private System.Windows.Controls.TextBox _textBox;
        /// <summary>
        /// Covers the whole text box; while it is visible it handles the mouse, and edit mode hides
        /// it.
        /// </summary>
        private System.Windows.Controls.Primitives.Thumb _maskThumb;

        /// <summary>
        /// Set once the drag passes FocusRange; on release it decides between committing the drag
        /// and focusing the text box.
        /// </summary>
        private bool _isDragMode;
        /// <summary>
        /// Value captured at drag start; the drag target is always computed from it rather than
        /// step by step.
        /// </summary>
        private double _startValue;

        /// <summary>
        /// The last Value, kept so that a change of IsNaN can redraw it.
        /// </summary>
        private double _rawValue;

        /// <summary>
        /// Set when the last committed text was blank; UpdateToTextBox then builds the text from an
        /// empty string, which both converters render as zero.
        /// </summary>
        private bool _isLastEmptyString;

        /// <summary>
        /// 鼠标监视器
        /// </summary>
        private MouseWatcher _mouseWatcher;

        /// <summary>
        /// Created lazily from SpinValueType; a later change of SpinValueType replaces it with one
        /// for the new type.
        /// </summary>
        protected SpinTextBoxDisplayTextConverter _displayTextConverter;

        #region DependencyProperty

        public static readonly DependencyProperty TextBoxStyleProperty =
            DependencyProperty.Register(
                nameof(TextBoxStyle),
                typeof(Style),
                typeof(SpinTextBox),
                new PropertyMetadata(default(Style)));

        public Style TextBoxStyle
        {
            get { return (Style)GetValue(TextBoxStyleProperty); }
            set { SetValue(TextBoxStyleProperty, value); }
        }

        public static readonly DependencyProperty MaskThumbStyleProperty =
            DependencyProperty.Register(
                nameof(MaskThumbStyle),
                typeof(Style),
                typeof(SpinTextBox),
                new PropertyMetadata(default(Style)));

        public Style MaskThumbStyle
        {
            get { return (Style)GetValue(MaskThumbStyleProperty); }
            set { SetValue(MaskThumbStyleProperty, value); }
        }


        public static readonly DependencyProperty AllowEmptyTextProperty =
            DependencyProperty.Register(
                nameof(AllowEmptyText),
                typeof(bool),
                typeof(SpinTextBox),
                new PropertyMetadata(true));

        /// <summary>
        /// 是否允许空文本
        /// </summary>
        public bool AllowEmptyText
        {
            get { return (bool)GetValue(AllowEmptyTextProperty); }
            set { SetValue(AllowEmptyTextProperty, value); }
        }

        /// <summary>
        /// When true, the text shows the converter's NaN marker instead of the number; any change
        /// of Value sets it back to false.
        /// </summary>
        public static readonly DependencyProperty IsNaNProperty =
            DependencyProperty.Register(
                nameof(IsNaN),
                typeof(bool),
                typeof(SpinTextBox),
                new PropertyMetadata(false));

        public bool IsNaN
        {
            get { return (bool)GetValue(IsNaNProperty); }
            set { this.SetValue(IsNaNProperty, value); }
        }
        #endregion

        /// <summary>
        /// NewValue is always the value read as seconds, even when the value type is Normal.
        /// </summary>
        public event EventHandler<SpinTextBoxEditCompletedArguments> OnEditCompleted;

        public event EventHandler<TimeSpan> OnDrag;

        /// <summary>
        /// Optional hook applied to the parsed text before it is read as a double.
        /// </summary>
        public SpinTextBoxAfterEditConverter AfterEditConverter { get; set; }

        public SpinTextBox()
        {
            // Both children are later arranged over the same full rectangle, so the thumb lies
            // over the text box.
            this._textBox = this.CreateTextBox();
            {
                this.AddVisual(this._textBox);
                this._textBox.LostFocus += _textBox_LostFocus;
                this._textBox.GotFocus += _textBox_GotFocus;
                this._textBox.KeyDown += _textBox_KeyDown;
            }

            this._maskThumb = this.CreateMaskThumb();
            {
                this.AddVisual(this._maskThumb);
                this._maskThumb.DragStarted += _maskThumb_DragStarted;
                this._maskThumb.DragCompleted += _maskThumb_DragCompleted;
                this._maskThumb.DragDelta += _maskThumb_DragDelta;
            }
            this.DataContextChanged += SpinTextBox_DataContextChanged;

            _mouseWatcher = new MouseWatcher();
        }

        private void SpinTextBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Without IsUseBind a new DataContext is neither subscribed nor used to refresh the
            // text; switching IsUseBind on later subscribes to the current context in
            // OnPropertyChanged.
            if (IsUseBind == false)
            {
                return;
            }
            UpdateDataContext(e);
        }

        private void UpdateDataContext(DependencyPropertyChangedEventArgs e)
        {
            // A context that does not implement INotifyPropertyChanged becomes null and is not
            // subscribed, but the text is still refreshed.
            var oldContext = e.OldValue as INotifyPropertyChanged;
            var newContext = e.NewValue as INotifyPropertyChanged;

            ChangeSubscribleDataContext(oldContext, newContext);
            UpdateToTextBox();
        }

        /// <summary>
        /// Detaches before attaching, so passing the same object twice leaves exactly one handler
        /// instead of two.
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

        /// <summary>
        /// DataContext 变化时更新Text
        /// </summary>
        private void DataContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property named by PropertyPath, compared without case, or a change of all
            // properties (null or empty name) refreshes the text.
            if (string.IsNullOrEmpty(e.PropertyName) || string.Equals(e.PropertyName, this.PropertyPath, StringComparison.OrdinalIgnoreCase))
            {
                UpdateToTextBox();
            }
        }

        private void _textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox _textBox))
            {
                return;
            }

            // Enter and Escape both move focus away, which raises LostFocus and commits the typed
            // text through LeaveEditMode.
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                _textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }

        private void _textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox _textBox))
            {
                return;
            }
            // Selects the whole text so that typing replaces it.
            _textBox.SelectionStart = 0;
            _textBox.SelectionLength = _textBox.Text.Length;
            EnterEditMode();
        }

        private void _textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            LeaveEditMode();
        }

        private void _maskThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Each press begins as a possible click until the movement passes FocusRange.
            _startValue = GetDataFromDataContext();
            _isDragMode = false;

            #region 新

            Win32.POINT mousePoint;
            // Takes the cursor position in screen pixels from Win32 rather than the thumb's own
            // drag offsets, so the watcher can compare it with the screen bounds and move the
            // cursor.
            Win32.GetCursorPos(out mousePoint);
            this._mouseWatcher.StartMouse(MouseWatcherDragDirectionEnum.Horizontal, new Point(mousePoint.X, mousePoint.Y));

            #endregion
        }

        private void _maskThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Reads the distance computed by the previous event before feeding in the current
            // position.
            var deltaX = _mouseWatcher.GetDistance();

            #region 新

            Win32.POINT mousePoint;
            Win32.GetCursorPos(out mousePoint);
            this._mouseWatcher.UpdateMouse(new Point(mousePoint.X, mousePoint.Y));

            #endregion

            // On the first event whose distance reaches 5 px, hides the cursor, enters drag mode
            // and uses 0 for this event so the value does not jump. Later events use the full
            // distance, including those first pixels.
            if (Math.Abs(deltaX) >= FocusRange && _isDragMode == false)
            {
                Win32.ShowCursor(false);
                deltaX = 0;
                _isDragMode = true;
            }

            if (_isDragMode)
            {
                // Example: start 10, DeltaFactor 0.1, distance 40 gives 14, which is then limited
                // to MinValue..MaxValue.
                var target = _startValue + deltaX * this.DeltaFactor;

                // 限制区域内
                target = Math.Max(this.MinValue, Math.Min(target, this.MaxValue));

                // With DragingUpdate set, the source follows the drag as it moves; otherwise only
                // the text changes until release.
                if (this.DragingUpdate)
                {
                    SetDataFromDataContext(target);
                }
                SetTextBoxValue(target);
            }
        }

        private void _maskThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // A release after a real drag commits the value; any other release is a click and
            // gives the text box focus.
            if (_isDragMode)
            {
                var deltaX = this._mouseWatcher.GetDistance();
                var target = _startValue + deltaX * this.DeltaFactor;

                // 限制区域内
                target = Math.Max(this.MinValue, Math.Min(target, this.MaxValue));

                // A NaN result (for example from a NaN start value or limit, since Math.Max and
                // Math.Min pass NaN through) commits nothing and only restores the cursor.
                if (double.IsNaN(target))
                {
                    // 重置鼠标
                    _mouseWatcher.ResetMouse();
                    return;
                }

                // Writes the source first and refreshes the text from it, so the events below
                // report a value that is already stored.
                SetDataFromDataContext(target);
                UpdateToTextBox();

                RaiseValueOnDragCompleted(target);
                RaiseLazyValueChanged(target);
                OnEditCompleted?.Invoke(this, new SpinTextBoxEditCompletedArguments() { NewValue = TimeSpan.FromSeconds(target) });

                // 重置鼠标
                _mouseWatcher.ResetMouse();
            }
            else
            {
                _textBox.Focus();
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            double maxWidth = constraint.Width;
            double maxHeight = constraint.Height;
            double desiredHeight = 0;
            double desiredWidth = 0;
            // The desired size is the largest finite width and height among the children, and it
            // is passed on to the base measure.
            foreach (FrameworkElement item in _visuals.OfType<FrameworkElement>())
            {
                item.Measure(constraint);
                if (!double.IsInfinity(item.DesiredSize.Width))
                {
                    desiredWidth = Math.Max(desiredWidth, item.DesiredSize.Width);
                }
                if (!double.IsInfinity(item.DesiredSize.Height))
                {
                    desiredHeight = Math.Max(desiredHeight, item.DesiredSize.Height);
                }
            }
            if (double.IsInfinity(maxWidth))
            {
                maxWidth = desiredWidth;
            }
            if (double.IsInfinity(maxHeight))
            {
                maxHeight = desiredHeight;
            }
            return base.MeasureOverride(new Size(desiredWidth, desiredHeight));
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == PropertyPathProperty)
            {
            }
            else if (e.Property == SpinValueTypeProperty)
            {
                // The converter is rebuilt for the new value type; the text is refreshed either way.
                this._displayTextConverter = null;
                if (this._displayTextConverter == null)
                {
                    var valueType = (SpinValueEnum)e.NewValue;
                    if (valueType == SpinValueEnum.Number)
                    {
                        _displayTextConverter = new SpinTextBoxDisplayTextConverter() as SpinTextBoxDisplayTextConverter;
                    }
                    else if (valueType == SpinValueEnum.TimeSpan)
                    {
                        _displayTextConverter = new SpinTextBoxDisplayTimeConverter() as SpinTextBoxDisplayTextConverter;
                    }
                }
                UpdateToTextBox();
            }
            else if (e.Property == ValueProperty)
            {
                // update text值
                IsNaN = false;
                // Keeps the raw value so that a later change of IsNaN can redraw it.
                this._rawValue = (double)e.NewValue;
                UpdateToTextBox();
            }
            else if (e.Property == MaskThumbStyleProperty)
            {
                this._maskThumb.Style = e.NewValue as Style;
            }
            else if (e.Property == TextBoxStyleProperty)
            {
                this._textBox.Style = e.NewValue as Style;
            }
            else if (e.Property == IsNaNProperty)
            {
                // Redraws from the stored raw value, showing either the NaN marker or the number.
                this.SetTextBoxValue(this._rawValue);
            }
            else if (e.Property == IsUseBindProperty)
            {
                // Subscribes to or leaves the current DataContext to match the new IsUseBind
                // value.
                if (e.NewValue is bool isUsebind)
                {
                    var bindContext = this.DataContext as INotifyPropertyChanged;
                    if (isUsebind)
                    {
                        ChangeSubscribleDataContext(bindContext, bindContext);
                    }
                    else
                    {
                        ChangeSubscribleDataContext(bindContext, null);
                    }
                }
            }
            

            base.OnPropertyChanged(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            this._textBox.Arrange(new Rect(arrangeBounds));
            this._maskThumb.Arrange(new Rect(arrangeBounds));
            return base.ArrangeOverride(arrangeBounds);
        }

        public override void EndInit()
        {
            base.EndInit();

            UpdateToTextBox();

            // 更新转换器
            this.InvalidateProperty(SpinValueTypeProperty);
        }

        protected virtual System.Windows.Controls.TextBox CreateTextBox()
        {
            return new System.Windows.Controls.TextBox();
        }

        protected virtual Thumb CreateMaskThumb()
        {
            // The 0.4 opacity lets the text under the thumb show through.
            return new Thumb() { Opacity = 0.4 };
        }

        private void SetDisplayConverter(SpinTextBoxDisplayTextConverter converter)
        {
            if (converter == null)
            {
                throw new Exception("转换器不能为空");
            }
        }

        /// <summary>
        /// Builds the converter on first use from SpinValueType and returns null for any other
        /// value type.
        /// </summary>
        private SpinTextBoxDisplayTextConverter GetDisplayConverter()
        {
            if (this._displayTextConverter == null)
            {
                SpinValueEnum valueType = this.SpinValueType;
                if (valueType == SpinValueEnum.Number)
                {
                    _displayTextConverter = new SpinTextBoxDisplayTextConverter() as SpinTextBoxDisplayTextConverter;
                }
                else if (valueType == SpinValueEnum.TimeSpan)
                {
                    _displayTextConverter = new SpinTextBoxDisplayTimeConverter() as SpinTextBoxDisplayTextConverter;
                }
            }
            return this._displayTextConverter;
        }

        private void EnterEditMode()
        {
            this._textBox.Focus();
            this._maskThumb.Visibility = Visibility.Hidden;
        }

        private void LeaveEditMode()
        {
            // Captured before the refresh below replaces the text with its formatted form, so
            // RawString is exactly what was typed.
            var edittedText = this._textBox.Text;

            this._maskThumb.Visibility = Visibility.Visible;
            UpdateToDataContextSource();
            UpdateToTextBox();
            var value = GetDataFromDataContext();

            this.RaiseValueOnEditCompleted(value);
            this.RaiseLazyValueChanged(value);
            // The reported value is read back from the source after the commit, not taken from the
            // typed text.
            if (!double.IsNaN(value))
            {
                OnEditCompleted?.Invoke(this, new SpinTextBoxEditCompletedArguments() { NewValue = TimeSpan.FromSeconds(value), RawString = edittedText });
            }
        }
        #region UPDATE
        /// <summary>
        /// 从数据源更新
        /// </summary>
        private void UpdateToTextBox()
        {
            // 从数据源更新出数据
            var value = GetDataFromDataContext();

            // Keeps Value in step with the source; a change of Value comes back through
            // OnPropertyChanged, which clears IsNaN.
            this.SetValue(ValueProperty, value);

            if (this._isLastEmptyString)
            {
                this.SetTextBoxValue(string.Empty);
                this._isLastEmptyString = false;
            }
            else
            {
                this.SetTextBoxValue(value);
            }
        }

        protected override void OnSetValue(double dvalue)
        {
            SetDataFromDataContext(dvalue);
        }

        /// <summary>
        /// 更新到文本框
        /// 注意左右空格
        /// </summary>
        private void SetTextBoxValue(double dvalue)
        {
            if (this.IsNaN)
            {
                _textBox.Text = GetDisplayConverter().GetNaN();
                return;
            }
            // Rounds to 3 decimals before formatting; for example 2.0004 is shown as "2.00".
            this._textBox.Text = GetDisplayConverter().Convert(Math.Round(dvalue, 3));
        }

        private void SetTextBoxValue(string dvalue)
        {
            if (this.IsNaN)
            {
                _textBox.Text = GetDisplayConverter().GetNaN();
                return;
            }
            this._textBox.Text = GetDisplayConverter().Convert(dvalue);
        }

        /// <summary>
        /// 更新到数据源
        /// </summary>
        protected void UpdateToDataContextSource()
        {
            var text = _textBox.Text;

            // Order: the display converter turns time text into seconds, then AfterEditConverter
            // runs, then the text is read as a double. In TimeSpan mode "1:30" gives 90.
            text = GetDisplayConverter().Parse(text);
            if (this.AfterEditConverter != null)
            {
                text = this.AfterEditConverter.Convert(text);
            }

            // Blankness is judged on the raw text, not the converted text; blank input stores 0
            // and sets the flag.
            _isLastEmptyString = string.IsNullOrWhiteSpace(_textBox.Text);

            if (_isLastEmptyString)
            {
                SetDataFromDataContext(0);
                return;
            }

            var isCompileSuccess = double.TryParse(text, out var target);
            // Text that cannot be read leaves the source unchanged, and the refresh that follows
            // shows the old value again.
            if (isCompileSuccess)
            {
                SetDataFromDataContext(target);
            }
        }
        #endregion
    }
}
