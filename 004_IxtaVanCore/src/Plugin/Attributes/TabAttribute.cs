/*
 * Attaches one or more Type references to a class; it can be repeated and is inherited by
 * subclasses.
 */
using System;

namespace IxtaVan.Core.Plugin.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class TabAttribute : Attribute
    {
        public Type Type;

        public TabAttribute(Type type)
        {
            Type = type;
        }
    }
}
