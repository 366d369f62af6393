/*
 * A base command type with three empty subclasses. XmlInclude lets XmlSerializer handle
 * AutoRegisterCommandItem wherever a CommandItem is declared.
 */
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Model;

[XmlInclude(typeof(AutoRegisterCommandItem))]
public class CommandItem
{
}

public class AutoRegisterCommandItem : CommandItem
{

}

public class ApplyEffectCommandItem : CommandItem
{

}

public class RibbonCommandItem : CommandItem
{

}
