/*
 * Redemption result: the new expiry date and a tip, read from a data object. A missing date leaves
 * DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;

namespace Dorlatra.CyteLor.Dto.VIP
{
    public class RedeemVipResponseDto: BaseResponseDto
    {
        [JsonProperty("expiredDate")]
        public DateTime ExpiredDate { get; set; }

        [JsonProperty("tip")]
        public String Tip { get; set; }
    }
}
