/*
 * Records which pack files the user has loaded and whether each one is applied, wrapped in a list
 * object that carries a fixed Id key.
 */
using System.Collections.Generic;

namespace IxtaVan.Desktop.Animation.Anyi
{
    /// <summary>
    /// 用户已经加载的 Pack 的记录数据结构
    /// </summary>
    public class AnyiUsePackInfo
    {
        /// <summary>
        /// 已经加载的 Pack 在系统中的路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 是否真的应用
        /// </summary>
        public bool IsApplied { get; set; }
    }

    /// <summary>
    /// 用户已经加载的 Pack 的记录数据结构 列表封装。
    /// </summary>
    public class AnyiUsePackInfoList
    {
        public string Id { get; set; } = DefaultKey;

        public List<AnyiUsePackInfo> List { get; set; } = new List<AnyiUsePackInfo>();

        /// <summary>
        /// DefaultKey evaluates to "AnyiUsePackInfoListPrimaryKey", and every new list starts with
        /// it as its Id.
        /// </summary>
        public const string DefaultKey = nameof(AnyiUsePackInfoList) + "PrimaryKey";
    }
}
