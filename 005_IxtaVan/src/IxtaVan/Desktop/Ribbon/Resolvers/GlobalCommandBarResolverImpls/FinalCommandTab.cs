/*
 * Plain ICommandTab holding groups, an index, a name and an ID, all settable. Reading WeakTabs
 * always throws NotSupportedException, so code that walks weak tabs cannot use this type.
 */
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Commands;
using System;
using System.Collections.Generic;

namespace IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls
{
    public class FinalCommandTab : ICommandTab
    {
        public IList<ICommandGroup> Groups { get; set; }
        public int Index { get; set; }
        public IList<IWeakTab> WeakTabs => throw new NotSupportedException();
        public string Name { get; set; }
        public string ID { get; set; }
    }
}
