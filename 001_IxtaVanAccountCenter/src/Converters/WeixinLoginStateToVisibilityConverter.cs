/*
 * Maps a WeixinLoginState to a Visibility for one-way bindings, hiding the bound element only
 * while the state is BeforeScan (waiting for a scan).
 */
using IxtaVan.AccountCenter.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxtaVan.AccountCenter.Converters
{
    public class WeixinLoginStateToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Lazy builds the instance on the first read of Instance with the parameterless
        /// constructor, and by default only once even across threads.
        /// </summary>
        private static Lazy<WeixinLoginStateToVisibilityConverter> _Instance = new Lazy<WeixinLoginStateToVisibilityConverter>();

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            if (value is WeixinLoginState)
            {
                var state = (WeixinLoginState)value;
                if (state == WeixinLoginState.BeforeScan)
                {
                    // Hidden keeps the element's layout space, unlike Collapsed, so neighbouring
                    // controls don't shift while waiting.
                    return System.Windows.Visibility.Hidden;
                }
                else return System.Windows.Visibility.Visible;             
            }
            // Any value that is not a WeixinLoginState, null included, throws instead of returning
            // a default.
            throw new NotImplementedException();
        }
        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();

        }
        public static WeixinLoginStateToVisibilityConverter Instance
        {
            get { return _Instance.Value; }
        }
    }
}
