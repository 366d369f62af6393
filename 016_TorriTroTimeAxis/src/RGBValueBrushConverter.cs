/*
 * Turns an RGBValue into a SolidColorBrush, so the effect block and track templates in Themes can
 * bind their fill and border to BackgroundRGB and BorderBrushRGB.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using RGBValue = IxtaVan.Core.Color;

namespace TorriTro.TimeAxis
{
    public class RGBValueBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is RGBValue rgb))
            {
                return Brushes.Transparent;
            }
            return new SolidColorBrush(Color.FromRgb((byte)rgb.Red, (byte)rgb.Green, (byte)rgb.Blue));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
