/*
 * Settings for the application shell: default animation trigger, colour list, wallpaper, theme
 * name and plugin file paths.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace IxtaVan.Desktop.Model;
public class AppShellSetting
{
    /// <summary>
    /// 默认的动画触发时机
    /// </summary>
    public AnimationTrigger DefaultAnimationTrigger { get; set; }

    /// <summary>
    /// 整个程序中用到的颜色
    /// </summary>
    public List<Core.Color> Colors { get; set; }

    /// <summary>
    /// 壁纸的路径
    /// </summary>
    public string? WallPaperPath { get; set; }

    /// <summary>
    /// 样式的名称
    /// </summary>
    public string? DefaultThemeName { get; set; }

    /// <summary>
    /// 插件（动画）样式文件的路径
    /// </summary>
    public List<string> PluginsPath { get; set; }

    public static AppShellSetting Load(string path)
    {
        return null;
    }

    /// <summary>
    /// The lists start empty rather than null, so callers can add to them without checks. The
    /// wallpaper path and theme name start null, and the trigger defaults to Before.
    /// </summary>
    public AppShellSetting()
    {
        this.DefaultAnimationTrigger = AnimationTrigger.Before;
        this.Colors = new List<Core.Color>();
        this.WallPaperPath = null;
        this.DefaultThemeName = null;
        this.PluginsPath = new List<string>();
    }
}
