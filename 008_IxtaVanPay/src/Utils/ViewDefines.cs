/*
 * Holds fixed string keys for the pay view and for the membership payment success signal.
 */
namespace IxtaVan.Pay.Utils
{
    public static class ViewDefines
    {
        internal static readonly string PayViewKey = "PayViewa1f2zFExbcnvCdfh2sgSStWarfZxAzvcd";
        /// <summary>
        /// VIP会员支付成功参数
        /// </summary>
        public const string ProMemberPayed = "ProMemberPayed46843534941sss";
    }
}
