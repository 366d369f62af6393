/*
 * Holds the display name, description, colour and icon attached to a custom effect or path.
 */
using IxtaVan.Core;

namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 自定义效果或路径的额外数据
    /// </summary>
    public class CustomData
    {
        /// <summary>
        /// 颜色，未设置时为全0或null
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// 效果说明
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 效果在公司效果页面的图标
        /// </summary>
        public IconInfo Icon { get; set; }
        /// <summary>
        /// 效果在公司效果列表的显示名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Only Icon is created up front; Color, Description and Name keep their default values.
        /// </summary>
        public CustomData()
        {
            Icon = new IconInfo();
        }
    }
}
