/*
 * Works as an inverse visibility switch: true collapses the element, while false, null or any
 * non-boolean value shows it. ConvertBack treats both Hidden and Collapsed as true and Visible as
 * false, and anything that is not a Visibility reads back as false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxtaVan.Desktop.Converters;

public class BoolToInvisibleConverter : IValueConverter
    {
        private static Lazy<BoolToInvisibleConverter> _Instance;

        public static BoolToInvisibleConverter Instance => _Instance.Value;

        static BoolToInvisibleConverter()
        {
            _Instance = new Lazy<BoolToInvisibleConverter>();

        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var boolValue = false;

            if (value is bool)
            {
                boolValue = (bool)value;
            }
            else if (value is bool?)
            {
                var nullable = (bool?)value;
                boolValue = nullable.HasValue && nullable.Value;
            }

            // Collapsed rather than Hidden removes the element from layout as well as hiding it.
            return (boolValue) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Visibility)
            {
                return (Visibility)value != Visibility.Visible;
            }
            return false;
        }
    }
