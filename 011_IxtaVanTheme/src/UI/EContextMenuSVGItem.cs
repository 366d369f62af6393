/*
 * A context-menu entry of the theme; callers set Header, Tag and Click as on any MenuItem.
 */
using System.Windows.Controls;

namespace IxtaVan.Theme.UI;

public class EContextMenuSVGItem : MenuItem
{
}
