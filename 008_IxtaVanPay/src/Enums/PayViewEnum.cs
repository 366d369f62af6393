/*
 * Names each payment screen as one enum member with a consecutive integer value.
 */
namespace IxtaVan.Pay.Enums
{
    /// <summary>
    /// 付款方式枚举
    /// </summary>
    public enum PayViewEnum
    {
        /// <summary>
        /// Pinned to zero, so an unassigned value of this type reads as Default; later members
        /// count up from it, ProPay being 1 and Other 5.
        /// </summary>
        Default = 0,
        /// <summary>
        /// 进入pro的付款界面
        /// </summary>
        ProPay,
        /// <summary>
        /// 进入硬币的付款界面
        /// </summary>
        CoinPay,
        /// <summary>
        /// 进入组件模式的付款
        /// </summary>
        ComponentPay,
        /// <summary>
        /// 进入动画模式的付款
        /// </summary>
        AnimationPay,
        /// <summary>
        /// 其他
        /// </summary>
        Other
    }
}
