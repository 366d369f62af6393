/*
 * A plain data record for one ribbon button: its label, ID, icon fields, size flag and macro
 * string. It has no behaviour and is edited through ButtonViewModel.
 */
#nullable disable


namespace IxtaVan.Desktop.PowerV.RibbonPane
{
    /// <summary>
    /// Represents a button in a custom PowerPoint ribbon. Buttons can be assigned to a group and have properties for sizing, images, and macro functionality.
    /// </summary>
    public class Button
    {
        public bool IsLargeIcon { get; set; } // 大小图标
        public string Image { get; set; } // 图标
        public string Name { get; set; } // 按钮文字
        public string ID { get; set; } // 按钮ID
        public string Macro { get; set; }
        public string ExtraInfo { get; set; } // 额外信息
        public string ImageRefName { get; set; }
    }
}
