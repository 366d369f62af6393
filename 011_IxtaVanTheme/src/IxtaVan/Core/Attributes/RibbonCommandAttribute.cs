/*
 * Declares metadata placed on a method to describe one ribbon command: its group, how it is
 * labelled, ordered and drawn, and which hosts may show it. A method can carry only one, and
 * overriding methods do not inherit it. The host and visibility flags default to true, while Rank,
 * CanExtend and IsLargeIcon default to zero and false.
 */
using System;

namespace IxtaVan.Core.Attributes
{
    /// <summary>
    /// 插件命令
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class RibbonCommandAttribute : Attribute
    {
        /// <summary>
        /// 分组名称
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 按钮名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// id
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 顺序号
        /// </summary>
        public int Rank { get; set; }

        /// <summary>
        /// 是否允许扩展
        /// </summary>
        public bool CanExtend { get; set; }

        /// <summary>
        /// 是否允许在桌面客户端中使用
        /// </summary>
        public bool AllowInDesktop { get; set; } = true;

        /// <summary>
        /// 是否允许在VSTO中使用
        /// </summary>
        public bool AllowInVSTO { get; set; } = true;

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// 是否显示按钮标签文本
        /// </summary>
        public bool ShowLabel { get; set; } = true;

        /// <summary>
        /// 大图标态
        /// </summary>
        public bool IsLargeIcon { get; set; }

        /// <summary>
        /// Has no default, so it stays null unless the attribute usage sets it.
        /// </summary>
        public string IconToken { get; set; }
    }
}
