using LiteDB;

namespace IxtaVan.Desktop.Models;

/// <summary>
/// 资源项信息
/// </summary>
public class ItemInfo
{
    /// <summary>
    /// 创建<see cref="ItemInfo"/>类型对象
    /// </summary>
    public ItemInfo() { }

    /// <summary>
    /// ID
    /// </summary>
    [BsonId]
    public string ID { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 获取或设置当前项被引用的计数
    /// </summary>
    public int Count { get; set; }
}
