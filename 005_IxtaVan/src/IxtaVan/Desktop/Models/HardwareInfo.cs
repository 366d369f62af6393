namespace IxtaVan.Desktop.Models;

/// <summary>
/// 硬件信息
/// </summary>
public class HardwareInfo
{
    /// <summary>
    /// 创建<see cref="HardwareInfo"/>类型对象
    /// </summary>
    public HardwareInfo()
    {

    }
}
