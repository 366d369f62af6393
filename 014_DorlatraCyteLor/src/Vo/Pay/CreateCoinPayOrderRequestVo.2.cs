/*
 * Request to create a coin package payment order with the inherited token.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Pay
{
    public class CreateCoinPayOrderRequestVo : WithTokenRequestVo
    {

        [JsonProperty("coinPackageId")]
        public string CoinPackageId { get; set; }

        /// <summary>
        /// The int id is stored as its decimal string, so 12 becomes "12", matching the string
        /// constructor.
        /// </summary>
        public CreateCoinPayOrderRequestVo(string token, int coinPackageId) : base(token)
        {
            CoinPackageId = coinPackageId.ToString();
        }
        public CreateCoinPayOrderRequestVo(string token, string coinPackageId) : base(token)
        {
            CoinPackageId = coinPackageId;
        }
    }
}
