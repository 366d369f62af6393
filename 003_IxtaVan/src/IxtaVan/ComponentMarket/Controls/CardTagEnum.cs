namespace IxtaVan.ComponentMarket.Controls
{
    /// <summary>
    /// 定义卡片上两个不相关但会呈现在同一位置元素上的枚举值
    /// </summary>
    public enum CardTagEnum
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,
        /// <summary>
        /// 免费
        /// </summary>
        Free,
        /// <summary>
        /// 仅积分
        /// </summary>
        OnlyPoint,
        /// <summary>
        /// 仅余额
        /// </summary>
        OnlyCoin,
        /// <summary>
        /// 会员
        /// </summary>
        Pro,
        /// <summary>
        /// 积分价格
        /// </summary>
        DiscountPoint,
        /// <summary>
        /// 余额价格
        /// </summary>
        DiscountCoin,
        /// <summary>
        /// 热门
        /// </summary>
        Hot
    }
}
