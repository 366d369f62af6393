/*
 * Lists the ownership and usage states of a card, from not owned through owned and enabled, plus
 * membership, error and re-download cases.
 */
namespace IxtaVan.ComponentMarket.Controls
{
    /// <summary>
    /// Unknown comes first, so it is zero and the default for an unset value; reordering the
    /// members would change each one's numeric value.
    /// </summary>
    public enum UsageTagEnum
    {
        /// <summary>
        /// 用于卡片初始化和错误状态
        /// </summary>
        Unknown,
        /// <summary>
        /// 未拥有
        /// </summary>
        NotOwned,
        /// <summary>
        /// 已拥有
        /// </summary>
        Owned,
        /// <summary>
        /// 已启用
        /// </summary>
        Launched,
        /// <summary>
        /// 需要会员
        /// </summary>
        NeedPro,
        /// <summary>
        /// 下载/销毁出错
        /// </summary>
        Error,
        /// <summary>
        /// 需要重新下载
        /// </summary>
        Redownload
    }
}
