/*
 * Maps a boolean to Visibility for bindings: true shows the element, while false, null or any
 * non-boolean value collapses it so it takes no layout space. ConvertBack returns true only for
 * Visible, so Hidden and Collapsed both read back as false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace IxtaVan.Desktop.Converters
{
    public class BoolToVisibleConverter : IValueConverter
    {
        private static Lazy<BoolToVisibleConverter> _Instance;

        public static BoolToVisibleConverter Instance => _Instance.Value;

        static BoolToVisibleConverter()
        {
            // Lazy<T> builds the shared instance with the parameterless constructor on the first
            // read of Instance, so every binding reuses one converter.
            _Instance = new Lazy<BoolToVisibleConverter>();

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

            return (!boolValue) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Visibility)
            {
                return (Visibility)value == Visibility.Visible;
            }
            return false;
        }
    }
}
