/*
 * Registers the plugin with the host base class and supplies fixed name, description, version and
 * author strings. TabAttribute links ADEMainTab to it as its ribbon tab.
 */
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Attributes;
using IxtaVan.Desktop.Ribbon.IdeaInstances;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    [TabAttribute(typeof(ADEMainTab))]
    public class IdeaPlugin : AnImPluginBase
    {
        public override string Name => "DORLATRA Idea Version";
        public override string Description => "DORLATRA 2.0版本";
        public override string Version => "2.0.1.0";
        public override string Author => "Sam Rivera";
    }
}
