/*
 * Names the TimeSpan property of a data class that holds its point on the time axis; a tag item
 * bound to such an object reads and writes its time through that property.
 */
using System;

namespace TorriTro.TimeAxis.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class AcceptTimePointAttribute : Attribute
    {
        public string PropertyName { get; }

        public AcceptTimePointAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }
    }
}
