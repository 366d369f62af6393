/*
 * On each template grid's Loaded, finds its effect and popup parts by name, so clicking the icon
 * opens that popup and right-clicking inside the popup closes it; grids lacking either part stay
 * unwired.
 */
using IxtaVan.Theme.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxtaVan.Desktop.UserControls.Anyi
{
    public partial class AnyiButtonDataTemplates : ResourceDictionary
    {
        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not Grid grid) return;

            var effect = grid.FindName("PART_EEffect") as EEffect;
            var popup = grid.FindName("PART_Popup") as Popup;
            if (effect == null || popup == null) return;

            effect.IconClick += (s, args) => popup.IsOpen = true;
            popup.MouseRightButtonDown += (s, args) => popup.IsOpen = false;
        }
    }
}
