/*
 * A ribbon tab with an ID fixed at construction and an ordered list of groups. The list starts
 * empty and callers fill it through Groups.
 */
using System;
using System.Collections.Generic;
using IxtaVan.Core.Plugin.Commands;

namespace IxtaVan.Desktop.Ribbon;
public class CommandTab : ICommandTab
{
    public IList<ICommandGroup> Groups => _groups;
    private readonly List<ICommandGroup> _groups;

    public int Index { get; set; }

    public string ID => _id;
    private readonly string _id;
    public string Name { get; set; }

    public IList<IWeakTab> WeakTabs => throw new NotSupportedException();

    public CommandTab(string id)
    {
        _id = id;
        _groups = [];
    }
}
