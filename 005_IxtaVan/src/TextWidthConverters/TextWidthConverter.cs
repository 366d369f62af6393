/*
 * Estimates a pixel width from a string's length, for one-way bindings only; converting back
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TextWidthConverters
{
    class TextWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return EstimateWidth(value as string);
        }

        /// <summary>
        /// Null, or four characters or fewer, gives 60. Otherwise the width is length times 13.2,
        /// so 10 characters give 132.
        /// </summary>
        static double EstimateWidth(string? str)
        {
            if (str == null) return 60;
            if (str.Length <= 4) return 60;
            return str.Length * 13.2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
