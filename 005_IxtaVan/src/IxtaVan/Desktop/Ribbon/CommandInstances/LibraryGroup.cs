/*
 * Declares a ribbon group and its three large-icon commands entirely through attributes on the
 * class and its methods, whose bodies contain no code.
 */
using IxtaVan.Desktop.Ribbon;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Windows;

namespace IxtaVan.Desktop.Ribbon.CommandInstances;

[ID("OpenLibraryGroup"), Order(2), Label("库", "库的描述。")]
public class LibraryGroup
{
    [ID("OpenEffectLibrary"), Label("动画库", "关于Eastar插件，提供了查看插件作者信息、教程的使用说明和插件交流的通道。"), Order(2),IsLargeIcon]
    public void OpenEffectLibrary()
    {
    }

    [ID("OpenResourceManager"), Label("资源管理", "管理资源素材，包括：PPT内对象、电脑文件、文本、网址。"), Order(3), IsLargeIcon]
    public void OpenResourceManager()
    {
    }

    [ID("OpenAnimWorkshop"), Label("动画工坊", "获取官方动画资源，需要连接网络。"), Order(4), IsLargeIcon]
    public void OpenAnimWorkshop()
    {
    }
}
