/*
 * A data record for one ribbon group, with a name, an ID and its ordered button list.
 */
#nullable disable

using System.Collections.Generic;

namespace IxtaVan.Desktop.PowerV.RibbonPane
{
    /// <summary>
    /// Represents a group within a PowerPoint ribbon tab.
    /// </summary>
    public class Group
    {
        public List<Button> Buttons { get; set; }
        public string Name { get; set; } // 按钮组名
        public string ID { get; set; } // 按钮组ID

        public Group()
        {
            // Starts with an empty list, so a newly built group can take buttons at once.
            Buttons = new List<Button>();
        }
    }
}
