/*
 * Declares a host type that holds no state and whose constructor does nothing.
 */
namespace IxtaVan.Desktop.Ribbon.Plugin
{
    public class MEFHost
    {
        public MEFHost()
        {
            
        }
    }
}
