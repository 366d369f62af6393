/*
 * Turns a number of seconds into short time text through TimeSpanHelper.GetShortString, for
 * one-way bindings only; converting back throws.
 */
using TorriTro.TimeAxis;
using System;
using System.Globalization;
using System.Windows.Data;

namespace TimeAxisConverters;

internal class SecondsToTimeConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The value is unboxed directly, so anything that is not a boxed double throws.
        var seconds = (double)value;
        return TimeSpanHelper.GetShortString(TimeSpan.FromSeconds(seconds));
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
