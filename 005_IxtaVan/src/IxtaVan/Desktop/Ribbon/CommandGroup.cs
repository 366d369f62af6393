/*
 * A ribbon group with a fixed ID, a settable name and index, and an item list that starts empty
 * and is filled by callers.
 */
using System.Collections.Generic;
using IxtaVan.Core.Plugin.Commands;

namespace IxtaVan.Desktop.Ribbon;
public class CommandGroup : ICommandGroup
{
    public IList<ICommandItem> Items => _items;
    /// <summary>
    /// When set, XmlRibbonResolver writes this item as the group's dialog box launcher.
    /// </summary>
    public ICommandItem More { get => _more; set => _more = value; }
    private ICommandItem _more = null;

    public string TabID => _tabID;
    public int Index { get; set; }
    public string ID => _id;
    public string Name { get; set; }

    private readonly IList<ICommandItem> _items;
    private readonly string _tabID;
    private readonly string _id;

    public CommandGroup(string id)
    {
        _id = id;

        _items = new List<ICommandItem>();
    }
}
