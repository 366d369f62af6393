/*
 * Request to redeem a VIP code, sent under "redeemCode" with the inherited token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.VIP
{
    public class RedeemVipRequestVo : WithTokenRequestVo
    {
        [JsonProperty("redeemCode")]
        public string RedeemCode { get; set; }

        public RedeemVipRequestVo(string token, string redeemCode) : base(token)
        {
            RedeemCode = redeemCode;
        }
    }
}
