/*
 * Changes a numeric value in fixed steps, driven by two stacked buttons or the mouse wheel. When
 * IsUseBind is false nothing is written. Each step is instead raised as a signed TimeSpan of
 * seconds through the click and wheel events, and GetDoubleDeltaChange turns it back into a
 * number. When IsUseBind is true, the value is read with GetDataFromDataContext, stepped, clamped,
 * written back with SetDataFromDataContext and reported through RaiseLazyValueChanged. The control
 * hosts its own visual children: a transparent border that fills the whole area and sits behind
 * the two buttons, which are laid out around the vertical center.
 */
using IxtaVan.Theme.Utils;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxtaVan.Theme.Controls.SpinControl
{
    public class SpinButton : BaseSpinControl
    {
        #region Fields

        private Button _increaseButton;
        private Button _decreaseButton;

        private double _tempValue;

        #endregion

        #region Property

        /// <summary>
        /// The style is pushed onto both buttons in OnPropertyChanged rather than through a
        /// binding.
        /// </summary>
        public Style SingleSpinButtonStyle
        {
            get { return (Style)GetValue(SingleSpinButtonStyleProperty); }
            set { SetValue(SingleSpinButtonStyleProperty, value); }
        }

        /// <summary>
        /// 点击上下键微调的值
        /// </summary>
        public double SmallChangeValue
        {
            get { return (double)GetValue(SmallChangeValueProperty); }
            set { SetValue(SmallChangeValueProperty, value); }
        }
        /// <summary>
        /// 鼠标滚轮的微调值
        /// </summary>
        public double TinyChangeValue
        {
            get { return (double)GetValue(TinyChangeValueProperty); }
            set { SetValue(TinyChangeValueProperty, value); }
        }
        /// <summary>
        /// 按住Ctrl时鼠标滚轮的变更值
        /// </summary>
        public double LargeChangeValue
        {
            get { return (double)GetValue(LargeChangeValueProperty); }
            set { SetValue(LargeChangeValueProperty, value); }
        }

        /// <summary>
        /// Each button is measured and arranged at exactly this size, whatever space is available.
        /// </summary>
        public double SingleSpinButtonWidth
        {
            get { return (double)GetValue(SingleSpinButtonWidthProperty); }
            set { SetValue(SingleSpinButtonWidthProperty, value); }
        }
        public double SingleSpinButtonHeight
        {
            get { return (double)GetValue(SingleSpinButtonHeightProperty); }
            set { SetValue(SingleSpinButtonHeightProperty, value); }
        }
        /// <summary>
        /// These events carry the signed step as a TimeSpan in seconds and are raised only when
        /// IsUseBind is false. OnClickOrWheel fires after OnClick or OnWheel for either input.
        /// TimeSpan.FromSeconds on .NET Framework rounds to whole milliseconds, so finer steps are
        /// lost.
        /// </summary>
        public event EventHandler<TimeSpan> OnClick;

        public event EventHandler<TimeSpan> OnWheel;

        public event EventHandler<TimeSpan> OnClickOrWheel;
        #endregion

        #region Static Ctor

        public static readonly DependencyProperty SingleSpinButtonStyleProperty =
            DependencyProperty.Register("SingleSpinButtonStyle", typeof(Style), typeof(SpinButton), new PropertyMetadata(null));

        /// <summary>
        /// Defaults are 0.25 for a button step, 0.05 for a wheel step and 0.5 for a Ctrl+wheel
        /// step.
        /// </summary>
        public static readonly DependencyProperty SmallChangeValueProperty =
            DependencyProperty.Register("SmallChangeValue", typeof(double), typeof(SpinButton), new PropertyMetadata(0.25));

        public static readonly DependencyProperty TinyChangeValueProperty =
            DependencyProperty.Register("TinyChangeValue", typeof(double), typeof(SpinButton), new PropertyMetadata(0.05));

        public static readonly DependencyProperty LargeChangeValueProperty =
            DependencyProperty.Register("LargeChangeValue", typeof(double), typeof(SpinButton), new PropertyMetadata(0.5));

        public static readonly DependencyProperty SingleSpinButtonWidthProperty =
            DependencyProperty.Register("SingleSpinButtonWidth", typeof(double), typeof(SpinButton), new PropertyMetadata(10d));

        public static readonly DependencyProperty SingleSpinButtonHeightProperty =
            DependencyProperty.Register("SingleSpinButtonHeight", typeof(double), typeof(SpinButton), new PropertyMetadata(10d));

        #endregion

        #region Ctor

        public SpinButton()
        {
            _increaseButton = CreateButton();
            // The flip makes the same button shape point the other way; ArrangeOverride relies on
            // it to show this button above the center line.
            _increaseButton.RenderTransform = new ScaleTransform() { ScaleY = -1 };

            _decreaseButton = CreateButton();

            _increaseButton.Click += _increaseButton_Click;
            _decreaseButton.Click += _decreaseButton_Click;

            // _border is added first, so it is the lowest child and is drawn under the buttons.
            // Field initializers have already created _border and _visuals before this body runs.
            AddVisual(_border);
            AddVisual(_increaseButton, _decreaseButton);
            Unloaded += SpinButton_Unloaded;
            Loaded += SpinButton_Loaded;
        }

        private void SpinButton_Loaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= SpinButton_Unloaded;
            Unloaded += SpinButton_Unloaded;
            _increaseButton.Click -= _increaseButton_Click;
            _increaseButton.Click += _increaseButton_Click;
            _decreaseButton.Click -= _decreaseButton_Click;
            _decreaseButton.Click += _decreaseButton_Click;
        }

        /// <summary>
        /// Detaches the constructor's click handlers and this handler itself. SpinButton_Loaded
        /// reattaches them if the same instance is loaded again.
        /// </summary>
        private void SpinButton_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= SpinButton_Unloaded;
            _increaseButton.Click -= _increaseButton_Click;
            _decreaseButton.Click -= _decreaseButton_Click;
        }

        //减少值
        private void _decreaseButton_Click(object sender, RoutedEventArgs e)
        {
            var pValue = GetDataFromDataContext();
            if (!IsUseBind)
            {
                OnClick?.Invoke(this, TimeSpan.FromSeconds(-SmallChangeValue));
                OnClickOrWheel?.Invoke(this, TimeSpan.FromSeconds(-SmallChangeValue));
                return;
            }

            // In bound mode, a value at or below MinValue restarts from MinValue before the step, and the
            // result is clamped into [MinValue, MaxValue]. With MinValue 0, MaxValue 10 and a step
            // of 0.25, 0 stays 0 (max(0, -0.25)) and 10 becomes 9.75.
            if (pValue <= MinValue)
            {
                pValue = MinValue;
            }
            var value = Math.Min(MaxValue, Math.Max(MinValue, pValue - SmallChangeValue));
            SetDataFromDataContext(value);
            RaiseLazyValueChanged(value);
        }

        //增加值
        private void _increaseButton_Click(object sender, RoutedEventArgs e)
        {
            var pValue = GetDataFromDataContext();
            if (!IsUseBind)
            {
                OnClick?.Invoke(this, TimeSpan.FromSeconds(SmallChangeValue));
                OnClickOrWheel?.Invoke(this, TimeSpan.FromSeconds(SmallChangeValue));
                return;
            }

            // Same rules as the decrease path, but the step is added. With MinValue 0, MaxValue 10
            // and a step of 0.25, 9.9 becomes min(10, 10.15) = 10 and 0 becomes 0.25.
            if (pValue <= MinValue)
            {
                pValue = MinValue;
            }
            var value = Math.Min(MaxValue, Math.Max(MinValue, pValue + SmallChangeValue));
            SetDataFromDataContext(value);
            RaiseLazyValueChanged(value);
        }

        /// <summary>
        /// Inverse of the TimeSpan.FromSeconds used when raising events; for example, a 250 ms span
        /// gives 0.25.
        /// </summary>
        public double GetDoubleDeltaChange(TimeSpan timeSpan)
        {
            return timeSpan.TotalSeconds;
        }

        /// <summary>
        /// Lets a derived control supply its own button type. It is called twice in the
        /// constructor, before any handler is attached.
        /// </summary>
        protected virtual Button CreateButton()
        {
            return new Button();
        }

        #endregion

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Returning on a zero delta also keeps the integer sign division below from dividing
            // by zero.
            if (e.Delta == 0) return;

            var pValue = GetDataFromDataContext();
            var tChangeValueToAccess = TinyChangeValue;

            //ctrl加速改值
            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                tChangeValueToAccess = LargeChangeValue;
            }

            if (!IsUseBind)
            {
                // e.Delta / Math.Abs(e.Delta) is integer division giving +1 or -1, so the step
                // ignores how far the wheel turned. A Delta of -240 with TinyChangeValue 0.05
                // yields -0.05 s.
                OnWheel?.Invoke(this, TimeSpan.FromSeconds(e.Delta / Math.Abs(e.Delta) * tChangeValueToAccess));
                OnClickOrWheel?.Invoke(this, TimeSpan.FromSeconds(e.Delta / Math.Abs(e.Delta) * tChangeValueToAccess));
                return;
            }

            if (pValue <= MinValue)
            {
                pValue = MinValue;
            }

            // The wheel result is clamped into [MinValue, MaxValue]. For example, a value
            // of 2 with Delta 120, Ctrl held and LargeChangeValue 0.5 becomes 2.5.
            var value = Math.Min(MaxValue, Math.Max(MinValue, pValue + (e.Delta / Math.Abs(e.Delta)) * tChangeValueToAccess));
            SetDataFromDataContext(value);
            RaiseLazyValueChanged(value);
        }

        #region Measure,Arrange,Render

        protected override Size MeasureOverride(Size constraint)
        {
            // The buttons are always measured at their configured size. The desired size returned
            // comes from the base class, not from these children.
            _border.Measure(constraint);
            _increaseButton.Measure(new Size(SingleSpinButtonWidth, SingleSpinButtonHeight));
            _decreaseButton.Measure(new Size(SingleSpinButtonWidth, SingleSpinButtonHeight));

            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Because minDim equals SingleSpinButtonHeight, both rectangles work out to the same
            // box: its top is at the vertical center and it is centered horizontally. The increase
            // button's ScaleY = -1 flip, with the default top-left render-transform origin,
            // mirrors it upward over its top edge. In a 40-high control with 10-high buttons, both
            // are placed at y = 20; the increase button shows over 10–20 and the decrease button
            // over 20–30.
            var vCenterLineY = arrangeBounds.Height / 2;

            var minDim = SingleSpinButtonHeight;

            _increaseButton.Arrange(new Rect(arrangeBounds.Width / 2 - SingleSpinButtonWidth / 2, vCenterLineY + SingleSpinButtonHeight / 2 - minDim / 2, SingleSpinButtonWidth, SingleSpinButtonHeight));
            _decreaseButton.Arrange(new Rect(arrangeBounds.Width / 2 - SingleSpinButtonWidth / 2, vCenterLineY + minDim / 2 - SingleSpinButtonHeight / 2, SingleSpinButtonWidth, SingleSpinButtonHeight));
            // The Transparent (not null) background makes the empty area hit-testable, so wheel
            // events reach the control anywhere inside it.
            _border.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == SingleSpinButtonStyleProperty)
            {
                _decreaseButton.Style = e.NewValue as Style;
                _increaseButton.Style = e.NewValue as Style;
            }
            else if (e.Property == SingleSpinButtonHeightProperty || e.Property == SingleSpinButtonWidthProperty)
            {
                // A size change only triggers a new arrange, which places the buttons at the new
                // size.
                InvalidateArrange();
            }

            base.OnPropertyChanged(e);

        }

        #endregion

        #region Virtualization

        /// <summary>
        /// Children are kept in the order they were added. GetVisualChild returns them by this
        /// index, so the order also sets drawing order, with later items on top.
        /// </summary>
        private List<Visual> _visuals = new List<Visual>();

        private Border _border = new Border()
        {
            Background = Brushes.Transparent,
        };

        protected override int VisualChildrenCount
        {
            get
            {
                return _visuals.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        /// <summary>
        /// Each element must be both listed in _visuals, which backs VisualChildrenCount and
        /// GetVisualChild, and parented through AddVisualChild. Both are needed for the child to
        /// render and receive input.
        /// </summary>
        protected void AddVisual(params UIElement[] visuals)
        {
            foreach (var visual in visuals)
            {
                _visuals.Add(visual);
                AddVisualChild(visual);
            }
        }

        #endregion
    }
}
