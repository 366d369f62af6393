/*
 * Response whose openId and token come from top-level JSON keys next to the inherited status
 * fields.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Wx
{
    [ModelHasChecked]
    public class WechatOpenIdLoginResponseDto : BaseResponseDto
    {
        [JsonProperty("openId")]
        public string OpenId { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
