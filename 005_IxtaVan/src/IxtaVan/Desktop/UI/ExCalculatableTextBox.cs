/*
 * Turns typed text into a number with CalculateHelper.TryCalculate2 and writes it, by reflection,
 * into the double property of the DataContext named by PropertyPath. It also reads that property
 * back into the text. When the DataContext changes, the box moves its PropertyChanged subscription
 * to the new context and redraws whenever the named property changes, except while it writes. Every key press tries to
 * write the current text, and OnTextKeyDown is raised only when that write happens. Losing focus
 * writes once more and then redraws from the source, so the text always ends up showing the stored
 * value. MinValue and MinToValue decide what happens to results below the minimum.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using IxtaVan.Core.Helper;
using IxtaVan.Theme.UI;

namespace IxtaVan.Desktop.UI
{
    public class ExCalculatableTextBox : ExTextBox
    {
        /// <summary>
        /// The name is used both for the reflection lookup on the DataContext type and to match
        /// PropertyChanged notifications, where case is ignored.
        /// </summary>
        public static readonly DependencyProperty PropertyPathProperty
            = DependencyProperty.Register(nameof(PropertyPath), typeof(string), typeof(ExCalculatableTextBox),
                new PropertyMetadata(string.Empty));


        /// <summary>
        /// Raised only after a key press whose text evaluated and was written to the source; failed
        /// or rejected input raises nothing.
        /// </summary>
        public event EventHandler? OnTextKeyDown;
        public string PropertyPath
        {
            get => (string)GetValue(PropertyPathProperty);
            set => SetValue(PropertyPathProperty, value);
        }

        /// <summary>
        /// The default of 0 means negative results are rejected unless MinValue is lowered or
        /// MinToValue is set.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty
           = DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(ExCalculatableTextBox),
               new PropertyMetadata(0.00d));

        /// <summary>
        /// When true, results below MinValue are clamped to MinValue instead of being rejected.
        /// </summary>
        public static readonly DependencyProperty MinToValueProperty
           = DependencyProperty.Register(nameof(MinToValue), typeof(bool), typeof(ExCalculatableTextBox),
               new PropertyMetadata(false));

        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public bool MinToValue
        {
            get => (bool)GetValue(MinToValueProperty);
            set => SetValue(MinToValueProperty, value);
        }

        private bool _isWritingSource;

        public ExCalculatableTextBox()
        {
            this.DataContextChanged += ExCalculatableTextBox_DataContextChanged;
        }

        private void ExCalculatableTextBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing from the old context stops it from redrawing this box after the box
            // has moved on to another context.
            if (e.OldValue is INotifyPropertyChanged oldContext)
                oldContext.PropertyChanged -= DataContext_PropertyChanged;
            if (e.NewValue is INotifyPropertyChanged newContext)
                newContext.PropertyChanged += DataContext_PropertyChanged;
            // Shows the new context's value right away instead of waiting for its first
            // PropertyChanged.
            DrawValue();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Deferred until the key's text input has been applied, so whatever Text then holds is
            // evaluated and possibly written on every key.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                var isUpdated = UpdateToDataContextSource();
                if (isUpdated)
                {
                    OnTextKeyDown?.Invoke(this, EventArgs.Empty);
                }
            }));
        }

        private void DataContext_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only notifications for the bound property cause a redraw; other properties of the
            // same context are ignored.
            if (!_isWritingSource && string.Equals(e.PropertyName, PropertyPath, StringComparison.OrdinalIgnoreCase))
            {
                DrawValue();
            }
        }

        private void DrawValue()
        {
            if (DataContext == null) return;
            // Rounds to three decimals for display only, so a source value of 1.23456 shows as
            // "1.235" while the source keeps full precision.
            var value = Math.Round(GetDataFromDataContext(), 3);
            SetValue(TextBox.TextProperty, value.ToString());
        }

        protected double GetDataFromDataContext()
        {
            // Returns NaN with no context, 0 when no such property exists, and NaN when the
            // property is not of type double.
            if (DataContext == null) return double.NaN;
            var type = DataContext.GetType();
            string path = PropertyPath;
            var property = type.GetProperty(path);
            if (property == null) return 0;

            var propType = property.PropertyType;

            if (propType == typeof(double))
            {
                return (double)property.GetValue(DataContext)!;
            }

            return double.NaN;
        }

        /// <summary>
        /// Does nothing when there is no context, no matching property, or the property is not a
        /// double.
        /// </summary>
        protected void SetDataFromDataContext(double value)
        {
            if (DataContext == null) return;
            var type = DataContext.GetType();
            string path = PropertyPath;
            var property = type.GetProperty(path);
            if (property == null) return;

            var propType = property.PropertyType;
            if (propType == typeof(double))
            {
                property.SetValue(DataContext, value);
            }
        }


        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // The result is ignored because DrawValue right after replaces the text with the
            // rounded source value, which reverts invalid or rejected input.
            _ = UpdateToDataContextSource();
            DrawValue();
            base.OnLostFocus(e);
        }

        protected bool UpdateToDataContextSource()
        {
            // Returns true only when a value was written. For example, with MinValue 0 and text
            // that evaluates to -5, MinToValue true writes 0, while false writes nothing and
            // returns false.
            if (DataContext == null) return false;
            string s = Text;
            if (CalculateHelper.TryCalculate2(s, out double result))
            {
                if (result < MinValue)
                {
                    if (MinToValue)
                    {
                        result = MinValue;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            _isWritingSource = true;
            try
            {
                SetDataFromDataContext(result);
            }
            finally
            {
                _isWritingSource = false;
            }
            return true;
        }

        /// <summary>
        /// Only forwards to the base class; it adds no handling of its own.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
    }
}
