/*
 * Shows a double as text and reads text back into a double for two-way bindings. Non-double values
 * display as an empty string. On the way back, anything that is not a string, or that
 * CalculateHelper.TryCalculate2 rejects, becomes 0 and is written to the source.
 */
using IxtaVan.Core.Helper;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Converters.Text;

internal class DoubleToStringConverter : IValueConverter
{
    private static Lazy<DoubleToStringConverter> _Instance;

    public static DoubleToStringConverter GetInstance() => _Instance.Value;

    static DoubleToStringConverter()
    {
        _Instance = new Lazy<DoubleToStringConverter>();
    }

    /// <summary>
    /// 可转换double和String
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not double)
        {
            return string.Empty;
        }
        else
        {
            return ((double)value).ToString();
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string)
            return 0d;
        else
        {
            // The helper's out value is used only when it reports success; otherwise it is
            // ignored.
            if (CalculateHelper.TryCalculate2((string)value, out double dTemp))
            {
                return dTemp;
            }
            else
            {
                return 0d;
            }
        }
    }
}
