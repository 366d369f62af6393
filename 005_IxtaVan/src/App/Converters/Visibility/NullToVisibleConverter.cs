/*
 * Shows an element only while its bound value is null and collapses it for anything else,
 * including false, zero or an empty string; this is the reverse of a not-null check. ConvertBack
 * throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace App.Converters.Visibility;

internal class NullToVisibleConverter : IValueConverter
{
    private static Lazy<NullToVisibleConverter> _Instance;

    public static NullToVisibleConverter GetInstance() => _Instance.Value;

    static NullToVisibleConverter()
    {
        _Instance = new Lazy<NullToVisibleConverter>();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
            return System.Windows.Visibility.Visible;
        return System.Windows.Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
