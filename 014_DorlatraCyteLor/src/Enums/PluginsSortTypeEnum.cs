/*
 * Holds the raw sort codes that PluginsSortTypes pairs with labels and that
 * GetComponentsListRequestVo can carry as sortType.
 */
namespace Dorlatra.CyteLor.Enums
{
    public class PluginsSortTypeEnum
    {
        public const string UpdateTime = "UPDATE_TIME";
        public const string MoreGet = "MORE_GET";
        public const string FreeFirst = "FREE_FIRST";
        public const string StoneFirst = "STONE_FIRST";
        public const string CoinFirst = "COIN_FIRST";
        public const string ProComponentsFirst = "PRO_COMPONENTS_FIRST";
    }
}
