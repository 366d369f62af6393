/*
 * The root of a PowerV add-in project (.ppamproj, XML): the one custom tab with its groups and
 * buttons.
 */
#nullable disable

namespace IxtaVan.Desktop.PowerV.RibbonPane
{
    public class AddIn
    {
        public Tab Tab { get; set; } = new Tab();
    }
}
