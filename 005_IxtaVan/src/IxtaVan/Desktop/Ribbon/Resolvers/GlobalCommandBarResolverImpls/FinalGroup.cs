/*
 * Settable ICommandGroup data holder. GroupCache.BuildGroups fills Name, ID, Items, Index and More;
 * CommandTabRegistry.GetTabs sets TabID.
 */
using IxtaVan.Core.Plugin.Commands;

namespace IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls
{
    public class FinalGroup : ICommandGroup
    {
        public ICommandItem More { get; set; }
        public string TabID { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string ID { get; set; }
        public System.Collections.Generic.IList<ICommandItem> Items { get; set; }
    }
}
