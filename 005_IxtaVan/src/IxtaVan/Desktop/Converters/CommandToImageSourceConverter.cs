/*
 * Builds an image for a binding from either a command item or a text string, in both cases at
 * Standard quality through ImageHelper. Command items prefer the icon file on disk and otherwise
 * use icon bytes from MemberHelper, while strings are turned into bytes by ImageBytesHelper's
 * cached lookup. Any other value gives null, and there is no conversion back.
 */
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop.Helper;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace IxtaVan.Desktop.Converters
{
    public class CommandToImageSourceConverter : IValueConverter
    {
        private static Lazy<CommandToImageSourceConverter> _Instance;

        public static CommandToImageSourceConverter Instance => _Instance.Value;

        static CommandToImageSourceConverter()
        {
            _Instance = new Lazy<CommandToImageSourceConverter>();

        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ICommandItem)
            {
                var input = value as ICommandItem;
                // File.Exists is false for a null, empty or missing IconPath, so such items fall
                // through to the byte-based icon.
                var isfile = File.Exists(input.IconPath);
                if (isfile)
                {
                    return ImageHelper.CreateImageSource(input.IconPath, ImageQuality.Standard);
                }
                else
                    return ImageHelper.CreateImageSource(MemberHelper.GetIconBytes(input), ImageQuality.Standard);
            }
            else if (value is String)
            {
                var input = value as string;
                if (string.IsNullOrWhiteSpace(input)) return null;
                var bytes = ImageBytesHelper.GetWordGraphicBytesCache(input);
                return ImageHelper.CreateImageSource(bytes, ImageQuality.Standard);
            }
            return null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
