/*
 * Carries an event's payload either as one single value per type or as keyed arrays of nullable
 * pairs per type, all settable after construction. Each getter takes a key: a null, empty or
 * whitespace key reads that type's single value, and any other key scans that type's pair array
 * for the first non-null entry whose key matches ignoring case. The constructors fill at most one
 * single value and leave everything else null.
 */
namespace IxtaVan.SharedEventBus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Each of the five types has its own single slot and its own pair array, so a key stored in
    /// IntPairs is never seen by GetDoubleValue; sender and receiver must agree on both the key and
    /// the type.
    /// </summary>
    public class EventBusCommonDataEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets list of string data pairs
        /// </summary>
        public KeyValuePair<string, string>?[] StringPairs { get; set; }

        /// <summary>
        /// Gets or sets list of bool data pairs
        /// </summary>
        public KeyValuePair<string, bool>?[] BoolPairs { get; set; }

        /// <summary>
        /// Gets or sets list of int data pairs
        /// </summary>
        public KeyValuePair<string, int>?[] IntPairs { get; set; }

        /// <summary>
        /// Gets or sets list of double data pairs
        /// </summary>
        public KeyValuePair<string, double>?[] DoublePairs { get; set; }

        /// <summary>
        /// Gets or sets list of objects data pairs
        /// </summary>
        public KeyValuePair<string, object>?[] ObjectPairs { get; set; }

        /// <summary>
        /// Gets or sets string data
        /// </summary>
        public string StringValue { get; set; }

        /// <summary>
        /// Gets or sets bool data
        /// </summary>
        public bool? BoolValue { get; set; }

        /// <summary>
        /// Gets or sets int data
        /// </summary>
        public int? IntValue { get; set; }

        /// <summary>
        /// Gets or sets double data
        /// </summary>
        public double? DoubleValue { get; set; }

        /// <summary>
        /// Gets or sets objects data
        /// </summary>
        public object ObjectValue { get; set; }

        /// <summary>
        /// Create a new instance of the <see cref="EventBusCommonDataEventArgs"/> class.
        /// </summary>
        public EventBusCommonDataEventArgs()
        {
        }

        /// <summary>
        /// Create a new instance of the <see cref="EventBusCommonDataEventArgs"/> class.
        /// </summary>
        /// <param name="value">string value to send.</param>
        public EventBusCommonDataEventArgs(string value)
        {
            this.StringValue = value;
        }

        /// <summary>
        /// Create a new instance of the <see cref="EventBusCommonDataEventArgs"/> class.
        /// </summary>
        /// <param name="value">int value to send.</param>
        public EventBusCommonDataEventArgs(int value)
        {
            // Overload choice decides the slot: passing 5 binds here and leaves DoubleValue null,
            // so GetDoubleValue(null) returns null, while passing 5.0 fills DoubleValue instead.
            this.IntValue = value;
        }

        /// <summary>
        /// Create a new instance of the <see cref="EventBusCommonDataEventArgs"/> class.
        /// </summary>
        /// <param name="value">double value to send.</param>
        public EventBusCommonDataEventArgs(double value)
        {
            this.DoubleValue = value;
        }

        /// <summary>
        /// Create a new instance of the <see cref="EventBusCommonDataEventArgs"/> class.
        /// </summary>
        /// <param name="value">bool value to send.</param>
        public EventBusCommonDataEventArgs(bool value)
        {
            this.BoolValue = value;
        }

        /// <summary>
        /// Get the string value from the <see cref="StringPairs"/> or the <see cref="StringValue"/> if <paramref name="key"/> is null or whitespace.
        /// </summary>
        /// <param name="key">key to search.</param>
        /// <returns>Returns the value related to the <paramref name="key"/>.</returns>
        public string GetStringValue(string key)
        {
            // Whitespace-only keys such as " " count as no key, so a pair stored under a
            // whitespace key can never be read back; StringValue is returned instead.
            if (string.IsNullOrWhiteSpace(key))
            {
                return this.StringValue;
            }

            // The HasValue check skips null entries in the array. With duplicate keys such as
            // "Name" and "NAME", the earlier entry wins. A null StringPairs leaves value null
            // without throwing.
            KeyValuePair<string, string>? value = this.StringPairs?.FirstOrDefault(i => i.HasValue && string.Equals(i.Value.Key, key, StringComparison.OrdinalIgnoreCase));

            // A missing key or a null array yields string.Empty, unlike the other getters, which
            // yield null, so a caller cannot tell a missing key from a pair stored with an empty
            // string. A found pair holding null still returns null.
            return value.HasValue ? value.Value.Value : string.Empty;
        }

        /// <summary>
        /// Get the bool value from the <see cref="BoolPairs"/> or the <see cref="BoolValue"/> if <paramref name="key"/> is null or whitespace.
        /// </summary>
        /// <param name="key">key to search.</param>
        /// <returns>Returns the value related to the <paramref name="key"/>.</returns>
        public bool? GetBoolValue(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return this.BoolValue;
            }

            KeyValuePair<string, bool>? value = this.BoolPairs?.FirstOrDefault(i => i.HasValue && string.Equals(i.Value.Key, key, StringComparison.OrdinalIgnoreCase));

            // Null means the key was not found or BoolPairs is null; a stored false comes back as
            // false, not null.
            return value?.Value;
        }

        /// <summary>
        /// Get the int value from the <see cref="IntPairs"/> or the <see cref="IntValue"/> if <paramref name="key"/> is null or whitespace.
        /// </summary>
        /// <param name="key">key to search.</param>
        /// <returns>Returns the value related to the <paramref name="key"/>.</returns>
        public int? GetIntValue(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return this.IntValue;
            }

            KeyValuePair<string, int>? value = this.IntPairs?.FirstOrDefault(i => i.HasValue && string.Equals(i.Value.Key, key, StringComparison.OrdinalIgnoreCase));

            // For example, IntPairs holding ("count", 3) makes GetIntValue("COUNT") return 3 and
            // GetIntValue("total") return null.
            return value?.Value;
        }

        /// <summary>
        /// Get the double value from the <see cref="DoublePairs"/> or the <see cref="DoubleValue"/> if <paramref name="key"/> is null or whitespace.
        /// </summary>
        /// <param name="key">key to search.</param>
        /// <returns>Returns the value related to the <paramref name="key"/>.</returns>
        public double? GetDoubleValue(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return this.DoubleValue;
            }

            KeyValuePair<string, double>? value = this.DoublePairs?.FirstOrDefault(i => i.HasValue && string.Equals(i.Value.Key, key, StringComparison.OrdinalIgnoreCase));

            return value?.Value;
        }

        /// <summary>
        /// Get the object value from the <see cref="ObjectPairs"/> or the <see cref="ObjectValue"/> if <paramref name="key"/> is null or whitespace.
        /// </summary>
        /// <param name="key">key to search.</param>
        /// <returns>Returns the value related to the <paramref name="key"/>.</returns>
        public object GetObjectValue(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return this.ObjectValue;
            }

            KeyValuePair<string, object>? value = this.ObjectPairs?.FirstOrDefault(i => i.HasValue && string.Equals(i.Value.Key, key, StringComparison.OrdinalIgnoreCase));

            // A found pair whose object is null returns the same null as a missing key, so callers
            // cannot tell the two apart.
            return value?.Value;
        }
    }
}
