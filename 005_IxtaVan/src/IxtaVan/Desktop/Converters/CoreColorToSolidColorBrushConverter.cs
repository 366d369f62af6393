/*
 * Turns a Core color value into a WPF SolidColorBrush for bindings; any other value gives null,
 * and conversion back is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using CoreColor = IxtaVan.Core.Color;

namespace IxtaVan.Desktop.Converters;

/// <summary>
/// Core的Color值转换SolidColorBrush
/// </summary>
public class CoreColorToSolidColorBrushConverter : IValueConverter
{
    private static Lazy<CoreColorToSolidColorBrushConverter> _Instance;

    public static IValueConverter Instance => _Instance.Value;

    static CoreColorToSolidColorBrushConverter()
    {
        _Instance = new Lazy<CoreColorToSolidColorBrushConverter>();
    }
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is CoreColor coreColor)
        {
            // FromRgb makes the brush fully opaque, and each channel is cast to byte; for example,
            // Red 255, Green 128 and Blue 0 give an opaque orange brush.
            return new SolidColorBrush(Color.FromRgb((byte)coreColor.Red, (byte)coreColor.Green, (byte)coreColor.Blue));
        }
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
