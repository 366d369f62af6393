/*
 * Pairs a display label with a sort code string, and PluginsSortTypes exposes six shared instances
 * whose codes come from PluginsSortTypeEnum.
 */
namespace Dorlatra.CyteLor.Enums
{
    public class PluginsSortType
    {
        public string Name { get; set; }

        public string Enum { get; set; }
        /// <summary>
        /// Leaves Name and Enum null until they are assigned through the setters.
        /// </summary>
        public PluginsSortType()
        {

        }


        public PluginsSortType(string name, string enumCode)
        {
            Name = name;
            Enum = enumCode;
        }
    }


    public class PluginsSortTypes
    {
        /// <summary>
        /// The fields are readonly references, but the objects keep public setters, so changing
        /// Name or Enum on one changes it for every user of that shared instance.
        /// </summary>
        public static readonly PluginsSortType UpdateTime = new PluginsSortType("更新时间", PluginsSortTypeEnum.UpdateTime);
        public static readonly PluginsSortType MoreGet = new PluginsSortType("最多获取", PluginsSortTypeEnum.MoreGet);
        public static readonly PluginsSortType FreeFirst = new PluginsSortType("免费优先", PluginsSortTypeEnum.FreeFirst);
        public static readonly PluginsSortType StoneFirst = new PluginsSortType("星石优先", PluginsSortTypeEnum.StoneFirst);
        public static readonly PluginsSortType CoinFirst = new PluginsSortType("星辰币优先", PluginsSortTypeEnum.CoinFirst);
        public static readonly PluginsSortType ProComponentsFirst = new PluginsSortType("PRO 功能优先", PluginsSortTypeEnum.ProComponentsFirst);
    }
}
