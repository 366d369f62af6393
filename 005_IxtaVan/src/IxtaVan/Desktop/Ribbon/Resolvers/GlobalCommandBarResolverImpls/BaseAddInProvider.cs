/*
 * Base class for add-in providers. Both virtual methods throw NotSupportedException, so a subclass
 * must override whichever one its callers use.
 */
using IxtaVan.MEFComponent;
using System;

namespace IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls
{
    public class BaseAddInProvider
    {
        public virtual string[] GetAssemblyPathList()
        {
            throw new NotSupportedException();
        }

        public virtual PluginInfo[] GetAllPluginInfo()
        {
            throw new NotSupportedException();
        }

    }
}
