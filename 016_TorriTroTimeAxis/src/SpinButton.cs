/*
 * A spin control with two buttons that step a seconds value up or down by SmallChangeValue. The
 * mouse wheel steps it by TinyChangeValue, or by LargeChangeValue while left Ctrl is held. When
 * IsUseBind is false, input only raises OnClick or OnWheel and then OnClickOrWheel, each with the
 * signed step as a TimeSpan. Otherwise the data-context value is stepped, clamped to MinValue and
 * MaxValue, written back and passed to RaiseLazyValueChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorriTro.TimeAxis
{
    [TemplatePart(Name = "PART_SpinController", Type = typeof(Thumb))]
    public class SpinButton : BaseSpinControl
    {
        #region Style
        public static readonly DependencyProperty SingleSpinButtonStyleProperty = DependencyProperty.Register("SingleSpinButtonStyle",
            typeof(Style), typeof(SpinButton), new PropertyMetadata(null));

        public Style SingleSpinButtonStyle
        {
            get => (Style)GetValue(SingleSpinButtonStyleProperty);
            set => SetValue(SingleSpinButtonStyleProperty, value);
        }
        #endregion

        #region Others

        /// <summary>
        /// Step sizes in seconds: 0.25 per button click, 0.05 per wheel notch, and 0.5 per notch
        /// with left Ctrl held.
        /// </summary>
        public static readonly DependencyProperty SmallChangeValueProperty = DependencyProperty.Register("SmallChangeValue",
            typeof(double), typeof(SpinButton), new PropertyMetadata(0.25));

        public double SmallChangeValue
        {
            get => (double)GetValue(SmallChangeValueProperty);
            set => SetValue(SmallChangeValueProperty, value);
        }

        public static readonly DependencyProperty TinyChangeValueProperty = DependencyProperty.Register("TinyChangeValue",
            typeof(double), typeof(SpinButton), new PropertyMetadata(0.05));

        public double TinyChangeValue
        {
            get => (double)GetValue(TinyChangeValueProperty);
            set => SetValue(TinyChangeValueProperty, value);
        }

        public static readonly DependencyProperty LargeChangeValueProperty = DependencyProperty.Register("LargeChangeValue",
            typeof(double), typeof(SpinButton), new PropertyMetadata(0.5));

        public double LargeChangeValue
        {
            get => (double)GetValue(LargeChangeValueProperty);
            set => SetValue(LargeChangeValueProperty, value);
        }

        public static readonly DependencyProperty SingleSpinButtonWidthProperty = DependencyProperty.Register("SingleSpinButtonWidth",
            typeof(double), typeof(SpinButton), new PropertyMetadata(10.0));

        public double SingleSpinButtonWidth
        {
            get => (double)GetValue(SingleSpinButtonWidthProperty);
            set => SetValue(SingleSpinButtonWidthProperty, value);
        }

        public static readonly DependencyProperty SingleSpinButtonHeightProperty = DependencyProperty.Register("SingleSpinButtonHeight",
            typeof(double), typeof(SpinButton), new PropertyMetadata(10.0));

        public double SingleSpinButtonHeight
        {
            get => (double)GetValue(SingleSpinButtonHeightProperty);
            set => SetValue(SingleSpinButtonHeightProperty, value);
        }
        #endregion

        public event EventHandler<TimeSpan> OnClick, OnWheel, OnClickOrWheel;

        #region UI
        private Button _increaseButton, _decreaseButton;
        #endregion

        private double _tempValue;

        /// <summary>
        /// ScaleY -1 mirrors the increase button around its top-left corner, the default
        /// RenderTransformOrigin, so it draws upward from where it is arranged and faces the
        /// opposite way to the decrease button.
        /// </summary>
        public SpinButton()
        {
            _increaseButton = CreateButton();
            _increaseButton.RenderTransform = new System.Windows.Media.ScaleTransform { ScaleY = -1 };
            _decreaseButton = CreateButton();

            _increaseButton.Click += _increaseButton_Click;
            _decreaseButton.Click += _decreaseButton_Click;

            AddVisual(_increaseButton, _decreaseButton);
        }

        /// <summary>
        /// In bound mode, a value at or below MinValue restarts from 0 before the step, and the
        /// result is clamped into MinValue to MaxValue. Example: MinValue 0, MaxValue 10 and value
        /// 3 give 2.75; value 0 gives minus 0.25, which is clamped to 0.
        /// </summary>
        private void _decreaseButton_Click(object sender, RoutedEventArgs e)
        {
            var value = GetDataFromDataContext();

            if (!IsUseBind)
            {
                OnClick?.Invoke(this, TimeSpan.FromSeconds(-SmallChangeValue));
                OnClickOrWheel?.Invoke(this, TimeSpan.FromSeconds(-SmallChangeValue));
                return;
            }

            if (value <= MinValue) value = 0;
            var tempValue = Math.Min(MaxValue, Math.Max(MinValue, value - SmallChangeValue));
            SetDataFromDataContext(tempValue);
            base.RaiseLazyValueChanged(tempValue);
        }

        /// <summary>
        /// Example of the restart rule: with MinValue 1, a value of 0.5 restarts at 0, plus 0.25
        /// gives 0.25, and clamping raises it to 1.
        /// </summary>
        private void _increaseButton_Click(object sender, RoutedEventArgs e)
        {
            var value = GetDataFromDataContext();

            if (!IsUseBind)
            {
                OnClick?.Invoke(this, TimeSpan.FromSeconds(SmallChangeValue));
                OnClickOrWheel?.Invoke(this, TimeSpan.FromSeconds(SmallChangeValue));
                return;
            }

            if (value <= MinValue)
            {
                value = 0;
            }
            var tempValue = Math.Min(MaxValue, Math.Max(MinValue, value + SmallChangeValue));
            SetDataFromDataContext(tempValue);
            base.RaiseLazyValueChanged(tempValue);
        }

        #region Template
        /// <summary>
        /// Turns a step TimeSpan from the events back into seconds; for example, 250 ms gives 0.25.
        /// </summary>
        public double GetDoubleDeltaChange(TimeSpan timeSpan)
        {
            return timeSpan.TotalSeconds;
        }

        /// <summary>
        /// Called from this class's constructor, so an override runs before any derived constructor
        /// body and must not rely on derived fields.
        /// </summary>
        protected virtual Button CreateButton()
        {
            return new Button();
        }
        #endregion

        #region Router
        /// <summary>
        /// A zero delta returns early because the direction is Delta divided by its absolute value,
        /// an integer division that gives 1 or -1. Example: Delta -120 with left Ctrl held gives -1
        /// times 0.5 = -0.5 s.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (e.Delta == 0)
            {
                return;
            }
            var value = GetDataFromDataContext();
            var changeValue = TinyChangeValue;
            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                changeValue = LargeChangeValue;
            }

            if (!IsUseBind)
            {
                OnWheel?.Invoke(this, TimeSpan.FromSeconds(e.Delta / Math.Abs(e.Delta) * changeValue));
                OnClickOrWheel?.Invoke(this, TimeSpan.FromSeconds(e.Delta / Math.Abs(e.Delta) * changeValue));
                return;
            }

            if (value <= MinValue) value = 0;
            var tempValue = Math.Min(MaxValue, Math.Max(MinValue, value + (e.Delta / Math.Abs(e.Delta) * changeValue)));
            SetDataFromDataContext(tempValue);
            base.RaiseLazyValueChanged(tempValue);
        }
        #endregion

        protected override Size MeasureOverride(Size constraint)
        {
            _border.Measure(constraint);
            _increaseButton.Measure(new Size(SingleSpinButtonWidth, SingleSpinButtonHeight));
            _decreaseButton.Measure(new Size(SingleSpinButtonWidth, SingleSpinButtonHeight));
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Both buttons are centred horizontally with their arranged top at the vertical midline.
        /// The mirror transform flips the increase button above it, while the decrease button hangs
        /// below. Example: height 40 and button height 10 show the increase button over 10 to 20
        /// and the decrease button over 20 to 30.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            base.ArrangeOverride(arrangeBounds);

            var mid = arrangeBounds.Height / 2;

            var bHeight = SingleSpinButtonHeight;

            _increaseButton.Arrange(new Rect(arrangeBounds.Width / 2 - SingleSpinButtonWidth / 2, mid + SingleSpinButtonHeight / 2 - bHeight / 2, SingleSpinButtonWidth, SingleSpinButtonHeight));
            _decreaseButton.Arrange(new Rect(arrangeBounds.Width / 2 - SingleSpinButtonWidth / 2, mid + bHeight / 2 - SingleSpinButtonHeight / 2, SingleSpinButtonWidth, SingleSpinButtonHeight));

            return arrangeBounds;
        }

        /// <summary>
        /// Styles go to both code-created buttons; a size change invalidates arrange so the buttons
        /// are placed again.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == SingleSpinButtonStyleProperty)
            {
                var style = (e.NewValue as Style);
                _decreaseButton.Style = style;
                _increaseButton.Style = style;
            }
            else if (e.Property == SingleSpinButtonHeightProperty || e.Property == SingleSpinButtonWidthProperty)
            {
                InvalidateArrange();
            }
            base.OnPropertyChanged(e);
        }
    }
}
