/*
 * Holds a numeric value for spin-style controls. It reads and writes the value either in a private
 * field or, when IsUseBind is set, directly on a DataContext property found by reflection from
 * PropertyPath. Reads convert double, float, int and TimeSpan (as total seconds) to double. Writes
 * clamp to MinValue..MaxValue and convert back to the property's type. Derived controls call the
 * protected Raise methods to fire the value, drag-completed, edit-completed and lazy-change
 * events, each carrying a double.
 */
using System;
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace TorriTro.TimeAxis
{
    [Obsolete("已迁移到 IxtaVan.Theme 中")]
    public abstract class BaseSpinControl : BaseCustomControl
    {
        public static readonly DependencyProperty PropertyPathProperty = DependencyProperty.Register("PropertyPath", typeof(string), typeof(BaseSpinControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty DeltaFactorProperty = DependencyProperty.Register("DeltaFactor", typeof(double), typeof(BaseSpinControl), new PropertyMetadata(0.001));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(BaseSpinControl), new PropertyMetadata(0.0));
        public static readonly DependencyProperty SpinValueTypeProperty = DependencyProperty.Register("SpinValueType", typeof(SpinValueEnum), typeof(BaseSpinControl), new PropertyMetadata(SpinValueEnum.Number));
        public static readonly DependencyProperty DragingUpdateProperty = DependencyProperty.Register("DragingUpdate", typeof(bool), typeof(BaseSpinControl), new PropertyMetadata(false));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(BaseSpinControl), new PropertyMetadata(double.MinValue));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(BaseSpinControl), new PropertyMetadata(double.MaxValue));
        public static readonly DependencyProperty IsUseBindProperty = DependencyProperty.Register("IsUseBind", typeof(bool), typeof(BaseSpinControl), new PropertyMetadata(false));
        /// <summary>
        /// Stores the value whenever IsUseBind is false or DataContext is null.
        /// </summary>
        protected double ac;

        public event EventHandler<double> OnValueChanged;

        public event EventHandler<double> OnDragCompelted;

        public event EventHandler<double> OnEditCompleted;

        public event EventHandler<double> OnLazyValueChanged;

        public string PropertyPath
        {
            get { return (string)GetValue(PropertyPathProperty); }
            set { SetValue(PropertyPathProperty, value); }
        }

        public double DeltaFactor
        {
            get { return (double)GetValue(DeltaFactorProperty); }
            set { SetValue(DeltaFactorProperty, value); }
        }
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public SpinValueEnum SpinValueType
        {
            get { return (SpinValueEnum)GetValue(SpinValueTypeProperty); }
            set { SetValue(SpinValueTypeProperty, value); }
        }
        public bool DragingUpdate
        {
            get { return (bool)GetValue(DragingUpdateProperty); }
            set { SetValue(DragingUpdateProperty, value); }
        }
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public bool IsUseBind
        {
            get { return (bool)GetValue(IsUseBindProperty); }
            set { SetValue(IsUseBindProperty, value); }
        }

        protected void RaiseValueChanged(double newValue)
        {
            this.OnValueChanged?.Invoke(this, newValue);
        }
        protected virtual void OnSetValue(double dvalue)
        {
            
        }
        protected void RaiseValueOnDragCompleted(double newValue)
        {
            this.OnDragCompelted?.Invoke(this, newValue);
        }

        protected void RaiseValueOnEditCompleted(double newValue)
        {
            this.OnEditCompleted?.Invoke(this, newValue);
        }

        protected void RaiseLazyValueChanged(double newValue)
        {
            this.OnLazyValueChanged?.Invoke(this, newValue);
        }

        /// <summary>
        /// The field ac is returned when binding is off or there is no DataContext. A missing
        /// property or an unsupported property type yields 0 instead.
        /// </summary>
        protected double GetDataFromDataContext()
        {
            if (!IsUseBind)
                return ac;

            if (this.DataContext == null)
                return ac;

            var classType = this.DataContext.GetType();

            var name = this.PropertyPath;
            // PropertyPath is used as a single property name on the DataContext's runtime type; a
            // dotted path finds no property.
            var property = classType.GetProperty(name);

            if (property == null)
                return 0;

            var propertyType = property.PropertyType;
            if (propertyType == typeof(double))
            {
                var value = (double)property.GetValue(this.DataContext);
                return value;
            }
            else if (propertyType == typeof(float))
            {
                var value = (float)property.GetValue(this.DataContext);
                return value;
            }
            else if (propertyType == typeof(int))
            {
                var value = (int)property.GetValue(this.DataContext);
                return value;
            }
            else if (propertyType == typeof(TimeSpan))
            {
                // A TimeSpan property is read as total seconds; 1 min 30 s reads as 90.
                var value = (TimeSpan)property.GetValue(this.DataContext);
                double totalSeconds = value.TotalSeconds;
                return totalSeconds;
            }
            return 0;
        }

        public void SetValueByTime(TimeSpan time)
        {
            // Writes the Value dependency property directly, bypassing the clamp and the
            // DataContext write in SetDataFromDataContext.
            Value = time.TotalSeconds;
        }

        protected void SetDataFromDataContext(double value)
        {
            // OnValueChanged fires before clamping, so listeners get the raw value. Example: Min
            // 0, Max 10 and value 12 raise 12 but store 10.
            this.RaiseValueChanged(value);
            value = Math.Max(MinValue, Math.Min(value, MaxValue));

            if (!IsUseBind)
            {
                ac = value;
                return;
            }

            if (this.DataContext == null)
            {
                ac = value;
                return;
            }

            var classType = this.DataContext.GetType();

            var name = this.PropertyPath;
            var property = classType.GetProperty(name);

            // With no matching property the value is dropped and ac is left unchanged.
            if (property == null)
                return;

            var propertyType = property.PropertyType;
            if (propertyType == typeof(double))
            {
                property.SetValue(this.DataContext, value);
            }
            else if (propertyType == typeof(float))
            {
                property.SetValue(this.DataContext, (float)value);
            }
            else if (propertyType == typeof(int))
            {
                // The cast to int truncates toward zero: 3.9 is stored as 3 and -3.9 as -3.
                property.SetValue(this.DataContext, (int)value);
            }
            else if (propertyType == typeof(TimeSpan))
            {
                // TimeSpan.FromSeconds throws OverflowException for seconds beyond TimeSpan's
                // range.
                property.SetValue(this.DataContext, TimeSpan.FromSeconds(value));
            }
        }
    }
}
