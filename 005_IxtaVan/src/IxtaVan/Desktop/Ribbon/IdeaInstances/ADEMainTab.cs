/*
 * Describes the main ribbon tab entirely through attributes: its label and tooltip, its ID, order
 * 1 and the six group classes it hosts. The class body is empty.
 */
using IxtaVan.Desktop.Ribbon.Attributes;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    [Label("✨Dorlatra", "欢迎使用 DORLATRA")]
    [Group(typeof(UserGroup))]
    [Group(typeof(ResourceGroup))]
    [Group(typeof(PresGroup))]
    [Group(typeof(EditGroup))]
    [Group(typeof(AnimationGroup))]
    [Group(typeof(MoreGroup))]
    [Order(1)]
    [ID("DORLATRA_Tab")]
    public class ADEMainTab
    {

    }
}
