/*
 * A view-model item that pairs a grid container layout value with a display name; the
 * parameterless constructor leaves Name null and Type at its default.
 */
using IxtaVan.Desktop.Animation.Anyi.Effects;
using IxtaVan.Desktop.ViewModels;

namespace IxtaVan.Desktop.UI.Providers
{
    public class DefaultGridContainerLayoutItem: BaseViewModel
    {
        public string Name { get; set; }

        public GridContainerLayoutEnum Type { get; set; }

        public DefaultGridContainerLayoutItem() { }

        public DefaultGridContainerLayoutItem(GridContainerLayoutEnum layout, string name)
        {
            Name = name;
            Type = layout;
        }
    }
}
