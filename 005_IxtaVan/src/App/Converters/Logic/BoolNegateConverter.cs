/*
 * Inverts a bound boolean, so true gives false and false gives true, while null or any non-boolean
 * value gives false. Conversion back throws, so the negation only works in one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Converters.Logic;

internal class BoolNegateConverter : IValueConverter
{
    public static Lazy<BoolNegateConverter> lazyInstance;

    public static BoolNegateConverter Instance => lazyInstance.Value;

    static BoolNegateConverter()
    {
        lazyInstance = new Lazy<BoolNegateConverter>();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool boolValue)
        {
            return !boolValue;
        }
        return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
