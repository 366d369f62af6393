/*
 * Pairs a display label (Name) with the code string (Enum) that is sent to the server for one
 * plugin sort order.
 */
using System;

namespace Dorlatra.CyteLor.Enums
{
    public class PluginsSortType
    {
        /// <summary>
        /// 显示文本
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 输出值
        /// </summary>
        public string Enum { get; set; }

        /// <summary>
        /// Leaves both Name and Enum null until they are set.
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
}
