/*
 * Turns the path of an existing file ending in .svg, ignoring case, into a Uri for bindings;
 * missing files, other extensions and non-string values give null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace IxtaVan.Desktop.Converters
{
    /// <summary>
    /// 路径判断转换为Uri
    /// </summary>
    public class FilePathToUriConverter : IValueConverter
    {
        private static Lazy<FilePathToUriConverter> _Instance;

        public static FilePathToUriConverter Instance => _Instance.Value;

        static FilePathToUriConverter()
        {
            _Instance = new Lazy<FilePathToUriConverter>();

        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var input = value as string;
            // File.Exists returns false for null, so non-string input is handled before EndsWith
            // is called; for example, an existing C:\icons\a.svg becomes a file: Uri.
            if (!System.IO.File.Exists(input))
                return null;
            else if (input.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
                return new Uri(input);
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
