/*
 * The toggle button that the theme's own toggles (EPopupBox) derive from.
 */
using System.Windows.Controls.Primitives;

namespace IxtaVan.Theme.UI;

public class CToggleButton : ToggleButton
{
}
