/*
 * Hides an element while its bound value is null and shows it for any other value, including empty
 * strings, zero and false. Collapsed removes the element from layout, and because ConvertBack
 * throws NotSupportedException the converter only suits one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxtaVan.Desktop.Converters
{
    /// <summary>
    /// 为空则隐藏
    /// </summary>
    public class NullToInvisibilityConverter : IValueConverter
    {
        private static Lazy<NullToInvisibilityConverter> _Instance;

        public static NullToInvisibilityConverter Instance => _Instance.Value;
        static NullToInvisibilityConverter()
        {
            _Instance = new Lazy<NullToInvisibilityConverter>();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;
            else
                return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
