/*
 * Balance response whose data is a bare number, which UseOrigin binds straight to CoinCount.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Account
{
    [UseOrigin]
    public class GetAccountCoinResponseDto : BaseResponseDto
    {
        /// <summary>
        /// 账户可用七迹币
        /// </summary>
        [JsonProperty("data")]
        public decimal CoinCount { get; set; }
    }
}
