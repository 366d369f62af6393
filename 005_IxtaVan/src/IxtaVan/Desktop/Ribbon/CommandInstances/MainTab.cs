/*
 * Defines the top ribbon tab as an empty class whose attributes give its ID, label and order and
 * list, through Group, the seven group classes it contains.
 */
using IxtaVan.Desktop.Ribbon;
using IxtaVan.Desktop.Ribbon.Attributes;

namespace IxtaVan.Desktop.Ribbon.CommandInstances;

[ID("EASTARTAB"), Label("DORLATRA", "欢迎使用EASTAR"), Order(1)]
[Group(typeof(LibraryGroup)), Group(typeof(ToolGroup))]
[Group(typeof(EffectGroup)), Group(typeof(PowerVGroup))]
[Group(typeof(QuickGroup)), Group(typeof(DebugGroup))]
[Group(typeof(ReferenceGroup))]
public class MainTab
{
}
