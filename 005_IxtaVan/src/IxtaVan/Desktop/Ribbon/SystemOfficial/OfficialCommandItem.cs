/*
 * Wraps one built-in host command identified by its ID. Invoking it asks the host application,
 * through Visitor, to run that control ID with ExecuteMso.
 */
using System;
using System.Collections.Generic;
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;

namespace IxtaVan.Desktop.Ribbon.SystemOfficial;

public class OfficialCommandItem:ICommandItem
{
    public int Index { get; set; }
    public string ID { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// These get-only properties have no setter or initializer, so they always keep their defaults
    /// of false or null.
    /// </summary>
    public bool HasChildren { get; }
    public bool HasParent { get; }
    public bool Visible { get; }
    public bool IsLargeIcon { get; }
    public bool NoIcon { get; set; }
    public string ParentID { get; }
    public bool IsMenu { get; set; }
    public IList<ICommandItem> Children { get; }
    public string IconPath => null;

    public void Invoke()
    {
        Visitor.RunMacroForPresentation(c => { c.Application.CommandBars.ExecuteMso(this.ID); });
    }
}
