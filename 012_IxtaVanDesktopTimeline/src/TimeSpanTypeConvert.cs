/*
 * Converts any value to a TimeSpan by parsing its text, so "00:01:30" gives 90 seconds.
 */
using System;
using System.ComponentModel;

namespace IxtaVan.Desktop.Timeline
{
    public class TimeSpanTypeConvert: TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return TimeSpan.Parse(value.ToString());
        }
    }
}
