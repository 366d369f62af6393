/*
 * Tracks whether values have been edited since they were captured. Change<T> keeps the
 * constructor's value and compares it with the latest SetValue, and IsAllChanged reports whether
 * any of several trackers has changed.
 */
using IxtaVan.Core.Utils;
using System;
using System.Linq;

namespace IxtaVan.Desktop.Models
{
    public class Change
    {
        public virtual bool IsChanged { get => false; }

        /// <summary>
        /// Returns true when at least one item is changed; null or empty input gives false.
        /// </summary>
        public static bool IsAllChanged(params Change[] changes)
        {
            if (changes == null)
                return false;
            if (changes.Length == 0)
                return false;
            return changes.Any(c => c.IsChanged);
        }
    }

    public class Change<T> : Change
    {
        T originalValue;
        T currentValue;

        public T Value { get => currentValue; }
        /// <summary>
        /// Compares with object.Equals, so setting the original value back makes IsChanged false
        /// again.
        /// </summary>
        public override bool IsChanged => !object.Equals(originalValue, currentValue);

        public void SetValue(T value)
        {
            currentValue = value;
        }

        public Change(T value)
        {
            currentValue = originalValue = value;
        }
    }
}
