/*
 * Shows a TimeSpan as total seconds with two decimals, for example 1 minute 30.5 seconds as
 * "90.50". The bound value must be a TimeSpan for the cast to succeed.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxtaVan.Desktop.Converters;
internal class TimeConverter : IValueConverter
{
    private static Lazy<TimeConverter> _Instance;

    public static TimeConverter GetInstance() => _Instance.Value;

    static TimeConverter()
    {
        _Instance = new Lazy<TimeConverter>();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var ts = (TimeSpan)value;
        return ts.TotalSeconds.ToString("0.00");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
