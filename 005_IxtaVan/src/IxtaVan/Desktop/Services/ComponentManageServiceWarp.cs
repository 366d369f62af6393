/*
 * Serves plugin information to component management by delegating to an add-in provider, a
 * RegisterAddInProvider created in the constructor and kept in a public field.
 */
using IxtaVan.Desktop.Ribbon.Resolvers.GlobalCommandBarResolverImpls;
using IxtaVan.MEFComponent;

namespace IxtaVan.Desktop.Services
{
    public class ComponentManageServiceWarp : IComponentManageService
    {
        public BaseAddInProvider _addInProvider;

        public PluginInfo[] GetPluginInfos()
        {
            return _addInProvider.GetAllPluginInfo();
        }

        public ComponentManageServiceWarp()
        {
            _addInProvider = new RegisterAddInProvider();
        }
    }
}
