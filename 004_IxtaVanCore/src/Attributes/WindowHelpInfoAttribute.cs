/*
 * Class-level attribute holding a help link string for a window.
 */
using System;

namespace IxtaVan.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WindowHelpInfoAttribute : Attribute
    {
        public string HelpLink { get; set; }

        public WindowHelpInfoAttribute(string helpLink)
        {
            HelpLink = helpLink;
        }
    }
}
