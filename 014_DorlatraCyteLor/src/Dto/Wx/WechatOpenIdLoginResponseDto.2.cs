using Newtonsoft.Json;
using Dorlatra.CyteLor.Attributes;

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
