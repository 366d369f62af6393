using IxtaVan.Theme.Models;

namespace IxtaVan.Desktop.Models;

/// <summary>
/// 图标信息
/// </summary>
public class IconInfo
{
    /// <summary>
    /// 创建<see cref="IconInfo"/>类型对象
    /// </summary>
    public IconInfo()
    {

    }

    /// <summary>
    /// 获取或设置数据文件路径
    /// </summary>
    public string FilePath { get; set; }

    /// <summary>
    /// 获取或设置文件数据类型
    /// </summary>
    public IconType Type { get; set; }
}
