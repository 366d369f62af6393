/*
 * Key and data string pair that can go on any code element, repeated so one target can carry
 * several entries.
 */
using System;

namespace IxtaVan.Core.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class WindowCustomExtensionDataAttribute : Attribute
    {
        public string Key { get; set; }
        public string Data { get; set; }

        public WindowCustomExtensionDataAttribute(string key, string data)
        {
            Key = key;
            Data = data;
        }
    }
}
