/*
 * The plugin's entry type. The Tab attribute links it to ADEMainTab, and the overrides supply the
 * name, description, version and author strings declared by AnImPluginBase.
 */
using IxtaVan.Core;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.Plugin.Attributes;
using IxtaVan.Core.Plugin.Commands;
using IxtaVan.Desktop.Ribbon.IdeaInstances;
using System;
using System.ComponentModel;

namespace IxtaVan.Desktop.Ribbon;

[Tab(typeof(ADEMainTab))]
[Description("这里是 galdemex，其实我是不想对程序集进行混淆的，通过这种方式默默把 PPT 开发的我所知的一些事情分享给各位，也算是我的一种贡献了")]
public class MainPlugin : AnImPluginBase
{
    public override string Name => "Dorlatra";

    public override string Description => "DORLATRA";

    public override string Version => "V0.6.0.24060601";

    public override string Author => "galdemex";
}
