/*
 * Sends a redeem code under the key redeemCode. The inherited token stays out of the JSON body, so
 * only the code is serialized.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.VIP;
public class RedeemVipRequestVo : WithTokenRequestVo
{
    private string _redeemCode;

    [JsonProperty("redeemCode")]
    public string RedeemCode
    {
        get
        {
            return _redeemCode;
        }
        set
        {
            _redeemCode = value;
        }
    }

    public RedeemVipRequestVo(string token, string redeemCode)
        : base(token)
    {
        RedeemCode = redeemCode;
    }
}
