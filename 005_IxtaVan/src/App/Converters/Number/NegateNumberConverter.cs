/*
 * Negates a bound number for display, such as turning an offset of 12 into -12. Double and float
 * inputs both give a double, and conversion back is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Converters.Number;

internal class NegateNumberConverter : IValueConverter
{
    private static Lazy<NegateNumberConverter> _Instance;

    public static NegateNumberConverter GetInstance() => _Instance.Value;

    static NegateNumberConverter()
    {
        _Instance = new Lazy<NegateNumberConverter>();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is double)
        {
            var dTemp = (double)value;
            return -dTemp;
        }
        else if (value is float)
        {
            var dTemp = (float)value;
            return -(double)dTemp;
        }
        // Any other type, including int and null, yields a boxed int 0 rather than a double.
        return 0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
