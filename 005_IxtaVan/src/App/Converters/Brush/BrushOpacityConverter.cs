/*
 * Returns a copy of a bound SolidColorBrush with its opacity set from the converter parameter, for
 * example "0.5" for half transparency; without a parameter the opacity is 1.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace App.Converters.Brush;

internal class BrushOpacityConverter : IValueConverter
{
    private static Lazy<BrushOpacityConverter> _Instance;

    public static BrushOpacityConverter GetInstance() => _Instance.Value;

    static BrushOpacityConverter()
    {
        _Instance = new Lazy<BrushOpacityConverter>();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (parameter == null)
            parameter = "1";
        // Cloning leaves the bound brush untouched, which matters when it is shared or frozen. The
        // value must be a SolidColorBrush and the parameter a number string.
        var dTemp = (value as SolidColorBrush).Clone();
        dTemp.Opacity = double.Parse(parameter as string, CultureInfo.InvariantCulture);
        return dTemp;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
