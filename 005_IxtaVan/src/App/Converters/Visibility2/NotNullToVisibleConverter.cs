/*
 * Shows an element whenever its bound value is non-null and collapses it for null, so values such
 * as false, zero or an empty string still count as present. The mapping is one-way, as ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Converters.Visibility2;

internal class NotNullToVisibleConverter : IValueConverter
{
    private static Lazy<NotNullToVisibleConverter> _Instance;

    public static NotNullToVisibleConverter GetInstance() => _Instance.Value;

    static NotNullToVisibleConverter()
    {
        _Instance = new Lazy<NotNullToVisibleConverter>();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
            return System.Windows.Visibility.Collapsed;
        return System.Windows.Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
