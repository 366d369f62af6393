using IxtaVan.Core.Plugin;
using LiteDB;

namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 插件配置
    /// </summary>
    public class PluginConfig : IPluginConfig
    {
        #region 实现 IPluginConfig:

        /// <summary>
        /// ID
        /// </summary>
        [BsonId]
        public string ID { get; set; }

        /// <summary>
        /// 插件名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 插件说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 作者
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 主题包路径
        /// </summary>
        public string ThemePackagePath { get; set; }

        /// <summary>
        /// 主题名称
        /// </summary>
        public string ThemeName { get; set; }

        /// <summary>
        /// 是否已启用
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 插件 CLR 类型名称
        /// </summary>
        public string TypeName { get; set; }
        #endregion
    }
}
