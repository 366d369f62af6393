/*
 * The attributes that describe the ribbon catalogue on tab, group and command classes and methods.
 * PluginTabs.PluginTabLoader reads them: ID, Order and Label on tabs, groups and items, Group on
 * tabs, and the item flags (HasParent, Toggle, IsLargeIcon, IsHidden, NoIcon, More) on methods.
 */
using System;

namespace IxtaVan.Desktop.Ribbon.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class IDAttribute : Attribute
    {
        public string Value { get; }

        public IDAttribute(string value)
        {
            Value = value;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class LabelAttribute : Attribute
    {
        public string Name { get; }

        public string Description { get; }

        public LabelAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class OrderAttribute : Attribute
    {
        public int Number { get; }

        public OrderAttribute(int number)
        {
            Number = number;
        }
    }

    /// <summary>
    /// Names a group class hosted by a tab class; a tab lists one per group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class GroupAttribute : Attribute
    {
        public Type Type { get; }

        public GroupAttribute(Type type)
        {
            Type = type;
        }
    }

    /// <summary>
    /// Puts the command under the item with the given ID of the same group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class HasParentAttribute : Attribute
    {
        public string ParentID { get; }

        public HasParentAttribute(string parentId)
        {
            ParentID = parentId;
        }
    }

    /// <summary>
    /// The command holds children (a split button); with IsToggled it is a menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class ToggleAttribute : Attribute
    {
        public bool IsToggled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class IsLargeIconAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class IsHiddenAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class NoIconAttribute : Attribute
    {
    }

    /// <summary>
    /// The group's dialog box launcher command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class MoreAttribute : Attribute
    {
    }
}
