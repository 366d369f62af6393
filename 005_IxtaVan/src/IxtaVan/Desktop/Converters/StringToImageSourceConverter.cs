/*
 * Loads an image at Low quality through ImageHelper when the bound string ends in .png or .jpg,
 * ignoring case. Null, blank and all other strings, such as .jpeg or .svg paths, give null. The
 * file's existence is not checked here, and conversion back is unsupported.
 */
using IxtaVan.Desktop.Helper;
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxtaVan.Desktop.Converters
{
    /// <summary>
    /// 文件路径或字符串转图像
    /// </summary>
    public class StringToImageSourceConverter : IValueConverter
    {
        private static Lazy<StringToImageSourceConverter> _Instance;

        public static StringToImageSourceConverter Instance => _Instance.Value;

        static StringToImageSourceConverter()
        {
            _Instance = new Lazy<StringToImageSourceConverter>();

        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values become null here and so return null at the next check.
            var input = value as string;
            if (string.IsNullOrWhiteSpace(input))
                return null;
            else if (input.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ||
                     input.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
                return ImageHelper.CreateImageSource(input, ImageQuality.Low);
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
