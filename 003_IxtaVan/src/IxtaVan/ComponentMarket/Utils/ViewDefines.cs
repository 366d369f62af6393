/*
 * Holds the name constant that identifies the market view.
 */
namespace IxtaVan.ComponentMarket.Utils
{
    public class ViewDefines
    {
        public const string MarketView = "MarketViewdgxfhtzxrxfgcbnvhfd";
    }
}
