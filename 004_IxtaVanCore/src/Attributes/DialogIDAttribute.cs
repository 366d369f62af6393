/*
 * Class-level dialog settings: an ID plus topmost, unique and mode flags, with IsUnique defaulting
 * to true.
 */
using System;

namespace IxtaVan.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DialogIDAttribute : Attribute
    {
        public string ID { get; set; }

        public bool IsTopmost { get; set; }

        public bool IsUnique { get; set; } = true;

        public bool IsMode { get; set; }

        public DialogIDAttribute(string id)
        {
            ID = id;
        }
    }
}
