/*
 * Builds a rounded-rectangle clip from a width and height given by a multi-binding, with the
 * corner radius taken from the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace IxtaVan.Desktop.Converters;
/// <summary>
/// 圆角裁剪转换器
/// </summary>
class RoundClipConverter : IMultiValueConverter
{
    static Lazy<RoundClipConverter> _Instance;

    public static RoundClipConverter GetInstance() => _Instance.Value;

    static RoundClipConverter()
    {
        _Instance = new Lazy<RoundClipConverter>();
    }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values == null)
            return null;
        // Anything other than exactly two doubles, width first and then height, yields null.
        if (values.Length != 2)
            return null;
        if (values[0] is not double)
            return null;
        if (values[1] is not double)
            return null;
        double width = (double)values[0];
        double height = (double)values[1];
        // An absent or unparsable parameter leaves the radius at 0, giving square corners. For
        // width 100, height 40 and parameter "8", the clip is a 100 by 40 rectangle at the origin
        // with 8-unit corners.
        double.TryParse(parameter as string, out double dTemp);
        return new RectangleGeometry(new System.Windows.Rect(0, 0, width, height), dTemp, dTemp);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
