/*
 * Creates a coin payment order for a chosen coin package. The package id is accepted as an int or
 * a string and is always stored as a string.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Pay
{
    public class CreateCoinPayOrderRequestVo : WithTokenRequestVo
    {
        public CreateCoinPayOrderRequestVo(string token, int coinPackageId) :
            base(token)
        {
            // The int overload converts with ToString, so 12 is sent as "12", matching the string
            // overload.
            this.CoinPackageId = coinPackageId.ToString();
        }

        public CreateCoinPayOrderRequestVo(string token, string coinPackageId) :
            base(token)
        {
            this.CoinPackageId = coinPackageId;
        }

        [JsonProperty("coinPackageId")] public string CoinPackageId { get; set; }
    }
}
