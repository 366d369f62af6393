/*
 * A data record for the custom tab, with a name, an ID and its ordered groups. The list is created
 * once here and can't be replaced from outside, because its setter is private.
 */
#nullable disable

using System.Collections.Generic;

namespace IxtaVan.Desktop.PowerV.RibbonPane
{
    /// <summary>
    /// Represents a custom tab in a PowerPoint ribbon, containing multiple groups.
    /// </summary>
    public class Tab
    {
        public List<Group> Groups { get; private set; }
        public string Name { get; set; } // 选项卡名
        public string ID { get; set; } // 选项卡ID

        public Tab()
        {
            Groups = new List<Group>();
        }
    }
}
