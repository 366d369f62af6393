/*
 * Class-level attribute that carries a dialog's title text.
 */
using System;

namespace IxtaVan.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DialogTitleAttribute : Attribute
    {
        public string Title { get; set; }

        public DialogTitleAttribute(string title)
        {
            Title = title;
        }
    }
}
